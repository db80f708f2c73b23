using System;
using System.IO;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// Starts the game as the player would: the servers beside it, the first scene, then the frame loop until the game
	/// quits or the frame count given on the command line is reached, printing the log and each screen shown.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
			using (Host.StartServers(Path.Combine(Engine.PersistentDataPath, "server")))
			{
				Host.RegisterScenes();
				Host.RegisterPrefabs();
				SceneManager.LoadScene("Main");
				string shown = null;
				var clock = System.Diagnostics.Stopwatch.StartNew();
				for (int i = 0; i < frames && !Engine.QuitRequested; i++)
				{
					// Frames keep to real time (30 a second), as the servers answer in real time.
					var wait = TimeSpan.FromSeconds(i / 30.0) - clock.Elapsed;
					if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
					Engine.Step(1f / 30f);
					var gui = UnityEngine.Object.FindObjectOfType<Gui>();
					var top = gui == null ? null : string.Join(" / ", Name(gui.TopScreen), Name(gui.TopDialog), Name(gui.TopOverlay));
					if (top != null && top != shown)
					{
						shown = top;
						Console.WriteLine("[screens] " + shown);
					}
				}
			}
			return 0;
		}

		static string Name(Component screen) { return screen == null ? "-" : screen.name; }
	}
}
