using EVP;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Widens the camera's field of view with the speed of the car its rig follows, up to ExtraFieldOfView
	/// more at top speed.
	/// </summary>
	public class CameraSpeedEffects : MonoBehaviour
	{
		const float ExtraFieldOfView = 15f;

		/// <summary>
		/// The player's car's top forward speed.
		/// </summary>
		public static float maxSpeedForward;

		private Camera _camera;
		private VehicleCameraController _rig;
		private float _baseFieldOfView;

		private void Awake()
		{
			_camera = GetComponent<Camera>();
			_rig = GetComponentInParent<VehicleCameraController>();
			_baseFieldOfView = _camera.fieldOfView;
		}

		private void LateUpdate()
		{
			var body = _rig != null && _rig.target != null ? _rig.target.GetComponent<Rigidbody>() : null;
			if (body == null || maxSpeedForward <= 0f)
				return;
			float share = Mathf.Clamp01(Vector3.Dot(body.velocity, body.transform.forward) / maxSpeedForward);
			_camera.fieldOfView = _baseFieldOfView + ExtraFieldOfView * share;
		}
	}
}
