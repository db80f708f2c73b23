using UnityEngine;

namespace LordaraLib.ClientConfig
{
	public static class BuildVersionHelper
	{
		/// <summary>The version shown to the player, e.g. "v1.0 (Android)".</summary>
		public static string GetBuildVersion()
		{
			return "v" + Application.version + " (" + Application.platform + ")";
		}
	}
}
