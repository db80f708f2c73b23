namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>The kinds of pickup the match server spawns.</summary>
	public enum PickableType
	{
		Barrel,
		/// <summary>Repairs the car.</summary>
		Health,
		/// <summary>Extra damage for a while.</summary>
		Damage,
		GodMode,
		/// <summary>Adds a barrier.</summary>
		Barrier,
		/// <summary>Spawned as Damage or GodMode at random.</summary>
		RemainingHealth,
		MULTIKILL,
		Repair = Health,
		ExtraDamage = Damage,
		Forcefield = Barrier,
		Heal = Barrier
	}
}
