/*
 * These checks cover the four chest slots: filling them, opening one chest at a time on a timer,
 * shortening the wait with hard money or an ad, and the roll for a battle crate whose price rises
 * during the day. Time moves only through Advance, and every remaining-time query receives
 * Time.Now explicitly. Open times and costs are read from Defs, except that the ad check assumes a
 * fixed half-hour reduction on a 3600-second golden chest.
 */
using System;
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class ChestSlotsModuleTests : SharedLogicTest
	{
		private ChestSlotsModule Slots
		{
			get { return Module<ChestSlotsModule>(); }
		}

		private MoneyModule Money
		{
			get { return Module<MoneyModule>(); }
		}

		/// <summary>
		/// Reads a chest's full opening time in seconds from its definition, looked up by tag.
		/// </summary>
		private int OpenSeconds(string tag)
		{
			return Defs.ChestDefs.Find(c => c.Tag == tag).OpenTimeSeconds;
		}

		[Fact]
		public void ChestsFillFourSlots()
		{
			// Four adds succeed, the fifth is refused because no slot is empty, and the slot list
			// stays at four entries.
			for (var i = 0; i < 4; i++)
				Assert.True(Slots.AddChest("chest_golden"));

			Assert.False(Slots.HasAnyEmptySlots());
			Assert.False(Slots.AddChest("chest_golden"));
			Assert.Equal(4, Slots.GetChestSlotsInfo().Count);
		}

		[Fact]
		public void OneChestOpensAtATimeAndSubscribersWaitLess()
		{
			Slots.AddChest("chest_golden");
			Slots.AddChest("chest_mega");
			var full = OpenSeconds("chest_golden");
			// A chest that has not been started reports its full definition time as remaining.
			Assert.Equal(full, Slots.RemainingToOpenTime(0, Time.Now, false).TotalSeconds);

			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(0);
			// Slot 0 is already opening, so starting slot 1 is expected to have no effect.
			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(1);
			Advance(TimeSpan.FromSeconds(100));

			Assert.True(Slots.IsOpeningChest(0, Time.Now));
			Assert.False(Slots.GetSlotInfo(1).IsOpening);
			// After 100 seconds the remaining time is the full time minus 100, with 5 seconds of
			// slack for elapsed time.
			Assert.InRange(Slots.RemainingToOpenTime(0, Time.Now, false).TotalSeconds, full - 105, full - 100);
			// The true flag scales the full time by 0.8; for example, a 3600-second chest leaves
			// 2880 - 100 = 2780 seconds.
			Assert.InRange(Slots.RemainingToOpenTime(0, Time.Now, true).TotalSeconds, full * 0.8 - 105, full * 0.8 - 100);
			// Opening before the timer ends returns null.
			Assert.Null(SharedLogicCommand.ChestSlotsModule.TryOpenChest(0, false));

			// Waiting another 0.8 of the full time passes the shortened deadline, so opening with
			// the flag set succeeds, empties the slot and leaves nothing opening.
			Advance(TimeSpan.FromSeconds(full * 0.8));
			var rewards = SharedLogicCommand.ChestSlotsModule.TryOpenChest(0, true);
			Assert.NotEmpty(rewards);
			Assert.False(Slots.GetSlotInfo(0).HasChest);
			Assert.False(Slots.IsAnyOpeningChests(Time.Now));
		}

		[Fact]
		public void OpeningNowCostsHardMoneyForTheTimeLeft()
		{
			var failed = 0;
			Slots.OnFailedToReduceTimeByMoney.Subscribe(() => failed++);
			Slots.AddChest("chest_mega");
			var cost = Defs.ChestDefs.Find(c => c.Tag == "chest_mega").ImmediatelyOpenCost;
			// Before opening starts, the price is the whole ImmediatelyOpenCost.
			Assert.Equal(cost, Slots.GetPriceForReducingByMoney(0, Time.Now, false));

			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(0);
			Advance(TimeSpan.FromSeconds(OpenSeconds("chest_mega") / 2));
			var price = Slots.GetPriceForReducingByMoney(0, Time.Now, false);
			// Halfway through, the price is half the cost rounded up by integer division; for
			// example, a cost of 25 gives (25 + 1) / 2 = 13.
			Assert.Equal((cost + 1) / 2, price);

			// Hard money is set to one below the price, so the instant open returns null and
			// raises OnFailedToReduceTimeByMoney once. Adding 1 then lets it succeed.
			Money.AddReal(-Money.Real + price - 1);
			Assert.Null(SharedLogicCommand.ChestSlotsModule.TryInstantOpenAndGiveRewardsFromChest(0, false));
			Assert.Equal(1, failed);

			Money.AddReal(1);
			Assert.NotEmpty(SharedLogicCommand.ChestSlotsModule.TryInstantOpenAndGiveRewardsFromChest(0, false));
			Assert.False(Slots.GetSlotInfo(0).HasChest);
		}

		[Fact]
		public void AnAdTakesHalfAnHourOffThenCoolsDown()
		{
			Slots.AddChest("chest_golden");
			// An ad used before opening starts is expected to change nothing, and ads stay
			// available.
			SharedLogicCommand.ChestSlotsModule.ReduceTimeByAd(0);
			Assert.True(Slots.AdReduceAvailable(Time.Now));

			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(0);
			// Two ads in a row take off only one 30-minute chunk. Ads then cool down for more than
			// 14 minutes.
			SharedLogicCommand.ChestSlotsModule.ReduceTimeByAd(0);
			SharedLogicCommand.ChestSlotsModule.ReduceTimeByAd(0);

			Assert.InRange(Slots.RemainingToOpenTime(0, Time.Now, false).TotalSeconds, 3600 - 1805, 3600 - 1800);
			Assert.False(Slots.AdReduceAvailable(Time.Now));
			Assert.True(Slots.GetAdsChestCooldown(Time.Now).TotalMinutes > 14);
		}

		[Fact]
		public void TheBattleCrateRollRisesInPriceUntilTheDayEnds()
		{
			// With no chest coins the roll is unavailable and returns null.
			Assert.False(Slots.CanRollForChest());
			Assert.Null(SharedLogicCommand.ChestSlotsModule.RollForChest());

			Money.AddChestCoins(30);
			Assert.Equal("battle_crate", Slots.GetCurrentChestTag());
			var rewards = SharedLogicCommand.ChestSlotsModule.RollForChest();

			// The 30 coins are expected to leave 20 plus any chest coins among the rewards, so the
			// first roll costs 10 coins.
			Assert.Equal(20 + rewards.Where(r => r.ItemType == "chestMoney").Sum(r => r.Amount), Money.ChestCoins);
			// After a roll the price moves to chestPrices[1] and the offered tag becomes
			// chest_golden. ResetPrice before the day ends keeps that price.
			Assert.Equal(Slots.chestPrices[1], Slots.GetCurrentChestPrice());
			Assert.Equal("chest_golden", Slots.GetCurrentChestTag());
			SharedLogicCommand.ChestSlotsModule.ResetPrice();
			Assert.Equal(Slots.chestPrices[1], Slots.GetCurrentChestPrice());

			// Advancing by RemainTime reaches the end of the day, after which ResetPrice brings
			// the price back to chestPrices[0].
			Advance(Slots.RemainTime(Time.Now));
			Assert.True(Slots.CanResetPrice(Time.Now));
			SharedLogicCommand.ChestSlotsModule.ResetPrice();
			Assert.Equal(Slots.chestPrices[0], Slots.GetCurrentChestPrice());
		}
	}
}
