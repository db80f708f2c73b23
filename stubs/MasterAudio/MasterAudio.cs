// Stand-in for DarkTonic.MasterAudio.MasterAudio (MasterAudio): the sound manager. It takes the sound calls and
// plays nothing; the master volume is kept. Stand-in only: Played tells a listener (a test) each sound asked for.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		public static float MasterVolumeLevel { get; set; } = 1f;

		public static event System.Action<string> Played;

		public static void PlaySound(string sType) { if (Played != null) Played(sType); }

		public static void PlaySound3DAtVector3(string sType, Vector3 sourcePosition) { PlaySound(sType); }
	}
}
