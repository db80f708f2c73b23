using EVP;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The bot's driving input: steers the car's VehicleController toward the destination VehiclePath gives,
	/// full throttle (reversing out when the point is close behind), braking above SpeedLimit and on arrival.
	/// Disabling it leaves the last inputs on the controller.
	/// </summary>
	public class VehicleBotInput : MonoBehaviour
	{
		const float FullSteerAngle = 30f;
		const float ArriveDistance = 3f;
		const float ReverseDistance = 10f;

		/// <summary>
		/// Top speed in m/s; float.MaxValue for none.
		/// </summary>
		public float SpeedLimit = float.MaxValue;

		internal bool HasDestination;
		internal Vector3 Destination;

		private VehicleController _vehicle;

		private void Awake()
		{
			_vehicle = GetComponent<VehicleController>();
		}

		private void FixedUpdate()
		{
			Vector3 local = transform.InverseTransformPoint(Destination);
			local.y = 0f;
			float distance = local.magnitude;
			if (!HasDestination || distance < ArriveDistance)
			{
				SetInputs(0f, 0f, 1f);
				return;
			}

			float angle = Vector3.Angle(Vector3.forward, local) * Mathf.Sign(local.x);
			float steer = Mathf.Clamp(angle / FullSteerAngle, -1f, 1f);
			if (Mathf.Abs(angle) > 90f && distance < ReverseDistance)
			{
				SetInputs(-steer, -1f, 0f);
				return;
			}
			bool tooFast = _vehicle.speed > SpeedLimit;
			SetInputs(steer, tooFast ? 0f : 1f, tooFast ? 1f : 0f);
		}

		private void SetInputs(float steer, float throttle, float brake)
		{
			_vehicle.steerInput = steer;
			_vehicle.throttleInput = throttle;
			_vehicle.brakeInput = brake;
		}
	}
}
