// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity engine). Reading material gives the renderer its own
// copy of the shared material, as Unity does; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		/// Serialized so that an authored renderer has a material, as one made in the editor does.
		[SerializeField] Material m_Material;
		[System.NonSerialized] Material m_Instance;
		bool m_Enabled = true;
		ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public ReflectionProbeUsage reflectionProbeUsage { get { return m_ReflectionProbeUsage; } set { m_ReflectionProbeUsage = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		public Material material
		{
			get
			{
				if (m_Material != null && !ReferenceEquals(m_Material, m_Instance))
				{
					m_Instance = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_Material = m_Instance;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
