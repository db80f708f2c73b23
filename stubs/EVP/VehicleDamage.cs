// Stand-in for EVP.VehicleDamage (EVP): the vehicle's mesh deformation. No mesh is deformed here, so Repair has
// nothing to restore.
using UnityEngine;

namespace EVP
{
	public class VehicleDamage : MonoBehaviour
	{
		public void Repair() { }
	}
}
