using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Jolts the camera it sits on against a collision's direction; the offset springs back within a
	/// fraction of a second.
	/// </summary>
	public class CameraShake : MonoBehaviour
	{
		const float MaxOffset = 0.5f;
		const float Recovery = 8f;

		public static CameraShake instance;

		private Vector3 _restPosition;
		private Vector3 _offset;

		private void Awake()
		{
			instance = this;
			_restPosition = transform.localPosition;
		}

		private void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		/// <summary>
		/// strength is the hit's speed as a share of a fast hit (0..1, may be more).
		/// </summary>
		public void ProcessCollision(Vector3 relativeVelocity, float strength)
		{
			_offset += transform.InverseTransformDirection(relativeVelocity.normalized) * (MaxOffset * Mathf.Clamp01(strength));
		}

		private void LateUpdate()
		{
			_offset = Vector3.Lerp(_offset, Vector3.zero, Mathf.Clamp01(Recovery * Time.deltaTime));
			transform.localPosition = _restPosition + _offset;
		}
	}
}
