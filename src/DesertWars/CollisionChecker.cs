using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Sits on the car's hit box: the side sensors, and the colliders of other cars the box is touching.
	/// </summary>
	public class CollisionChecker : MonoBehaviour
	{
		public CollisionSensor Bottom;
		public CollisionSensor Front;
		public CollisionSensor Left;
		public CollisionSensor Right;
		public CollisionSensor Back;

		private readonly HashSet<Collider> _touching = new HashSet<Collider>();

		public bool CollidingWithCar()
		{
			_touching.RemoveWhere(c => c == null);
			foreach (var c in _touching)
			{
				// Another car: a hierarchy, not this one, with a hit box checker of its own.
				var root = c.transform.root;
				if (root != transform.root && root.GetComponentInChildren<CollisionChecker>(true) != null)
					return true;
			}
			return false;
		}

		private void OnTriggerEnter(Collider other)
		{
			_touching.Add(other);
		}

		private void OnTriggerExit(Collider other)
		{
			_touching.Remove(other);
		}
	}
}
