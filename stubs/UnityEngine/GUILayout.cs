// Stand-in for UnityEngine.GUILayout and GUILayoutOption (Unity engine, immediate-mode GUI): draws nothing here, and
// no button is ever clicked.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		GUILayoutOption() { }
	}

	public class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
	}
}
