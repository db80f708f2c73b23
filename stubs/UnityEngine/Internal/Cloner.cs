// Part of the Unity engine stand-in: Object.Instantiate, a deep copy of the hierarchy whose references inside the
// copy point at the copies, as Unity's does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Internal
{
	internal static class Cloner
	{
		sealed class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var component = original as Component;
			var go = component != null ? component.m_GameObject : original as GameObject;
			if (go == null) return CloneAsset(original);

			var map = new Dictionary<object, object>(new RefComparer());
			GameObject clone;
			Lifecycle.s_Suspended++;
			try
			{
				clone = CopyTree(go, map);
				foreach (var pair in map.ToArray())
				{
					var c = pair.Key as Component;
					if (c != null && !(c is Transform)) CopyFields(c, pair.Value, map);
				}
				clone.name = go.name + "(Clone)";
				var t = clone.m_Transform;
				if (parent != null)
				{
					if (worldPositionStays) t.SetParent(parent, true);
					else Lifecycle.Reparent(t, parent);
				}
				if (position.HasValue) t.position = position.Value;
				if (rotation.HasValue) t.rotation = rotation.Value;
			}
			finally { Lifecycle.s_Suspended--; }
			// Only OnAfterDeserialize runs, on the copies; Unity also calls OnBeforeSerialize on
			// the originals, since it copies them by serializing.
			foreach (var c in clone.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) c.OnAfterDeserialize();
			if (Lifecycle.s_Suspended == 0) Lifecycle.Activate(clone);
			return component != null ? (Object)map[component] : clone;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var src = source.m_Transform;
			var clone = new GameObject(source.name, src is RectTransform, true);
			clone.m_ActiveSelf = source.m_ActiveSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			var t = clone.m_Transform;
			t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
			CopyFields(src, t, map);
			map[source] = clone;
			map[src] = t;
			foreach (var c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = clone;
				var b = c as Behaviour;
				if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				clone.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.m_Children)
			{
				var childClone = CopyTree(child.m_GameObject, map);
				Lifecycle.Reparent(childClone.m_Transform, t);
			}
			return clone;
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>(new RefComparer()));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (var f in Serialization.CopiedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			var type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (type.IsArray)
			{
				var src = (Array)value;
				var arr = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), map), i);
				return arr;
			}
			if (Serialization.IsList(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (Serialization.IsPlainSerializable(type))
			{
				var copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
