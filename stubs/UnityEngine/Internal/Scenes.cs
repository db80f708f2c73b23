// Part of the Unity engine stand-in: the loaded scenes, the scene builders the host registers, pending loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Internal
{
	internal sealed class SceneData
	{
		public string name;
		public int buildIndex;
		public bool isLoaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	internal static class Scenes
	{
		sealed class Pending { public string name; public LoadSceneMode mode; public SceneData unload; public AsyncOperation op; }

		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<string> s_Order = new List<string>();
		static readonly List<Pending> s_Pending = new List<Pending>();
		internal static readonly List<SceneData> Loaded = new List<SceneData>();
		internal static SceneData Active;
		internal static SceneData DontDestroy;

		static Scenes() { Reset(); }

		internal static void Reset()
		{
			s_Builders.Clear(); s_Order.Clear(); s_Pending.Clear(); Loaded.Clear();
			DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
			Active = new SceneData { name = "Untitled", buildIndex = -1, isLoaded = true };
			Loaded.Add(Active);
		}

		internal static void Register(string name, Action build)
		{
			if (!s_Order.Contains(name)) s_Order.Add(name);
			s_Builders[name] = build;
		}

		internal static IEnumerable<SceneData> All { get { return Loaded.Concat(new[] { DontDestroy }); } }

		internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
		{
			if (!s_Builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			var p = new Pending { name = name, mode = mode, op = new AsyncOperation() };
			s_Pending.Add(p);
			return p.op;
		}

		internal static AsyncOperation RequestUnload(SceneData data)
		{
			if (data == null) return null;
			// Unloading the only loaded scene goes ahead here and leaves Active null, whereas
			// Unity refuses to unload the last loaded scene.
			var p = new Pending { unload = data, op = new AsyncOperation() };
			s_Pending.Add(p);
			return p.op;
		}

		internal static void ProcessPending()
		{
			var pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (var p in pending)
			{
				if (p.unload != null) Unload(p.unload);
				else Load(p.name, p.mode);
				p.op.Complete();
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			Engine.RunInitializersOnce();
			if (mode == LoadSceneMode.Single)
				foreach (var s in Loaded.ToArray()) Unload(s);
			var scene = new SceneData { name = name, buildIndex = s_Order.IndexOf(name), isLoaded = true };
			Loaded.Add(scene);
			Lifecycle.BuildAuthored(scene, s_Builders[name]);
			if (mode == LoadSceneMode.Single || Active == null) SetActive(scene);
			SceneManager.RaiseSceneLoaded(scene, mode);
		}

		internal static void Unload(SceneData scene)
		{
			if (!scene.isLoaded) return;
			foreach (var root in scene.roots.ToArray()) Lifecycle.DestroyNow(root);
			scene.isLoaded = false;
			Loaded.Remove(scene);
			if (Active != scene) return;
			if (Loaded.Count > 0) SetActive(Loaded[0]);
			else Active = null;
		}

		internal static void SetActive(SceneData scene)
		{
			if (Active == scene) return;
			var previous = Active;
			Active = scene;
			SceneManager.RaiseActiveSceneChanged(previous, scene);
		}
	}
}
