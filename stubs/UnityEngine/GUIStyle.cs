// Stand-in for UnityEngine.GUIStyle and GUIStyleState (Unity engine, immediate-mode GUI): kept settings. A style
// named by a string is a blank style of that name.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); name = ""; }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			normal = new GUIStyleState { background = other.normal.background };
		}

		public string name { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; }

		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}
}
