// Part of the Unity engine stand-in: which fields Unity serializes, and the JSON reading of an asset's values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine.Internal
{
	internal static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly s_Stubs = typeof(Object).Assembly;
		static readonly HashSet<Type> s_EngineBases = new HashSet<Type>
		{
			typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
			typeof(ScriptableObject), typeof(GameObject)
		};

		/// The fields Unity would save for this type: public or [SerializeField], not static, readonly or [NonSerialized],
		/// of a type Unity can serialize.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (s_Fields.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && !s_EngineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType)) continue;
					list.Add(f);
				}
			result = list.ToArray();
			s_Fields[type] = result;
			return result;
		}

		/// The fields a copy of an object carries: for the game's types what Unity serializes; the stand-in's own
		/// components keep their whole state, as Unity's built-in components do.
		internal static FieldInfo[] CopiedFields(Type type)
		{
			if (type.Assembly != s_Stubs) return SerializedFields(type);
			var list = new List<FieldInfo>();
			for (var t = type; t != null && !s_EngineBases.Contains(t); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
			return list.ToArray();
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

		internal static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			var element = ElementType(t);
			if (element != null) return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(element) == null && IsSerializable(element);
			return IsPlainSerializable(t);
		}

		// ---- JSON values of authored objects ----

		sealed class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return SerializedFields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)
					&& !typeof(Object).IsAssignableFrom(ElementType(f.FieldType) ?? typeof(int))).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore
		};

		internal static string JsonPath(string assetName)
		{
			return Path.Combine(AppContext.BaseDirectory, "Resources", assetName + ".json");
		}

		/// Sets the values saved for the asset of that name (src/Resources/<name>.json) on the object, if there is one.
		internal static void Populate(object target, string assetName)
		{
			if (string.IsNullOrEmpty(assetName)) return;
			var path = JsonPath(assetName);
			if (!File.Exists(path)) return;
			JsonConvert.PopulateObject(File.ReadAllText(path), target, s_Settings);
		}
	}
}
