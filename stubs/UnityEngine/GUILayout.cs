// Stand-in for UnityEngine.GUILayout and GUILayoutOption (Unity engine, immediate-mode GUI): draws nothing here; a
// button reports a click once, in the OnGUI pass after the host clicked its label (Engine.ClickGui).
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
		internal static string s_Clicked;

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			if (text != s_Clicked) return false;
			s_Clicked = null;
			return true;
		}
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
	}
}
