using UnityEngine;

namespace DesertWars
{
	/// <summary>A car that recently damaged the player, for the damage direction indicator.</summary>
	public struct DamagerInfo
	{
		public int damagerViewId;
		/// <summary>0 to 1; fades once timer has run out.</summary>
		public float recentDamage;
		/// <summary>Direction to the damager in the player's local XZ plane, normalized.</summary>
		public Vector2 dir;
		/// <summary>Seconds before recentDamage starts to fade.</summary>
		public float timer;
	}
}
