// Stand-in for UnityEngine.Collision and ContactPoint (Unity engine). No contacts are detected here: the host builds
// a Collision with the public constructors and raises OnCollisionEnter with it.
namespace UnityEngine
{
	public struct ContactPoint
	{
		readonly Vector3 m_Point, m_Normal;

		public ContactPoint(Vector3 point, Vector3 normal) { m_Point = point; m_Normal = normal; }

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	public class Collision
	{
		readonly Collider m_Collider;
		readonly Rigidbody m_Rigidbody;
		readonly Vector3 m_RelativeVelocity;
		readonly ContactPoint[] m_Contacts;

		public Collision() { m_Contacts = new ContactPoint[0]; }

		/// The collision as seen by the receiver: the other collider (its rigidbody is the one it is attached to),
		/// the velocity of the two bodies relative to each other and the contact points.
		public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			m_Collider = collider;
			m_Rigidbody = collider == null ? null : collider.GetComponentInParent<Rigidbody>();
			m_RelativeVelocity = relativeVelocity;
			m_Contacts = contacts ?? new ContactPoint[0];
		}

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}
}
