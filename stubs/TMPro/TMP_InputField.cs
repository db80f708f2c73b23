// Stand-in for TMPro.TMP_InputField (TextMeshPro): a text input; the host sets its text.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
