using DesertWars;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;

namespace AlteDex
{
	/// <summary>
	/// The turret's aiming: the target selector added for the car's driver, and the weapon it carries.
	/// </summary>
	public class TurretController : MonoBehaviour
	{
		public TargetSelector TargetSelector { get; set; }

		public WeaponUpgradeDef weapon;
	}
}
