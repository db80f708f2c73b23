using UnityEngine;

namespace AlteDex
{
	/// <summary>
	/// The car's turret: its preset gives the tracking speeds and the heading and elevation limits.
	/// </summary>
	public class F3DTurret : MonoBehaviour
	{
		public F3DTurretPreset _TurretPreset = new F3DTurretPreset();
	}
}
