// Stand-in for UnityEngine.Projector (Unity engine): projects its material; nothing is drawn.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
		/// Serialized so that an authored projector has a material, as one made in the editor does.
		[SerializeField] Material m_Material;

		public Material material { get { return m_Material; } set { m_Material = value; } }
	}
}
