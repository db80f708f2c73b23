/*
 * When a non-trigger collider belonging to a car enters this trigger, this clears the car's
 * LeavedFromForceField flag and makes every collider under that CarScript ignore the force-field
 * collider.
 */
using UnityEngine;
using EVP;
namespace DesertWars
{
	public class UnblockForcefieldOnEnter : MonoBehaviour
	{
		[SerializeField]
		private Collider forceFieldCollider;

		public void OnTriggerEnter(Collider collider)
		{
			if (collider.isTrigger)
			{
				return;
			}
			var root = collider.transform.root;
			var player = root.GetComponent<CarScript>();
			if (player != null)
			{
				player.LeavedFromForceField = false;
				var colliders = player.GetComponentsInChildren<Collider>();
				foreach (var c in colliders)
				{
					Physics.IgnoreCollision(c, forceFieldCollider);
				}
			}
		}
	}
}
