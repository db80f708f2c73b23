// Stand-in for UnityEngine.UI.Scrollbar (Unity engine UI): a position between 0 and 1.
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		float m_Value;

		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}
}
