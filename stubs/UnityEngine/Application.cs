// Stand-in for UnityEngine.Application (Unity engine): platform facts the host sets, Quit, OpenURL, the log event.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		/// <summary>
		/// Always false, unlike Unity inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Fixed at 1.0 here, unlike Unity's project version.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}

		/// <summary>
		/// Only logs the URL; Unity opens it with the system's default handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Engine.Quit(); }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
		}
	}
}
