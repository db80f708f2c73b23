// Stand-in for UnityEngine.RaycastHit (Unity engine): raycasts hit nothing here, so no hit is ever filled.
namespace UnityEngine
{
	public struct RaycastHit
	{
		Collider m_Collider;
		float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}
}
