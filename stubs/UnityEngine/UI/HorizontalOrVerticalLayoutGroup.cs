// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup and VerticalLayoutGroup (Unity
// engine UI): a row or column of children with spacing between them.
namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
