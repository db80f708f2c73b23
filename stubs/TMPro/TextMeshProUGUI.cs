// Stand-in for TMPro.TextMeshProUGUI (TextMeshPro): a TextMeshPro text on a Canvas.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
