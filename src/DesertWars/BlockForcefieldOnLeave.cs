/*
 * When a car's body leaves the force field, the car is marked as having left. Collisions between
 * every collider under the car and the force field are turned back on, so the field becomes solid
 * to that car from then on.
 */
using LordaraLib.SharedLogic;
using UnityEngine;

namespace DesertWars
{
    public class BlockForcefieldOnLeave : MonoBehaviour
    {
        [SerializeField] private Collider forceFieldCollider;

        public void OnTriggerExit(Collider collider)
        {
            // Trigger colliders are skipped, so only the car's solid colliders count as leaving
            // the field.
            if (collider.isTrigger)
            {
                return;
            }

            // The exit may come from a child collider, so the car component is looked up on the
            // hierarchy root.
            Transform root = collider.transform.root;
            
            CarScript carScript = root.GetComponent<CarScript>();
            if (carScript != null)
            {
                carScript.LeavedFromForceField = true;
                Collider[] colliders = carScript.GetComponentsInChildren<Collider>();
                foreach (Collider c in colliders)
                {
                    Physics.IgnoreCollision(c, forceFieldCollider, false);
                }
            }
        }
    }
}
