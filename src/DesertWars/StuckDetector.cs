/*
 * Recovers a locally owned vehicle in two ways. A coroutine checks once per second whether the car
 * is upside down and, once the net count passes 2, rights it to yaw only and lifts it. Update
 * times how long IsStucked stays true and calls ResetThisVehicle after 1.6 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
	public class StuckDetector : MonoBehaviour
	{
		private Rigidbody m_rigidbody;
		private CarScript _owner;
		private CollisionChecker _collisionChecker;
		private int _badPositionDetectedCounter;
		private const int _maxBadPositionCounter = 2;
		private const float _respawnOffset = 1.6f;
		private const float _stuckedOnBottomMaxTime = 1.6f;
		private float stuckedTime;

		private void Start()
		{
			_collisionChecker = GetComponentInChildren<CollisionChecker>();
			_owner = GetComponent<CarScript>();
			m_rigidbody = GetComponent<Rigidbody>();
			StartCoroutine(CheckForStuckOnTop());
		}

		private IEnumerator CheckForStuckOnTop()
		{
			while (true)
			{
				yield return new WaitForSeconds(1f);
				// Remote copies are skipped, but the loop keeps running.
				if (!_owner.PhotonView.isMine)
				{
					continue;
				}
				if (Vector3.Dot(base.transform.up, Vector3.up) < 0f)
				{
					_badPositionDetectedCounter++;
				}
				else
				{
					_badPositionDetectedCounter--;
				}
				_badPositionDetectedCounter = Mathf.Max(_badPositionDetectedCounter, 0);
				// Upside-down samples add one and upright ones subtract one, floored at 0, so
				// three flipped seconds in a row trigger (1, 2, 3 > 2). The car keeps its yaw and
				// moves up 1.6 units plus a random offset of length one.
				if (_badPositionDetectedCounter > _maxBadPositionCounter)
				{
					_badPositionDetectedCounter = 0;
					Vector3 localEulerAngles = base.transform.localEulerAngles;
					m_rigidbody.MoveRotation(Quaternion.Euler(0f, localEulerAngles.y, 0f));
					m_rigidbody.MovePosition(m_rigidbody.position + Vector3.up * _respawnOffset + UnityEngine.Random.onUnitSphere);
				}
			}
		}

		private void Update()
		{
			if (!_owner.PhotonView.isMine)
			{
				return;
			}
			bool isStucked = IsStucked();
			if (!isStucked)
			{
				stuckedTime = 0f;
				return;
			}
			stuckedTime += Time.deltaTime;
			if (stuckedTime > _stuckedOnBottomMaxTime)
			{
				stuckedTime = 0f;
				_owner.ResetThisVehicle();
			}
		}

		public bool IsStucked()
		{
			// The car counts as stuck when throttle magnitude is over 0.1 but speed is below 0.2.
			// It must also either touch something below, or touch a side while pitched or rolled
			// over 50 degrees.
			bool idle = _owner._vehicleController.speed < 0.2f && Mathf.Abs(_owner._vehicleController.throttleInput) > 0.1f;
			if (!idle)
			{
				return false;
			}
			if (_collisionChecker.Bottom.IsTriggered)
			{
				return true;
			}
			if(!_collisionChecker.Front.IsTriggered && 
				!_collisionChecker.Left.IsTriggered && 
				!_collisionChecker.Right.IsTriggered && 
				!_collisionChecker.Back.IsTriggered)
			{
				return false;
			}
			Vector3 eulerAngles = transform.eulerAngles;
			// Euler angles run from 0 to 360. Folding makes 330 read as 30, so tilts in both
			// directions count.
			float angleX = eulerAngles.x > 180f ? 360f - eulerAngles.x : eulerAngles.x;
			float angleZ = eulerAngles.z > 180f ? 360f - eulerAngles.z : eulerAngles.z;
			return angleZ > 50f || angleX > 50f;
		}
	}
}
