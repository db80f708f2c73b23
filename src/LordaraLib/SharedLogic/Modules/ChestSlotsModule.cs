using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Four chest slots. One chest opens at a time, over its OpenTimeSeconds (subscribers wait less); an ad
	/// takes time off, hard money opens it at once. Also the battle crate roll, paid in chest coins at a price
	/// (and chest) that rises with each roll until the day ends.
	/// </summary>
	public class ChestSlotsModule : SharedLogicModule<ChestsSlotsState>
	{
		private static readonly TimeSpan AdReduction = TimeSpan.FromMinutes(30);
		private static readonly TimeSpan AdCooldown = TimeSpan.FromMinutes(15);
		/// <summary>The chest each roll gives, in step with chestPrices.</summary>
		private static readonly string[] RollChestTags = { "battle_crate", "chest_golden", "chest_mega", "chest_supreme" };

		/// <summary>The battle crate roll's price in chest coins by rolls made since the reset, the last one repeating.</summary>
		public readonly int[] chestPrices = { 10, 20, 40, 80 };

		public readonly ModuleEvent OnSlotsChanged = new ModuleEvent();
		public readonly ModuleEvent OnFailedToReduceTimeByMoney = new ModuleEvent();

		public ChestSlotsModule()
		{
			RegisterCommand<S.ChestSlotsModule_TryOpenChest, List<ChestsRewardDef>>(c => TryOpenChest(c.slotId, c.subscribed));
			RegisterCommand<S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest, List<ChestsRewardDef>>(c => TryInstantOpen(c.slotId, c.subscribed));
			RegisterCommand<S.ChestSlotsModule_StartOpeningChest>(c => StartOpeningChest(c.slotId));
			RegisterCommand<S.ChestSlotsModule_ReduceTimeByAd>(c => ReduceTimeByAd(c.slotId));
			RegisterCommand<S.ChestSlotsModule_ResetPrice>(c => ResetPrice());
			RegisterCommand<S.ChestSlotsModule_RollForChest, List<ChestsRewardDef>>(c => RollForChest());
		}

		public int GetCurrentChestPrice()
		{
			return chestPrices[Math.Min(State.Rolls, chestPrices.Length - 1)];
		}

		/// <summary>The chest the next roll gives.</summary>
		public string GetCurrentChestTag()
		{
			return RollChestTags[Math.Min(State.Rolls, RollChestTags.Length - 1)];
		}

		public bool CanRollForChest()
		{
			return GetModule<MoneyModule>().ChestCoins >= GetCurrentChestPrice();
		}

		public bool CanResetPrice(DateTime now)
		{
			return State.Rolls > 0 && now >= State.PriceResetTime;
		}

		/// <summary>The time until the roll price resets, at the end of the day.</summary>
		public TimeSpan RemainTime(DateTime now)
		{
			return now.Date.AddDays(1) - now;
		}

		public ChestSlotInfo GetSlotInfo(int slotId)
		{
			return State.Slots[slotId];
		}

		public List<ChestSlotInfo> GetChestSlotsInfo()
		{
			return State.Slots.ToList();
		}

		public bool HasAnyEmptySlots()
		{
			return State.Slots.Any(s => !s.HasChest);
		}

		/// <summary>Whether the slot's chest is opening and not yet ready (by the full opening time).</summary>
		public bool IsOpeningChest(int slotId, DateTime now)
		{
			return State.Slots[slotId].IsOpening && RemainingToOpenTime(slotId, now, false).Ticks > 0;
		}

		public bool IsAnyOpeningChests(DateTime now)
		{
			return Enumerable.Range(0, State.Slots.Length).Any(i => IsOpeningChest(i, now));
		}

		/// <summary>The time until the slot's chest is ready (zero or less: ready); the whole opening time while it waits.</summary>
		public TimeSpan RemainingToOpenTime(int slotId, DateTime now, bool subscribed)
		{
			var slot = State.Slots[slotId];
			if (!slot.HasChest)
				return TimeSpan.Zero;
			var openTime = OpenTime(slot.ChestTag, subscribed);
			if (!slot.IsOpening)
				return openTime;
			return State.OpeningStartTime + openTime - TimeSpan.FromSeconds(State.OpeningReducedSeconds) - now;
		}

		/// <summary>The hard money that opens the chest now: its ImmediatelyOpenCost for the share of its OpenTimeSeconds left.</summary>
		public int GetPriceForReducingByMoney(int slotId, DateTime now, bool subscribed)
		{
			var left = RemainingToOpenTime(slotId, now, subscribed);
			if (left.Ticks <= 0)
				return 0;
			var chest = Chest(State.Slots[slotId].ChestTag);
			return (int)Math.Ceiling(chest.ImmediatelyOpenCost * left.TotalSeconds / Math.Max(1, chest.OpenTimeSeconds));
		}

		public bool AdReduceAvailable(DateTime now)
		{
			return now >= State.AdCooldownEnd;
		}

		/// <summary>The time until an ad can take time off again; negative when it can.</summary>
		public TimeSpan GetAdsChestCooldown(DateTime now)
		{
			return State.AdCooldownEnd - now;
		}

		/// <summary>Puts a chest into the first empty slot (BattleResultsModule); false when all are full.</summary>
		public bool AddChest(string chestTag)
		{
			for (var i = 0; i < State.Slots.Length; i++)
			{
				if (State.Slots[i].HasChest)
					continue;
				State.Slots[i] = new ChestSlotInfo { HasChest = true, ChestTag = chestTag };
				OnSlotsChanged.Invoke();
				return true;
			}
			return false;
		}

		private List<ChestsRewardDef> TryOpenChest(int slotId, bool subscribed)
		{
			if (!HasChest(slotId) || RemainingToOpenTime(slotId, CommandTime, subscribed).Ticks > 0)
				return null;
			return Open(slotId);
		}

		private List<ChestsRewardDef> TryInstantOpen(int slotId, bool subscribed)
		{
			if (!HasChest(slotId))
				return null;
			var price = GetPriceForReducingByMoney(slotId, CommandTime, subscribed);
			var money = GetModule<MoneyModule>();
			if (money.Real < price)
			{
				OnFailedToReduceTimeByMoney.Invoke();
				return null;
			}
			money.AddReal(-price);
			return Open(slotId);
		}

		private void StartOpeningChest(int slotId)
		{
			if (!HasChest(slotId) || State.Slots[slotId].IsOpening || IsAnyOpeningChests(CommandTime))
				return;
			State.Slots[slotId].IsOpening = true;
			State.OpeningStartTime = CommandTime;
			State.OpeningReducedSeconds = 0;
			OnSlotsChanged.Invoke();
		}

		private void ReduceTimeByAd(int slotId)
		{
			if (!IsOpeningChest(slotId, CommandTime) || !AdReduceAvailable(CommandTime))
				return;
			State.OpeningReducedSeconds += (int)AdReduction.TotalSeconds;
			State.AdCooldownEnd = CommandTime + AdCooldown;
			OnSlotsChanged.Invoke();
		}

		private void ResetPrice()
		{
			if (CanResetPrice(CommandTime))
				State.Rolls = 0;
		}

		private List<ChestsRewardDef> RollForChest()
		{
			if (!CanRollForChest())
				return null;
			var chestTag = GetCurrentChestTag();
			GetModule<MoneyModule>().AddChestCoins(-GetCurrentChestPrice());
			State.Rolls++;
			State.PriceResetTime = CommandTime.Date.AddDays(1);
			return GetModule<DesertWarsChestModule>().GiveChest(chestTag);
		}

		private List<ChestsRewardDef> Open(int slotId)
		{
			var chestTag = State.Slots[slotId].ChestTag;
			State.Slots[slotId] = new ChestSlotInfo();
			var rewards = GetModule<DesertWarsChestModule>().GiveChest(chestTag);
			OnSlotsChanged.Invoke();
			return rewards;
		}

		private bool HasChest(int slotId)
		{
			return slotId >= 0 && slotId < State.Slots.Length && State.Slots[slotId].HasChest;
		}

		private TimeSpan OpenTime(string chestTag, bool subscribed)
		{
			return TimeSpan.FromSeconds(Chest(chestTag).OpenTimeSeconds * (subscribed ? PremiumModule.ChestOpenTimeFactor : 1f));
		}

		private ChestDef Chest(string chestTag)
		{
			return GetModule<DesertWarsChestModule>().GetChestByTag(chestTag);
		}
	}
}
