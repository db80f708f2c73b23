/*
 * Pushes rigidbodies on the chosen layers horizontally away from this trigger's position for as
 * long as they stay inside it.
 */
using UnityEngine;

using LordaraLib.Utils;

namespace DesertWars
{
	public class PickablePusher : MonoBehaviour
	{
		[SerializeField] private LayerMask _affectLayers;
		[SerializeField] private int _force;
		
		void OnTriggerStay(Collider other)
		{
			if (LayerUtils.IsIntersect(_affectLayers, other.gameObject.layer))
			{
				var rigidBody = other.GetComponentInParent<Rigidbody>();
				if(rigidBody != null)
				{
					var dir = (rigidBody.position - transform.position).normalized;
					// The vertical part is dropped after normalizing, so objects at steeper angles
					// get a weaker push.
					dir = new Vector3(dir.x, 0, dir.z);
					rigidBody.AddForce(_force * dir * Time.deltaTime, ForceMode.Force);
				}
			}
		}
	}
}
