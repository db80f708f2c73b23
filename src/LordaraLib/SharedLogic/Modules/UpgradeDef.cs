using System;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// One level of a car or weapon. Level is 0-based; level 0 is the unlock, and its TokenPrice
	/// the unlock price. Duration is in seconds.
	/// </summary>
	[Serializable]
	public class UpgradeDef
	{
		public string Id;
		public string ItemId;
		public int Level;
		public UpgradeType UpgradeType;
		public int Duration;
		public int IngamePrice;
		public int TokenPrice;
		public int ExpGain;
	}

	[Serializable]
	public class CarUpgradeDef : UpgradeDef
	{
		public int HitPoints;
		public int Speed;
		public float DamageKoeff;
		public float MaxSpeedForward;
		public float MaxSpeedReverse;
		public float RamDamageCoeff;
		public float RegenPerSecond;
		public float RegenCooldown;
	}

	[Serializable]
	public class WeaponUpgradeDef : UpgradeDef
	{
		public int Ammo;
		public float ReloadTime;
		public float Damage;
		public float UIDamage;
		public float MaxDistance;
	}
}
