/*
 * These checks cover free rewards on timers: a daily chest, an ad chest with a four-hour cooldown,
 * and free hard money from daily and ad sources. While a cooldown runs, the matching command
 * returns null or gives nothing. Each CooldownTypes value is tracked separately, so one claim does
 * not block a different reward.
 */
using System;
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;
using static LordaraLib.SharedLogic.Modules.FreeStuffModule;

namespace DesertWars.Tests.SharedLogic
{
	public class FreeStuffModuleTests : SharedLogicTest
	{
		private FreeStuffModule FreeStuff
		{
			get { return Module<FreeStuffModule>(); }
		}

		[Fact]
		public void TheDailyChestComesOnceADay()
		{
			// The first daily chest is given and starts the Crate daily cooldown, and a second
			// claim on the same day returns null.
			Assert.True(FreeStuff.HasFreeCrate(Time.Now));
			Assert.NotEmpty(SharedLogicCommand.FreeStuffModule.GiveDailyChestToPlayer("chest_free"));
			Assert.True(FreeStuff.IsOnDailyCooldown(CooldownTypes.Crate, Time.Now));
			Assert.Null(SharedLogicCommand.FreeStuffModule.GiveDailyChestToPlayer("chest_free"));

			// A day later the daily chest can be claimed again.
			Advance(TimeSpan.FromDays(1));
			Assert.NotEmpty(SharedLogicCommand.FreeStuffModule.GiveDailyChestToPlayer("chest_free"));
		}

		[Fact]
		public void AnAdChestStartsTheAdCooldown()
		{
			var claimed = new List<CooldownTypes>();
			FreeStuff.OnAdsStuffClaimed.Subscribe(claimed.Add);

			// Only the first ad chest is given. OnAdsStuffClaimed fires once with Chest, and the
			// refused second claim fires nothing.
			Assert.NotEmpty(SharedLogicCommand.FreeStuffModule.GiveAdsChestToPlayer("chest_free"));
			Assert.Null(SharedLogicCommand.FreeStuffModule.GiveAdsChestToPlayer("chest_free"));

			Assert.Equal(new[] { CooldownTypes.Chest }, claimed);
			Assert.True(FreeStuff.IsOnAdsCooldown(CooldownTypes.Chest, Time.Now));
			Assert.InRange(FreeStuff.RemainingToOpenTime(CooldownTypes.Chest, Time.Now).TotalHours, 3.9, 4);
			// The Chest ad cooldown does not put the HardCurrency ad reward on cooldown.
			Assert.False(FreeStuff.IsOnAdsCooldown(CooldownTypes.HardCurrency, Time.Now));
		}

		[Fact]
		public void FreeHardMoneyGivesTheBankItemsAmount()
		{
			var money = Module<MoneyModule>();
			var real = money.Real;

			// The three claims add only 10 hard money in all. Afterwards no free money is left,
			// although other free stuff still is, and the Gift daily cooldown is running.
			SharedLogicCommand.FreeStuffModule.GiveDailyHardToPlayer("bank_0_free");
			SharedLogicCommand.FreeStuffModule.GiveDailyHardToPlayer("bank_0_free");
			SharedLogicCommand.FreeStuffModule.GiveAdsHardToPlayer("bank_0_free");

			Assert.Equal(real + 10, money.Real);
			Assert.False(FreeStuff.HasFreeMoney(Time.Now));
			Assert.True(FreeStuff.HasAnyFreeStuff(Time.Now));
			Assert.True(FreeStuff.IsOnDailyCooldown(CooldownTypes.Gift, Time.Now));
		}
	}
}
