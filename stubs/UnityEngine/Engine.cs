// Stand-in only (no Unity counterpart): the host's handle on the engine stand-in. The host (the example, a test)
// registers the scenes and prefabs the editor would have authored, drives the frame loop, and sets what the device
// would report (keys, language, platform, screen).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Internal;

namespace UnityEngine
{
	public static class Engine
	{
		static bool s_Initialized;

		public static bool LogToConsole = true;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DesertWars");
		public static bool QuitRequested { get; private set; }

		/// Registers the builder of a scene: it creates the scene's root objects when SceneManager loads that name.
		public static void RegisterScene(string name, Action build) { Scenes.Register(name, build); }

		/// Registers a prefab for Resources.Load(path); the builder creates it once, as an asset.
		public static void RegisterPrefab(string path, Func<GameObject> build) { Resources.Register(path, build); }

		public static void SetKey(KeyCode key, bool held) { if (held) Input.s_Held.Add(key); else Input.s_Held.Remove(key); }
		public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetTouchCount(int count) { Input.s_TouchCount = count; }
		/// Clicks the immediate-mode GUI button of that label: the next OnGUI pass that draws it sees the click.
		public static void ClickGui(string label) { GUILayout.s_Clicked = label; }
		public static void SetScreen(int width, int height, float dpi) { Screen.s_Width = width; Screen.s_Height = height; Screen.s_Dpi = dpi; }

		/// One frame: pending scene loads, Start, fixed steps with physics, Update, coroutines and Invoke, LateUpdate,
		/// the cameras' rendering, OnGUI, then the destruction of what was destroyed during the frame.
		public static void Step(float deltaTime = 1f / 30f)
		{
			RunInitializersOnce();
			Time.s_FrameCount++;
			Time.s_UnscaledDeltaTime = deltaTime;
			Time.s_UnscaledTime += deltaTime;
			Time.s_Realtime += deltaTime;
			Time.s_DeltaTime = deltaTime * Time.timeScale;
			float frameEnd = Time.s_Time + Time.s_DeltaTime;
			Input.NewFrame();
			Scenes.ProcessPending();
			Lifecycle.StartPending();
			Time.s_InFixedStep = true;
			try
			{
				while (Time.s_FixedTime + Time.fixedDeltaTime <= frameEnd + 1e-5f)
				{
					Time.s_FixedTime += Time.fixedDeltaTime;
					Lifecycle.Dispatch("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
				}
			}
			finally { Time.s_InFixedStep = false; }
			Time.s_Time = frameEnd;
			Lifecycle.Dispatch("Update");
			Coroutines.Tick();
			Lifecycle.Dispatch("LateUpdate");
			Camera.RenderAll();
			Lifecycle.Dispatch("OnGUI");
			Lifecycle.ProcessDestroyQueue();
		}

		public static void RunFrames(int frames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Step(deltaTime);
		}

		/// Runs frames until the condition holds; false if it did not within maxFrames.
		public static bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < maxFrames && !QuitRequested; i++)
			{
				if (condition()) return true;
				Step(deltaTime);
			}
			return condition();
		}

		/// The app goes to the background (true) or comes back (false): OnApplicationPause on every script.
		public static void Pause(bool paused) { Lifecycle.Broadcast("OnApplicationPause", paused); }

		internal static void Quit()
		{
			QuitRequested = true;
			Lifecycle.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// Destroys every object and forgets the registrations, as a fresh start of the player.
		public static void Reset()
		{
			if (Scenes.Loaded.Count > 0) Lifecycle.Reset();
			Scenes.Reset();
			Coroutines.Reset();
			Resources.Reset();
			SceneManagement.SceneManager.ClearEvents();
			Time.Reset();
			Input.Reset();
			SetScreen(1920, 1080, 320f);
			PlayerPrefs.Unload();
			QuitRequested = false;
			Purchasing.UnityPurchasing.s_PayNext = false;
		}

		/// Runs the [RuntimeInitializeOnLoadMethod] methods of the game's assemblies once, before the first scene loads.
		internal static void RunInitializersOnce()
		{
			if (s_Initialized) return;
			s_Initialized = true;
			var stubs = typeof(Engine).Assembly.GetName().Name;
			foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				Assembly assembly;
				try { assembly = Assembly.Load(AssemblyName.GetAssemblyName(file)); }
				catch { continue; }
				if (!assembly.GetReferencedAssemblies().Any(a => a.Name == stubs)) continue;
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var m in types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
					if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
			}
		}
	}
}
