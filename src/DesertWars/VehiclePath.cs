using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Plans a path to target with the car's Seeker every RepathInterval and hands VehicleBotInput the next
	/// waypoint. While the car's target selector holds a live enemy within weapon range, it steers at that
	/// enemy instead, keeping it in the weapon's cone.
	/// </summary>
	public class VehiclePath : MonoBehaviour
	{
		const float RepathInterval = 0.5f;
		const float WaypointRadius = 4f;

		public Transform target;

		private TargetSelector _targetSelector;
		private Seeker _seeker;
		private VehicleBotInput _input;
		private List<Vector3> _path;
		private int _waypoint;
		private float _repathTimer;

		public TargetSelector TargetSelector
		{
			set { _targetSelector = value; }
		}

		private void Start()
		{
			_seeker = GetComponent<Seeker>();
			_input = GetComponent<VehicleBotInput>();
		}

		private void Update()
		{
			if (target == null)
			{
				_input.HasDestination = false;
				return;
			}

			_repathTimer -= Time.deltaTime;
			if (_repathTimer <= 0f)
			{
				_repathTimer = RepathInterval;
				_seeker.StartPath(transform.position, target.position, OnPathComplete);
			}

			var enemy = _targetSelector != null ? _targetSelector.targetCar : null;
			if (enemy != null && enemy.damageable.isAlive)
			{
				float range = _targetSelector.Owner.WeaponController.MaxDistanceToShoot;
				if ((enemy.transform.position - transform.position).sqrMagnitude <= range * range)
				{
					_input.Destination = enemy.transform.position;
					_input.HasDestination = true;
					return;
				}
			}

			if (_path == null || _path.Count == 0)
			{
				_input.HasDestination = false;
				return;
			}
			while (_waypoint < _path.Count - 1 && Flat(_path[_waypoint] - transform.position).sqrMagnitude < WaypointRadius * WaypointRadius)
				_waypoint++;
			_input.Destination = _path[_waypoint];
			_input.HasDestination = true;
		}

		private void OnDisable()
		{
			if (_input != null)
				_input.HasDestination = false;
		}

		private void OnPathComplete(Path p)
		{
			if (p.error)
				return;
			_path = p.vectorPath;
			_waypoint = 0;
		}

		private static Vector3 Flat(Vector3 v)
		{
			v.y = 0f;
			return v;
		}
	}
}
