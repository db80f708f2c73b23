// The vehicle-physics product's controller as the game ships it: the game added Brake, the speed limits of
// VehicleSpeed and ApplyCarState. It keeps the inputs, the wheels and the speed and leaves the motion to the
// Rigidbody: a plain drive on its grounded wheels (throttle pushes the body along its forward up to the speed limit, brake slows it,
// steer turns it).
using LordaraLib.SharedLogic.Modules;
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		const float Acceleration = 12f;
		const float BrakeDeceleration = 25f;
		const float MaxYawRate = 2f;
		const float FullSteerSpeed = 5f;

		public Wheel[] wheels = new Wheel[0];

		public float steerInput;
		public float throttleInput;
		public float brakeInput;
		public float handbrakeInput;

		/// <summary>
		/// Holds the car still whatever the inputs say.
		/// </summary>
		public bool Brake;

		WheelData[] _wheelData = new WheelData[0];
		VehicleSpeed _vehicleSpeed;
		Rigidbody _rigidbody;

		public WheelData[] wheelData
		{
			get
			{
				if (_wheelData.Length != wheels.Length)
				{
					_wheelData = new WheelData[wheels.Length];
					for (int i = 0; i < _wheelData.Length; i++)
						_wheelData[i] = new WheelData();
				}
				return _wheelData;
			}
		}

		public VehicleSpeed VehicleSpeed
		{
			get
			{
				if (_vehicleSpeed == null)
					_vehicleSpeed = new VehicleSpeed();
				return _vehicleSpeed;
			}
		}

		public float MaxSpeedForward => VehicleSpeed.MaxSpeedForward;

		/// <summary>
		/// Signed speed along the car's forward, in m/s; negative when reversing.
		/// </summary>
		public float speed => Body == null ? 0f : Vector3.Dot(Body.velocity, transform.forward);

		Rigidbody Body
		{
			get
			{
				if (_rigidbody == null)
					_rigidbody = GetComponent<Rigidbody>();
				return _rigidbody;
			}
		}

		public void ApplyCarState(CarDef carDef, CarUpgradeDef carUpgradeDef)
		{
			VehicleSpeed.SetUpgradeDef(carUpgradeDef);
		}

		/// <summary>
		/// Sets the car upright on its heading and stops it.
		/// </summary>
		public void ResetVehicle()
		{
			var body = Body;
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			body.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		}

		void FixedUpdate()
		{
			var data = wheelData;
			bool grounded = false;
			for (int i = 0; i < data.Length; i++)
				grounded |= data[i].grounded = wheels[i].wheelCollider != null && wheels[i].wheelCollider.isGrounded;

			var body = Body;
			if (body == null || body.isKinematic)
				return;

			float dt = Time.deltaTime;
			Vector3 forward = transform.forward;
			Vector3 velocity = body.velocity;
			// Grounded wheels carry the car: it does not sink below them.
			if (grounded && velocity.y <= 0f)
			{
				velocity.y = 0f;
				if (body.useGravity)
					body.AddForce(-Physics.gravity, ForceMode.Acceleration);
			}
			float current = Vector3.Dot(velocity, forward);
			float sideways = Vector3.Dot(velocity, transform.right);

			float target = current;
			float rate = 0f;
			float throttle = Mathf.Clamp(throttleInput, -1f, 1f);
			float braking = Brake ? 1f : Mathf.Clamp01(Mathf.Max(brakeInput, handbrakeInput));
			if (braking > 0f)
			{
				target = 0f;
				rate = BrakeDeceleration * braking;
			}
			else if (throttle > 0f)
			{
				target = VehicleSpeed.MaxSpeedForward;
				rate = Acceleration * throttle;
			}
			else if (throttle < 0f)
			{
				target = -VehicleSpeed.MaxSpeedReverse;
				rate = Acceleration * -throttle;
			}
			// Over the limit (a limit lowered while driving) the car slows to it as if braking.
			if (current > VehicleSpeed.MaxSpeedForward || current < -VehicleSpeed.MaxSpeedReverse)
				rate = Mathf.Max(rate, BrakeDeceleration);
			float next = Mathf.MoveTowards(current, target, rate * dt);

			// The tyres hold the car on its line: sideways motion is dropped, vertical motion is the body's.
			body.velocity = velocity + forward * (next - current) - transform.right * sideways;

			float yawRate = Brake ? 0f : Mathf.Clamp(steerInput, -1f, 1f) * MaxYawRate * Mathf.Clamp(next / FullSteerSpeed, -1f, 1f);
			Vector3 angular = body.angularVelocity;
			body.angularVelocity = angular + transform.up * (yawRate - Vector3.Dot(angular, transform.up));
		}
	}
}
