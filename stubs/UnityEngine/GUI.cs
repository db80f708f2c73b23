// Stand-in for UnityEngine.GUI (Unity engine, immediate-mode GUI): draws nothing here.
namespace UnityEngine
{
	public class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text) { }
	}
}
