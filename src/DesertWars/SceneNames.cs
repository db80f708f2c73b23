/*
 * Holds scene names as constants, plus an ordered list of scene names that may repeat.
 */
using UnityEngine.SceneManagement;

namespace DesertWars
{
	public class SceneNames
	{
		public const string Menu = "Main";
		public const string City01 = "NightCity";
		public const string Desert01 = "Desert_Cosmodrome";
		public const string Factory01 = "lvl3";

		public static string[] Scenes = new []
		{
			Desert01, City01, Desert01,City01, Desert01,
		};
	}
}
