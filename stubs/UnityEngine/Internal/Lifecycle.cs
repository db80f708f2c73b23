// Part of the Unity engine stand-in: object creation, activation, the messages Unity sends to scripts
// (by reflection on their method names, as Unity does), destruction and the per-frame phases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Internal
{
	internal static class Lifecycle
	{
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int s_Suspended;
		internal static int s_AssetDepth;
		internal static SceneData s_CreationScene;

		internal static void Reset()
		{
			foreach (var scene in Scenes.All.ToArray())
				foreach (var root in scene.roots.ToArray())
					DestroyNow(root);
			s_Behaviours.Clear();
			s_DestroyQueue.Clear();
			s_Suspended = 0;
			s_AssetDepth = 0;
			s_CreationScene = null;
		}

		// ---- creation ----

		internal static void OnGameObjectCreated(GameObject go, bool rectTransform, bool suspended = false)
		{
			var t = rectTransform ? new RectTransform() : new Transform();
			t.m_GameObject = go;
			go.m_Transform = t;
			go.m_Components.Add(t);
			if (s_AssetDepth > 0) { go.m_IsAsset = true; return; }
			var scene = s_CreationScene ?? Scenes.Active ?? Scenes.DontDestroy;
			go.m_Scene = scene;
			scene.roots.Add(go);
		}

		static bool Dormant(GameObject go) { return s_Suspended > 0 || go.m_IsAsset; }

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceTransform(go);
				// Adding a Transform type returns the existing transform. Unity instead refuses to
				// add a second Transform and returns null.
				return go.m_Transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			var b = c as MonoBehaviour;
			if (b != null && !Dormant(go) && go.activeInHierarchy)
			{
				AwakeIfNeeded(b);
				if (b.m_Enabled && !b.m_Destroyed) Enable(b);
			}
			return c;
		}

		static void ReplaceTransform(GameObject go)
		{
			var old = go.m_Transform;
			var t = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent };
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t.m_Children.AddRange(old.m_Children);
			foreach (var child in t.m_Children) child.m_Parent = t;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			go.m_Components[go.m_Components.IndexOf(old)] = t;
			go.m_Transform = t;
		}

		internal static void Reparent(Transform t, Transform parent)
		{
			var go = t.m_GameObject;
			var scene = RootOf(go).m_Scene;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
			t.m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(t);
				go.m_Scene = null;
				SetAsset(go, parent.m_GameObject.m_IsAsset);
			}
			else if (!go.m_IsAsset)
			{
				go.m_Scene = scene ?? s_CreationScene ?? Scenes.Active;
				go.m_Scene.roots.Add(go);
			}
		}

		static void SetAsset(GameObject go, bool asset)
		{
			go.m_IsAsset = asset;
			foreach (var child in go.m_Transform.m_Children) SetAsset(child.m_GameObject, asset);
		}

		internal static GameObject RootOf(GameObject go) { return go.m_Transform.root.m_GameObject; }

		internal static void DontDestroyOnLoad(Object target)
		{
			var c = target as Component;
			var go = c != null ? c.m_GameObject : target as GameObject;
			if (go == null || go.m_IsAsset) return;
			go = RootOf(go);
			if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
			go.m_Scene = Scenes.DontDestroy;
			Scenes.DontDestroy.roots.Add(go);
		}

		/// Runs a scene builder the way the editor's scene would load: objects are created without lifecycle, their
		/// serialized fields are filled as from the asset, then the scene wakes up.
		internal static void BuildAuthored(SceneData scene, Action build)
		{
			var previous = s_CreationScene;
			s_CreationScene = scene;
			s_Suspended++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_Suspended--; }
			foreach (var root in scene.roots.ToArray()) Authoring.FillHierarchy(root);
			foreach (var root in scene.roots.ToArray()) Activate(root);
			s_CreationScene = previous;
		}

		// ---- activation ----

		internal static void Activate(GameObject go)
		{
			if (Dormant(go) || !go.activeInHierarchy) return;
			foreach (var c in go.m_Components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b == null || b.m_Destroyed || !go.activeInHierarchy) continue;
				AwakeIfNeeded(b);
				if (b.m_Enabled && !b.m_Live && !b.m_Destroyed && go.activeInHierarchy) Enable(b);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray())
				Activate(child.m_GameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (c is Animator) ((Animator)c).m_Running = false;
				if (b == null) continue;
				Disable(b);
				Coroutines.StopAll(b);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
		}

		static void AwakeIfNeeded(MonoBehaviour b)
		{
			if (b.m_Awoken) return;
			b.m_Awoken = true;
			s_Behaviours.Add(b);
			InvokeMessage(b, "Awake");
		}

		static void Enable(MonoBehaviour b)
		{
			b.m_Live = true;
			InvokeMessage(b, "OnEnable");
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.m_Live) return;
			b.m_Live = false;
			InvokeMessage(b, "OnDisable");
		}

		internal static void OnActiveChanged(GameObject go, bool wasActive)
		{
			if (Dormant(go)) return;
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}

		internal static void OnEnabledChanged(Behaviour behaviour)
		{
			var b = behaviour as MonoBehaviour;
			if (b == null || b.m_GameObject == null || Dormant(b.m_GameObject) || !b.m_GameObject.activeInHierarchy) return;
			AwakeIfNeeded(b);
			if (b.m_Enabled && !b.m_Live) Enable(b);
			else if (!b.m_Enabled) Disable(b);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void ProcessDestroyQueue()
		{
			var due = s_DestroyQueue.Where(e => e.Value <= Time.time).ToArray();
			s_DestroyQueue.RemoveAll(e => e.Value <= Time.time);
			foreach (var e in due)
				if (!e.Key.m_Destroyed) DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (!Dormant(go) && go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				var t = go.m_Transform;
				if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
				else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
				return;
			}
			var c = obj as Component;
			if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (c != null)
			{
				var b = c as MonoBehaviour;
				if (b != null)
				{
					Disable(b);
					Coroutines.StopAll(b);
					if (b.m_Awoken) InvokeMessage(b, "OnDestroy");
					s_Behaviours.Remove(b);
				}
				c.m_Destroyed = true;
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				return;
			}
			if (obj is ScriptableObject)
			{
				InvokeMessage(obj, "OnDisable");
				InvokeMessage(obj, "OnDestroy");
			}
			obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b != null)
				{
					Coroutines.StopAll(b);
					if (b.m_Awoken) InvokeMessage(b, "OnDestroy");
					s_Behaviours.Remove(b);
				}
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
			foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
		}

		// ---- lookups ----

		internal static IEnumerable<GameObject> AllRoots()
		{
			return Scenes.All.SelectMany(s => s.roots).Where(g => !g.m_Destroyed).ToArray();
		}

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			var result = new List<GameObject>();
			foreach (var root in AllRoots()) Collect(root, result);
			return result;
		}

		static void Collect(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			foreach (var child in go.m_Transform.m_Children) Collect(child.m_GameObject, result);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			s_Methods[key] = m;
			return m;
		}

		internal static void InvokeMessage(Object target, string name, params object[] args)
		{
			var m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				var result = m.Invoke(target, args.Length == 0 ? null : args);
				var routine = result as IEnumerator;
				var b = target as MonoBehaviour;
				if (routine != null && b != null) Coroutines.Start(b, routine, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// Sends a message to every live script of the loaded scenes that has a method of that name.
		internal static void Broadcast(string name, params object[] args)
		{
			foreach (var b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_Live) InvokeMessage(b, name, args);
		}

		// ---- frame phases ----

		internal static void StartPending()
		{
			for (int guard = 0; guard < 10; guard++)
			{
				var toStart = s_Behaviours.Where(b => b.m_Live && !b.m_Started && !b.m_Destroyed).ToArray();
				if (toStart.Length == 0) return;
				foreach (var b in toStart)
				{
					if (b.m_Started || !b.m_Live || b.m_Destroyed) continue;
					b.m_Started = true;
					InvokeMessage(b, "Start");
				}
			}
		}

		internal static void Dispatch(string message)
		{
			foreach (var b in s_Behaviours.ToArray())
				if (b.m_Live && b.m_Started && !b.m_Destroyed) InvokeMessage(b, message);
		}
	}
}
