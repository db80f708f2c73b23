// Stand-in for UnityEngine.Input (Unity engine): reads the keys, mouse and touches that the host sets through Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only a few of Unity's KeyCode values exist here. NewFrame copies the keys the host holds
	/// once per frame, and the Down and Up checks compare that copy with the previous frame's.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27, E = 101, N = 110, F5 = 286, F6 = 287, F10 = 291, F11 = 292, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Last = new HashSet<KeyCode>();
		internal static Vector3 s_MousePosition;
		internal static int s_TouchCount;

		internal static void NewFrame()
		{
			s_Last.Clear(); s_Last.UnionWith(s_Now);
			s_Now.Clear(); s_Now.UnionWith(s_Held);
		}
		internal static void Reset() { s_Held.Clear(); s_Now.Clear(); s_Last.Clear(); s_MousePosition = Vector3.zero; s_TouchCount = 0; }

		public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Last.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return !s_Now.Contains(KeyCode.Mouse0 + button) && s_Last.Contains(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_TouchCount; } }
	}
}
