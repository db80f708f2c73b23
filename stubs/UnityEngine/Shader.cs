// Stand-in for UnityEngine.Shader (Unity engine): Find gives a named placeholder; property ids, global values and
// global keywords are kept and readable back.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();

		Shader() { }

		/// <summary>
		/// An unknown name gives a new placeholder shader named after it in this stub, where
		/// Unity's Shader.Find returns null.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader { name = name };
				s_Found[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id))
			{
				id = s_Ids.Count + 1;
				s_Ids[name] = id;
			}
			return id;
		}

		public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }
		public static Texture GetGlobalTexture(string name) { return GetGlobal<Texture>(name, null); }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals[PropertyToID(name)] = value; }
		public static Matrix4x4 GetGlobalMatrix(string name) { return GetGlobal(name, Matrix4x4.identity); }
		public static void SetGlobalFloat(string name, float value) { s_Globals[PropertyToID(name)] = value; }
		public static float GetGlobalFloat(string name) { return GetGlobal(name, 0f); }

		public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }

		static T GetGlobal<T>(string name, T fallback)
		{
			object value;
			return s_Globals.TryGetValue(PropertyToID(name), out value) && value is T ? (T)value : fallback;
		}
	}
}
