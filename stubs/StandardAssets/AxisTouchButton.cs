// Stand-in for UnityStandardAssets.CrossPlatformInput.AxisTouchButton (Unity Standard Assets, as the game extends
// it): an on-screen driving button. ButtonStates holds, by button name, whether each is held; the host presses and
// releases the buttons by setting their entries.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public class AxisTouchButton : MonoBehaviour
	{
		public static readonly Dictionary<string, bool> ButtonStates = new Dictionary<string, bool>
		{
			{ "Accelerator", false }, { "Brake", false }, { "Left", false }, { "Right", false },
		};
	}
}
