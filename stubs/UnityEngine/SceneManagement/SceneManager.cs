// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by the builders the host registers
// with Engine.RegisterScene; a load takes effect at the start of the next frame, as in Unity.
using System;
using System.Linq;
using UnityEngine.Internal;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		public string name { get { return m_Data == null ? null : m_Data.name; } }
		public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }
		public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
		public bool IsValid() { return m_Data != null; }
		/// <summary>
		/// An invalid scene gives an empty array in this stub, where Unity throws an
		/// ArgumentException.
		/// </summary>
		public GameObject[] GetRootGameObjects() { return m_Data == null ? new GameObject[0] : m_Data.roots.Where(g => !g.m_Destroyed).ToArray(); }

		public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
		public override bool Equals(object obj) { return obj is Scene && ((Scene)obj).m_Data == m_Data; }
		public override int GetHashCode() { return m_Data == null ? 0 : m_Data.GetHashCode(); }
	}

	public static class SceneManager
	{
		public static event Action<Scene, Scene> activeSceneChanged;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseActiveSceneChanged(SceneData previous, SceneData current)
		{
			if (activeSceneChanged != null) activeSceneChanged(new Scene(previous), new Scene(current));
		}
		internal static void RaiseSceneLoaded(SceneData scene, LoadSceneMode mode)
		{
			if (sceneLoaded != null) sceneLoaded(new Scene(scene), mode);
		}
		internal static void ClearEvents() { activeSceneChanged = null; sceneLoaded = null; }

		public static Scene GetActiveScene() { return new Scene(Scenes.Active); }
		public static Scene GetSceneByName(string name) { return new Scene(Scenes.Loaded.FirstOrDefault(s => s.name == name)); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Scenes.SetActive(scene.m_Data);
			return true;
		}

		public static void LoadScene(string sceneName) { Scenes.RequestLoad(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Scenes.RequestLoad(sceneName, mode); }
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			return Scenes.RequestUnload(Scenes.Loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex));
		}
		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName)
		{
			var data = Scenes.Loaded.FirstOrDefault(s => s.name == sceneName);
			if (data == null) return false;
			Scenes.Unload(data);
			return true;
		}
	}
}
