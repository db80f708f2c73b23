// Part of the Unity engine stand-in: fills the serialized fields of objects the editor would have authored (a loaded
// prefab, a registered scene's objects, a data asset): first the values saved for that asset
// (src/Resources/<name>.json), then a blank default for every reference left empty, as an asset's fields would point
// at something: the component of that type on the object or its parents (a Transform field: a child), else a child
// object carrying the component (the game keeps its item templates as inactive children too), placeholder art, a new instance of a [Serializable] class, an empty array or list. Then ISerializationCallbackReceiver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Internal
{
	internal static class Authoring
	{
		const int MaxDepth = 6;

		static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>
		{
			{ typeof(UI.Graphic), typeof(UI.Image) },
			{ typeof(UI.MaskableGraphic), typeof(UI.Image) },
			{ typeof(UI.Selectable), typeof(UI.Button) },
		};

		/// A default concrete type for a field declared with an abstract engine type (e.g. Graphic, Renderer).
		internal static void RegisterConcrete(Type declared, Type concrete) { s_Concrete[declared] = concrete; }

		internal static void FillHierarchy(GameObject root)
		{
			var received = new List<ISerializationCallbackReceiver>();
			FillTree(root, 0, new List<Component>(), received);
			foreach (var r in received) r.OnAfterDeserialize();
		}

		internal static void FillAsset(ScriptableObject asset, string path)
		{
			var received = new List<ISerializationCallbackReceiver>();
			Serialization.Populate(asset, path);
			FillObject(asset, null, 0, new List<Component>(), received);
			foreach (var r in received) r.OnAfterDeserialize();
		}

		static void FillTree(GameObject go, int depth, List<Component> chain, List<ISerializationCallbackReceiver> received)
		{
			var children = go.m_Transform.m_Children.ToArray();
			foreach (var c in go.m_Components.ToArray())
			{
				if (c is Transform) continue;
				Serialization.Populate(c, go.name);
				FillObject(c, go, depth, chain, received);
			}
			foreach (var child in children)
				FillTree(child.m_GameObject, depth, chain, received);
		}

		static void FillObject(Object target, GameObject owner, int depth, List<Component> chain, List<ISerializationCallbackReceiver> received)
		{
			var asComponent = target as Component;
			if (asComponent != null) chain.Add(asComponent);
			FillFields(target, owner, depth, chain, received);
			if (asComponent != null) chain.Remove(asComponent);
			var receiver = target as ISerializationCallbackReceiver;
			if (receiver != null) received.Add(receiver);
		}

		static void FillFields(object target, GameObject owner, int depth, List<Component> chain, List<ISerializationCallbackReceiver> received)
		{
			foreach (var f in Serialization.SerializedFields(target.GetType()))
			{
				var value = f.GetValue(target);
				var asObject = value as Object;
				if (value == null || (asObject != null && asObject.m_Destroyed))
				{
					value = MakeDefault(f.FieldType, f.Name, owner, depth, chain, received);
					if (value != null) f.SetValue(target, value);
				}
				else if (Serialization.IsPlainSerializable(value.GetType()))
					FillFields(value, owner, depth + 1, chain, received);
				else if (value is IList && !(value is string))
					foreach (var item in (IList)value)
						if (item != null && Serialization.IsPlainSerializable(item.GetType()))
							FillFields(item, owner, depth + 1, chain, received);
			}
		}

		static object MakeDefault(Type t, string name, GameObject owner, int depth, List<Component> chain, List<ISerializationCallbackReceiver> received)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (Serialization.IsList(t)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t))
				{
					Component existing = null;
					for (var o = owner != null ? owner.m_Transform : null; o != null && existing == null; o = o.m_Parent)
						existing = o.m_GameObject.GetComponent(t);
					if (existing == null) existing = chain.LastOrDefault(c => t.IsInstanceOfType(c));
					if (existing != null) return existing;
				}
				if (depth >= MaxDepth || owner == null) return null;
				var concrete = Concrete(t);
				if (concrete == null) return null;
				var child = NewChild(name, owner, t == typeof(RectTransform) || owner.m_Transform is RectTransform);
				if (t == typeof(GameObject)) return child;
				if (typeof(Transform).IsAssignableFrom(t)) return child.m_Transform;
				var component = Lifecycle.AddComponent(child, concrete);
				foreach (var c in child.m_Components.ToArray())
					if (!(c is Transform)) FillObject(c, child, depth + 1, chain, received);
				return component;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t))
				return t.IsAbstract ? null : Resources.LoadAsset(t.Name, t);
			if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, name);
			if (Serialization.IsPlainSerializable(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var instance = Activator.CreateInstance(t, true);
				FillFields(instance, owner, depth + 1, chain, received);
				return instance;
			}
			return null;
		}

		static GameObject NewChild(string name, GameObject owner, bool rect)
		{
			var child = new GameObject(name.TrimStart('_'), rect, true);
			Lifecycle.Reparent(child.m_Transform, owner.m_Transform);
			return child;
		}

		static Type Concrete(Type t)
		{
			Type mapped;
			if (s_Concrete.TryGetValue(t, out mapped)) return mapped;
			if (t.IsAbstract || t.IsInterface) return null;
			return t;
		}

		/// Blank placeholder art (Sprite, Texture, Material, AudioClip, ...) named after the field or path.
		internal static Object Placeholder(Type t, string name)
		{
			if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			var art = (Object)Activator.CreateInstance(t, true);
			art.name = name.TrimStart('_');
			return art;
		}
	}
}
