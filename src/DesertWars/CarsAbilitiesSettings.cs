using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Tuning of the cars' abilities. Pct* values are fractions of max hit points, *Time and
	/// *Cooldown values seconds.
	/// </summary>
	public class CarsAbilitiesSettings : ScriptableObject
	{
		public float MagnetRadius;
		public float MagnetMoveSpeed;
		public float HealerRegenRadius;
		public float HealerRegenPerSec;
		public float BoomBoxRadius;
		public float BommBoxMaxSpeed;
		public float PctHealthBarierOnPickUp;
		public float BasePctHealthMaxBarrier;
		public float ExtraPctHealthMaxBarrier;
		public float PctHealthBombDamage;
		public float ExtraDamageTime;
		public float InvincibilityTime;
		public float InvisibilityCooldown;
		public float SedanTimeIncreaseSpeedOnStart;
		public float SedanChangeSpeedOnStartKoeff;
		public float ExtraDamageFactor;
		public float FocusDamageFactor;
		public float RadeDamageFactor;
	}
}
