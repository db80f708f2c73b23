using System;
using System.Collections.Generic;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Free chests and free hard money: of each kind one a day (the day ends at UTC midnight), and one per ad
	/// watched, with a cooldown between ads.
	/// </summary>
	public class FreeStuffModule : SharedLogicModule<FreeStuffModuleState>
	{
		public enum CooldownTypes
		{
			Chest,
			HardCurrency,
			Crate = Chest,
			Gift = HardCurrency
		}

		private static readonly TimeSpan AdsCooldown = TimeSpan.FromHours(4);

		public readonly ModuleEvent<CooldownTypes> OnAdsStuffClaimed = new ModuleEvent<CooldownTypes>();

		public FreeStuffModule()
		{
			RegisterCommand<S.FreeStuffModule_GiveDailyChestToPlayer, List<ChestsRewardDef>>(c => GiveDailyChest(c.chestTag));
			RegisterCommand<S.FreeStuffModule_GiveAdsChestToPlayer, List<ChestsRewardDef>>(c => GiveAdsChest(c.chestTag));
			RegisterCommand<S.FreeStuffModule_GiveDailyHardToPlayer>(c => GiveDailyHard(c.id));
			RegisterCommand<S.FreeStuffModule_GiveAdsHardToPlayer>(c => GiveAdsHard(c.id));
		}

		/// <summary>Whether today's free one of this kind has been taken.</summary>
		public bool IsOnDailyCooldown(CooldownTypes type, DateTime now)
		{
			return State.DailyClaims[(int)type].Date == now.Date;
		}

		public bool IsOnAdsCooldown(CooldownTypes type, DateTime now)
		{
			return RemainingToOpenTime(type, now).Ticks > 0;
		}

		/// <summary>The ad cooldown left of this kind; zero or less when an ad can be watched.</summary>
		public TimeSpan RemainingToOpenTime(CooldownTypes type, DateTime now)
		{
			return State.AdsClaims[(int)type] + AdsCooldown - now;
		}

		public bool HasFreeCrate(DateTime now)
		{
			return HasFree(CooldownTypes.Chest, now);
		}

		public bool HasFreeMoney(DateTime now)
		{
			return HasFree(CooldownTypes.HardCurrency, now);
		}

		public bool HasAnyFreeStuff(DateTime now)
		{
			return HasFreeCrate(now) || HasFreeMoney(now);
		}

		private bool HasFree(CooldownTypes type, DateTime now)
		{
			return !IsOnDailyCooldown(type, now) || !IsOnAdsCooldown(type, now);
		}

		private List<ChestsRewardDef> GiveDailyChest(string chestTag)
		{
			if (IsOnDailyCooldown(CooldownTypes.Chest, CommandTime))
				return null;
			State.DailyClaims[(int)CooldownTypes.Chest] = CommandTime;
			return GetModule<DesertWarsChestModule>().GiveChest(chestTag);
		}

		private List<ChestsRewardDef> GiveAdsChest(string chestTag)
		{
			if (IsOnAdsCooldown(CooldownTypes.Chest, CommandTime))
				return null;
			State.AdsClaims[(int)CooldownTypes.Chest] = CommandTime;
			var rewards = GetModule<DesertWarsChestModule>().GiveChest(chestTag);
			OnAdsStuffClaimed.Invoke(CooldownTypes.Chest);
			return rewards;
		}

		private void GiveDailyHard(string bankCardsDefId)
		{
			var def = Defs.BankCardsDefs.Find(d => d.Id == bankCardsDefId);
			if (def == null || IsOnDailyCooldown(CooldownTypes.HardCurrency, CommandTime))
				return;
			State.DailyClaims[(int)CooldownTypes.HardCurrency] = CommandTime;
			GiveMoney(def);
		}

		private void GiveAdsHard(string bankCardsDefId)
		{
			var def = Defs.BankCardsDefs.Find(d => d.Id == bankCardsDefId);
			if (def == null || IsOnAdsCooldown(CooldownTypes.HardCurrency, CommandTime))
				return;
			State.AdsClaims[(int)CooldownTypes.HardCurrency] = CommandTime;
			GiveMoney(def);
			OnAdsStuffClaimed.Invoke(CooldownTypes.HardCurrency);
		}

		/// <summary>Gives the money of a bank item: its Amount plus its FreeAmount bonus.</summary>
		private void GiveMoney(BankCardsDef def)
		{
			var money = GetModule<MoneyModule>();
			if (def.MoneyType == MoneyType.Hard)
				money.AddReal(def.Amount + def.FreeAmount);
			else
				money.AddIngame(def.Amount + def.FreeAmount);
		}
	}
}
