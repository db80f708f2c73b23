// Stand-in for UnityEngine.Material (Unity engine): a shader and the property values set on it, readable back. No
// pixels are drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader m_Shader;
		List<KeyValuePair<int, object>> m_Values = new List<KeyValuePair<int, object>>();

		/// A blank material asset, as placeholder art: the default shader.
		Material() { m_Shader = Shader.Find("Standard"); }

		public Material(Shader shader) { m_Shader = shader; }

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_Values = new List<KeyValuePair<int, object>>(source.m_Values);
			name = source.name;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get(name, default(Color)); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetMatrix(string name, Matrix4x4 value) { Set(name, value); }
		public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }

		/// Activates the pass for immediate drawing; nothing is drawn here.
		public bool SetPass(int pass) { return m_Shader != null; }

		void Set(string name, object value)
		{
			int id = Shader.PropertyToID(name);
			int i = m_Values.FindIndex(p => p.Key == id);
			var entry = new KeyValuePair<int, object>(id, value);
			if (i >= 0) m_Values[i] = entry;
			else m_Values.Add(entry);
		}

		T Get<T>(string name, T fallback)
		{
			int id = Shader.PropertyToID(name);
			foreach (var p in m_Values)
				if (p.Key == id && p.Value is T) return (T)p.Value;
			return fallback;
		}
	}
}
