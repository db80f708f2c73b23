// Stand-in for UnityEngine.Collider and BoxCollider (Unity engine): kept settings; no shapes are tested but boxes: a
// static box's top face is the ground of Physics, and raycasts hit boxes.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
	}
}
