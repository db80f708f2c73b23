using System;
using System.Collections.Generic;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// The crown chest: battles earn stars up to 25, which open it; then it cools down, and no stars are earned
	/// until the cooldown ends.
	/// </summary>
	public class KingChestModule : SharedLogicModule<KingChestState>
	{
		private const int MaxStars = 25;
		private const string ChestTag = "chest_crown";
		private static readonly TimeSpan Cooldown = TimeSpan.FromHours(24);

		/// <summary>The cooldown left as the last IsInCooldown found it.</summary>
		public TimeSpan cooldown;

		public KingChestModule()
		{
			RegisterCommand<S.KingChestModule_TryOpenChest, List<ChestsRewardDef>>(c => TryOpenChest());
		}

		public int Stars
		{
			get { return State.Stars; }
		}

		public bool CanOpen()
		{
			return State.Stars >= MaxStars;
		}

		public bool IsInCooldown(DateTime now)
		{
			cooldown = now < State.CooldownEnd ? State.CooldownEnd - now : TimeSpan.Zero;
			return cooldown.Ticks > 0;
		}

		/// <summary>Adds a battle's stars (BattleResultsModule), unless the chest cools down.</summary>
		public void AddStars(int stars)
		{
			if (CommandTime >= State.CooldownEnd)
				State.Stars = Math.Min(MaxStars, State.Stars + stars);
		}

		private List<ChestsRewardDef> TryOpenChest()
		{
			if (!CanOpen() || CommandTime < State.CooldownEnd)
				return null;

			State.Stars = 0;
			State.CooldownEnd = CommandTime + Cooldown;
			return GetModule<DesertWarsChestModule>().GiveChest(ChestTag);
		}
	}
}
