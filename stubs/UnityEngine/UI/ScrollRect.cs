// Stand-in for UnityEngine.UI.ScrollRect (Unity engine UI): a scrolled view; the scroll position is kept and shown on
// the horizontal scrollbar, nothing moves by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] Scrollbar m_HorizontalScrollbar;
		Vector2 m_NormalizedPosition = Vector2.up;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				m_NormalizedPosition = value;
				if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.value = value.x;
			}
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}
	}
}
