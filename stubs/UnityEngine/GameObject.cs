// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tag, layer, scene, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal Internal.SceneData m_Scene;
		internal bool m_IsAsset;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Internal.Lifecycle.OnGameObjectCreated(this, false);
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rectTransform, bool suspended)
		{
			this.name = name;
			Internal.Lifecycle.OnGameObjectCreated(this, rectTransform, suspended);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				var p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws a UnityException when the tag
		/// is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		public Scene scene { get { return new Scene(Internal.Lifecycle.RootOf(this).m_Scene); } }

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Internal.Lifecycle.OnActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Internal.Lifecycle.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return (Component)Walk(this, includeInactive).SelectMany(g => g.m_Components).FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Walk(this, includeInactive).SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed).OfType<T>().ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var result = new List<T>();
			for (var t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy)
					result.AddRange(t.m_GameObject.GetComponents<T>());
			return result.ToArray();
		}

		static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
		{
			if (!includeInactive && !root.activeInHierarchy) yield break;
			yield return root;
			foreach (var child in root.m_Transform.m_Children.ToArray())
				foreach (var g in Walk(child.m_GameObject, includeInactive))
					yield return g;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// An undefined tag gives an empty array here, and FindWithTag gives null, unlike Unity,
		/// which throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Internal.Lifecycle.AllSceneObjects().Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();
		}
	}

}
