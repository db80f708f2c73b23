/*
 * Orders cars for a fixed owner: nearest to the owner first, and among equally near cars the one
 * with lower Health first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Ranks targets for the owner: nearer first, then weaker.
	/// </summary>
	public class TargetComparer : IComparer<CarScript>
	{
		private readonly CarScript _owner;

		public TargetComparer(CarScript owner)
		{
			_owner = owner;
		}

		public int Compare(CarScript a, CarScript b)
		{
			var position = _owner.transform.position;
			// Squared lengths keep the same order as the distances without taking a square root;
			// for example 9 < 16 for 3 and 4 units.
			int byDistance = (a.transform.position - position).sqrMagnitude.CompareTo((b.transform.position - position).sqrMagnitude);
			// Only an exact tie in distance falls through to Health.
			return byDistance != 0 ? byDistance : a.damageable.Health.CompareTo(b.damageable.Health);
		}
	}
}
