using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityDI
{
	/// <summary>
	/// The dependency container. Registrations are lazy: nothing is found, loaded or created before it is
	/// resolved. A type that has no registration resolves to null (a warning is logged once per type).
	/// Tag registrations with a name are resolved by that name; without one they are the type's default.
	/// </summary>
	public class Container
	{
		private readonly Dictionary<(Type, string), Func<object>> _registrations = new Dictionary<(Type, string), Func<object>>();
		private readonly HashSet<Type> _warned = new HashSet<Type>();
		private static readonly Dictionary<Type, FieldInfo[]> DependencyFields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>A component of the loaded scenes, looked up on each resolve.</summary>
		public void RegisterUnityType<T>() where T : Component
		{
			Register<T>(null, () => Object.FindObjectOfType<T>());
		}

		/// <summary>The component on the object with that tag; by the name when one is given, else by type and by the tag.</summary>
		public void RegisterUnityTag<T>(string tag, string name = null) where T : Component
		{
			Func<T> find = () =>
			{
				var tagged = GameObject.FindWithTag(tag);
				return tagged != null ? tagged.GetComponent<T>() : null;
			};
			Register<T>(name, find);
			if (name == null)
				Register<T>(tag, find);
		}

		public void RegisterUnitySingleton<T>(bool dontDestroyOnLoad = true) where T : MonoBehaviour
		{
			RegisterUnitySingleton<T, T>(dontDestroyOnLoad);
		}

		/// <summary>
		/// One TImpl, built up: the loaded scenes' instance, else one made from its Resources prefab (named after the
		/// class). With dontDestroyOnLoad it is kept across scene loads; without, it lives and dies with its
		/// scene and the next resolve finds or makes another.
		/// </summary>
		public void RegisterUnitySingleton<TBase, TImpl>(bool dontDestroyOnLoad = true) where TImpl : MonoBehaviour, TBase
		{
			TImpl instance = null;
			Register<TBase>(null, () =>
			{
				if (instance == null)
				{
					instance = Object.FindObjectOfType<TImpl>();
					if (instance == null)
					{
						var prefab = Resources.Load<TImpl>(typeof(TImpl).Name);
						if (prefab == null)
						{
							Debug.LogError("UnityDI: no prefab for singleton " + typeof(TImpl).Name);
							return null;
						}
						instance = Object.Instantiate(prefab);
						instance.gameObject.name = typeof(TImpl).Name;
					}
					if (dontDestroyOnLoad)
						Object.DontDestroyOnLoad(instance.gameObject);
					BuildUp(instance);
				}
				return instance;
			});
		}

		public void RegisterSingleton<T>() where T : class, new()
		{
			RegisterSingleton<T, T>();
		}

		/// <summary>One TImpl, made and built up on first resolve.</summary>
		public void RegisterSingleton<TBase, TImpl>() where TImpl : class, TBase, new()
		{
			TImpl instance = null;
			Register<TBase>(null, () =>
			{
				if (instance == null)
				{
					instance = new TImpl();
					BuildUp(instance);
				}
				return instance;
			});
		}

		/// <summary>The factory runs on every resolve.</summary>
		public void RegisterCustom<T>(Func<T> factory)
		{
			Register<T>(null, () => factory());
		}

		/// <summary>The Resources data asset named after T.</summary>
		public void RegisterUnityScriptableObject<T>() where T : ScriptableObject
		{
			Register<T>(null, () => Resources.Load<T>(typeof(T).Name));
		}

		public T Resolve<T>()
		{
			return (T)Resolve(typeof(T), null);
		}

		public T Resolve<T>(string name)
		{
			return (T)Resolve(typeof(T), name);
		}

		/// <summary>Fills every [Dependency] field of the object, including non-public fields of base classes.</summary>
		public void BuildUp(object target)
		{
			foreach (var field in GetDependencyFields(target.GetType()))
				field.SetValue(target, Resolve(field.FieldType, null));
		}

		private void Register<T>(string name, Func<object> resolve)
		{
			_registrations[(typeof(T), name ?? "")] = resolve;
		}

		private object Resolve(Type type, string name)
		{
			Func<object> resolve;
			if (_registrations.TryGetValue((type, name ?? ""), out resolve))
			{
				var value = resolve();
				// A destroyed Unity object resolves to null, as Unity's own == says.
				var unityObject = value as Object;
				return unityObject != null || !(value is Object) ? value : null;
			}
			if (_warned.Add(type))
				Debug.LogWarning("UnityDI: nothing registered for " + type.Name + (name != null ? " \"" + name + "\"" : ""));
			return null;
		}

		private static FieldInfo[] GetDependencyFields(Type type)
		{
			FieldInfo[] fields;
			if (DependencyFields.TryGetValue(type, out fields))
				return fields;
			var found = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => f.IsDefined(typeof(DependencyAttribute), true)));
			fields = found.ToArray();
			DependencyFields[type] = fields;
			return fields;
		}
	}
}
