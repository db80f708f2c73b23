// Stand-in for UnityEngine.UI.Text (Unity engine UI): the legacy text element.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
