// Stand-in for UnityEngine.RectTransform (Unity engine): a UI Transform with anchors, pivot and size.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		/// <summary>
		/// Here this is just the local x and y. In Unity it equals localPosition only when the
		/// anchor reference point sits at the parent's pivot; otherwise the two differ by that
		/// offset.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		Vector2 ParentSize
		{
			get
			{
				var p = m_Parent as RectTransform;
				return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size;
			}
		}

		public Rect rect
		{
			get
			{
				var size = Vector2.Scale(ParentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				var offset = value - offsetMin;
				m_SizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var span = Vector2.Scale(ParentSize, m_AnchorMax - m_AnchorMin);
			if (axis == Axis.Horizontal) m_SizeDelta.x = size - span.x;
			else m_SizeDelta.y = size - span.y;
		}
	}
}
