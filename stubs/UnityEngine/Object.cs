// Stand-in for UnityEngine.Object (Unity engine): identity, destroyed-equals-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		readonly int m_InstanceID = ++s_NextId;
		string m_Name = "";
		internal bool m_Destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }
		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Destroyed); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aIsNull = IsNull(a), bIsNull = IsNull(b);
			if (aIsNull || bIsNull) return aIsNull && bIsNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Internal.Cloner.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Internal.Cloner.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Internal.Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Internal.Cloner.Instantiate(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Internal.Cloner.Instantiate(original, parent, false, position, rotation); }
		public static Object Instantiate(Object original) { return Internal.Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Internal.Cloner.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Internal.Cloner.Instantiate(original, null, false, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Internal.Lifecycle.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Internal.Lifecycle.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored, and both overloads destroy objects marked as assets. Unity refuses
		/// to destroy an asset unless allowDestroyingAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object target) { Internal.Lifecycle.DontDestroyOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Only GameObjects in loaded scenes and their components are searched, so other Object
		/// types such as ScriptableObject instances are never found here, unlike in Unity.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (var go in Internal.Lifecycle.AllSceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}
	}
}
