// Stand-in for UnityEngine.WheelCollider (Unity engine): no contacts are detected, so isGrounded is a plain value the
// host sets; the wheel's pose is its transform's.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		bool m_IsGrounded;

		public bool isGrounded { get { return m_IsGrounded; } set { m_IsGrounded = value; } }

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation;
		}
	}
}
