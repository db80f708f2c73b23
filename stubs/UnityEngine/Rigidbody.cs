// Stand-in for UnityEngine.Rigidbody (Unity engine): keeps the body's state; Physics.Simulate integrates it with
// gravity, the forces added since the last step and drag, and keeps it on the ground (Physics.KeepOnGround). With no
// colliders its inertia tensor is (1, 1, 1).
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public class Rigidbody : Component
	{
		const float MaxAngularVelocity = 7f;

		Vector3 m_Velocity, m_AngularVelocity;
		float m_Mass = 1f, m_Drag, m_AngularDrag = 0.05f;
		bool m_UseGravity = true, m_IsKinematic;
		RigidbodyInterpolation m_Interpolation;
		[NonSerialized] Vector3 m_Acceleration, m_VelocityChange, m_AngularAcceleration, m_AngularVelocityChange;
		[NonSerialized] Vector3? m_MovePosition;
		[NonSerialized] Quaternion? m_MoveRotation;

		public Rigidbody() { Physics.s_Bodies.Add(this); }

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		/// <summary>
		/// This value is only stored, because Step never reads it, so the transform moves only once
		/// per simulation step. In Unity, Interpolate or Extrapolate smooths the rendered pose
		/// between physics steps.
		/// </summary>
		public RigidbodyInterpolation interpolation { get { return m_Interpolation; } set { m_Interpolation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Acceleration += force / m_Mass; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
				case ForceMode.VelocityChange: m_VelocityChange += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) m_AngularAcceleration += torque;
			else m_AngularVelocityChange += torque;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		/// The force falls off linearly to nothing at the radius (a radius of 0 gives the full force at any distance),
		/// pointing away from the explosion moved down by upwardsModifier.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			var center = transform.position;
			float distance = (center - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			var direction = (center - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(direction * (explosionForce * falloff), mode);
		}

		public void MovePosition(Vector3 position) { m_MovePosition = position; }
		public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; }

		internal void Step(float dt)
		{
			var go = m_GameObject;
			if (go == null || go.m_IsAsset || !go.activeInHierarchy) return;
			var t = go.m_Transform;
			if (m_MoveRotation.HasValue) t.rotation = m_MoveRotation.Value;
			if (m_MovePosition.HasValue) t.position = m_MovePosition.Value;
			m_MovePosition = null;
			m_MoveRotation = null;
			if (!m_IsKinematic)
			{
				var v = m_Velocity + (m_Acceleration + (m_UseGravity ? Physics.gravity : Vector3.zero)) * dt + m_VelocityChange;
				m_Velocity = v * Mathf.Clamp01(1f - m_Drag * dt);
				var w = (m_AngularVelocity + m_AngularAcceleration * dt + m_AngularVelocityChange) * Mathf.Clamp01(1f - m_AngularDrag * dt);
				m_AngularVelocity = Vector3.ClampMagnitude(w, MaxAngularVelocity);
				float fromY = t.position.y;
				t.position += m_Velocity * dt;
				if (m_UseGravity) Physics.KeepOnGround(this, fromY);
				float speed = m_AngularVelocity.magnitude;
				if (speed > 0f)
					t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed) * t.rotation;
			}
			m_Acceleration = m_VelocityChange = m_AngularAcceleration = m_AngularVelocityChange = Vector3.zero;
		}
	}
}
