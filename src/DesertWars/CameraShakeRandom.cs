using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Shakes the camera it sits on at random for a moment, harder for a larger amount.
	/// </summary>
	public class CameraShakeRandom : MonoBehaviour
	{
		const float Duration = 0.3f;
		const float OffsetPerAmount = 0.03f;

		public static CameraShakeRandom instance;

		private Vector3 _restPosition;
		private float _amplitude;
		private float _timeLeft;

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

		public void Shake(int amount)
		{
			_amplitude = Mathf.Max(_amplitude * _timeLeft / Duration, amount * OffsetPerAmount);
			_timeLeft = Duration;
		}

		private void LateUpdate()
		{
			if (_timeLeft <= 0f)
				return;
			_timeLeft -= Time.deltaTime;
			transform.localPosition = _timeLeft > 0f ? _restPosition + Random.insideUnitSphere * (_amplitude * _timeLeft / Duration) : _restPosition;
		}
	}
}
