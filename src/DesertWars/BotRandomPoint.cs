/*
 * Registers each enabled patrol point in a static list that BotBrain indexes round-robin;
 * disabling a point removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
	public class BotRandomPoint : MonoBehaviour
	{
		public static List<BotRandomPoint> BotRandomPoints = new List<BotRandomPoint>();

		private void OnEnable()
		{
			BotRandomPoints.Add(this);
		}

		private void OnDisable()
		{
			BotRandomPoints.Remove(this);
		}

		private void OnDrawGizmos()
		{
			Gizmos.DrawWireSphere(transform.position, 0.6f);
		}
	}
}
