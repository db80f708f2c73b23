/*
 * Drives an exhaust particle system from vehicle state, only on the owning client. FixedUpdate
 * derives the acceleration magnitude from speed changes. Update maps throttle to particle speed
 * and size, and maps clamped acceleration to colour darkness and emission rate, which is also
 * scaled by missing health.
 */
using UnityEngine;

namespace DesertWars
{
	public class CarSmokeScript : MonoBehaviour
	{
		public float SpeedMin = 2;
		public float SpeedMax = 5;
		public float SizeMin = 0.3f;
		public float SizeMax = 0.5f;
		public float EmitMin = 10;
		public float EmitMax = 20;
		
		[Range(0, 1)]public float Gas;
		[Range(0, 1)]public float Acc;
		
		public float _accelerationCoeff = 0.5f;
		
		[SerializeField] private PhotonView _photonView;
		[SerializeField] private Rigidbody _rigidbody;
		[SerializeField] private EVP.VehicleController _vehicleController;
		[SerializeField] private ParticleSystem _particleSystem;

		[SerializeField] private Color _idleColor = Color.grey;
		[SerializeField] private Color _loadedColor = Color.black;

		private float _currentSpeed;
		private float _acceleration;
		private Damageable _owner;
		private float _healthPercent = 1.0f;

		void Start()
		{
			// On other clients the whole object is destroyed, so only the local car emits this
			// smoke.
			if(!_photonView.isMine)
				Destroy(gameObject);
			_owner = GetComponentInParent<Damageable>();
		}

		void FixedUpdate()
		{
			// This is the speed change per fixed step. For example, a speed going from 10 to 10.5
			// over 0.02 s gives 25, and with a coefficient of 0.5 Acc clamps to 1.
			_acceleration = Mathf.Abs(_currentSpeed - _vehicleController.speed) / Time.deltaTime;
			_currentSpeed = _vehicleController.speed;
		}
		
		void Update()
		{
			Gas = _vehicleController.throttleInput;
			Acc = Mathf.Clamp01(_acceleration * _accelerationCoeff);
			// While braking, the colour is the idle colour and emission is at its minimum,
			// whatever the deceleration.
			if(_vehicleController.brakeInput > float.Epsilon)
				Acc = 0;

			var mainModule = _particleSystem.main;
			mainModule.startColor = Color.Lerp(_idleColor, _loadedColor, Acc);
			mainModule.startSpeed = Mathf.Lerp(SpeedMin, SpeedMax, Gas);
			mainModule.startSize = Mathf.Lerp(SizeMin, SizeMax, Gas);

			var emission = _particleSystem.emission;
			// At Health 1 emission is zero. With the default limits, Acc 0.5 and Health 0.4 give
			// 15 * 0.6 = 9 per second.
			emission.rateOverTime = Mathf.Lerp(EmitMin, EmitMax, Acc) * (1 - _owner.Health);
		}
	}
}
