// Stand-in for UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (Unity Standard Assets): virtual
// buttons pressed and released through its setters (by touch controls or the host); a button reads as down during
// the frame after its press.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, int> s_PressedFrame = new Dictionary<string, int>();

		public static bool GetButtonDown(string name)
		{
			int frame;
			return s_PressedFrame.TryGetValue(name, out frame) && frame == Time.frameCount - 1;
		}

		public static void SetButtonDown(string name)
		{
			if (!s_PressedFrame.ContainsKey(name)) s_PressedFrame[name] = Time.frameCount;
		}

		public static void SetButtonUp(string name) { s_PressedFrame.Remove(name); }
	}
}
