// Stand-in for UnityEngine.Resources (Unity engine). Load looks, in this order, for: a prefab the host registered
// under that path (Engine.RegisterPrefab); a data asset in src/Resources/<path>.json; a prefab that is a GameObject
// carrying the MonoBehaviour whose class name is the path's last segment; blank placeholder art of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Internal;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> s_Registered = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static void Reset() { s_Registered.Clear(); s_Loaded.Clear(); }
		internal static void Register(string path, Func<GameObject> build) { s_Registered[path] = build; s_Loaded.Remove("prefab|" + path); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance;
			bool wantsObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object);
			string last = path.Substring(path.LastIndexOf('/') + 1);

			GameObject prefab = null;
			if (s_Registered.ContainsKey(path) && wantsObject)
				prefab = Cached("prefab|" + path, () => BuildPrefab(path, s_Registered[path])) as GameObject;
			else if (!wantsObject || typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (File.Exists(Internal.Serialization.JsonPath(path)) && typeof(ScriptableObject).IsAssignableFrom(type))
					return LoadAsset(path, type);
				// When no asset exists at the path, this stub still returns a cached blank
				// placeholder, and gives null only for an abstract type; Unity returns null for a
				// missing resource.
				return type.IsAbstract ? null : Cached("art|" + path + "|" + type.FullName, () => Authoring.Placeholder(type, last));
			}
			else
			{
				// A path that matches no asset yields a generated prefab here whenever a
				// MonoBehaviour class has the path's last segment as its name; Unity returns null
				// instead.
				var script = FindScript(last, typeof(Component).IsAssignableFrom(type) ? type : typeof(MonoBehaviour));
				if (script != null) prefab = Cached("class|" + script.FullName, () => BuildPrefab(last, () => NewPrefab(last, script))) as GameObject;
			}
			if (prefab == null) return null;
			if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
			return prefab.GetComponent(type);
		}

		/// A ScriptableObject asset: its values from src/Resources/<path>.json, defaults for the rest; one instance per path.
		internal static Object LoadAsset(string path, Type type)
		{
			return Cached("asset|" + path + "|" + type.FullName, () =>
			{
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				so.name = path.Substring(path.LastIndexOf('/') + 1);
				Authoring.FillAsset(so, path);
				Lifecycle.InvokeMessage(so, "Awake");
				Lifecycle.InvokeMessage(so, "OnEnable");
				return so;
			});
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (s_Loaded.TryGetValue(key, out o) && !Object.IsNull(o)) return o;
			o = make();
			s_Loaded[key] = o;
			return o;
		}

		static GameObject BuildPrefab(string name, Func<GameObject> build)
		{
			GameObject go;
			Lifecycle.s_AssetDepth++;
			try { go = build(); }
			finally { Lifecycle.s_AssetDepth--; }
			if (go != null) Authoring.FillHierarchy(go);
			return go;
		}

		static GameObject NewPrefab(string name, Type script)
		{
			var go = new GameObject(name, true, true);
			go.AddComponent(script);
			return go;
		}

		static readonly Dictionary<KeyValuePair<string, Type>, Type> s_Scripts = new Dictionary<KeyValuePair<string, Type>, Type>();

		static Type FindScript(string name, Type wanted)
		{
			var key = new KeyValuePair<string, Type>(name, wanted);
			Type script;
			if (s_Scripts.TryGetValue(key, out script)) return script;
			script = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.Where(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && wanted.IsAssignableFrom(t))
				.OrderBy(t => t.Namespace == null ? 0 : 1)
				.FirstOrDefault();
			if (script != null) s_Scripts[key] = script;
			return script;
		}
	}
}
