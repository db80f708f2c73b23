// Stand-in for UnityEngine.RaycastHit (Unity engine): the collider a raycast met and how far along the ray.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}
}
