using System;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// What cars and weapons share. Name and Description are localization keys, Icon a sprite
	/// name, Rarity 0 (common) to 3.
	/// </summary>
	[Serializable]
	public class BaseItem
	{
		public string Id;
		public string Name;
		public string Description;
		public string Icon;
		public int Rarity;
	}

	[Serializable]
	public class CarDef : BaseItem
	{
		public bool IsInGame;
	}

	[Serializable]
	public class WeaponDef : BaseItem
	{
		public WeaponType WeaponType;
		public CrosshairType CrosshairType;
		/// <summary>Seconds to lock on a target.</summary>
		public float LockTime;
	}

	/// <summary>
	/// The kind of projectile a weapon fires, one per weapon.
	/// </summary>
	public enum WeaponType
	{
		Vulcan,
		ShotGun,
		Rocket,
		Laser
	}
}
