/*
 * Checks the upgrade module's buying rules, its single running upgrade and its timer, using Sedan
 * and Vulcan levels from the definitions. Each test first funds tokens and money through
 * MoneyModule, then issues commands through SharedLogicCommand, and finally reads CurrentUpgrade,
 * the module events and the balances. SedanNext is the Sedan_1 level, the one a fresh Sedan buys
 * next here, and Advance moves the shared clock forward so that timers can run out.
 */
using System;
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class UpgradesModuleTests : SharedLogicTest
	{
		private UpgradesModule Upgrades
		{
			get { return Module<UpgradesModule>(); }
		}

		private MoneyModule Money
		{
			get { return Module<MoneyModule>(); }
		}

		private CarUpgradeDef SedanNext
		{
			get { return Defs.CarUpgradeDefDict["Sedan_1"]; }
		}

		[Fact]
		public void BuyingTheNextLevelSpendsCardsAndMoneyAndStartsItsTimer()
		{
			var started = new List<UpgradeInfo>();
			Upgrades.OnUpgradeStarted.Subscribe(started.Add);
			// Exactly TokenPrice is added, so a token balance of zero afterwards proves the whole
			// price was spent.
			Money.AddTokens("Sedan", SedanNext.TokenPrice);
			var ingame = Money.Ingame;

			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");

			Assert.Equal("Sedan_1", Upgrades.CurrentUpgrade.Value.Def.Id);
			Assert.Equal("Sedan_1", Assert.Single(started).Def.Id);
			Assert.Equal(0, Money.Tokens("Sedan"));
			Assert.Equal(ingame - SedanNext.IngamePrice, Money.Ingame);
			var left = Upgrades.RemainUpgradeTime(Time.Now);
			// The lower bound allows up to five seconds to pass between the purchase and this
			// read.
			Assert.InRange(left.TotalSeconds, SedanNext.Duration - 5, SedanNext.Duration);
			Assert.False(Upgrades.IsUpgradeCompleted(Time.Now));
		}

		[Fact]
		public void OnlyTheNextLevelWithItsCardsAndMoneyIsBought()
		{
			var shortages = new List<(string, MoneyType, int)>();
			Money.OnOutOfMoney.Subscribe((item, type, shortage) => shortages.Add((item, type, shortage)));
			Money.AddTokens("Sedan", 1000);

			// None of these three ids is the level these tests buy next, so even with 1000 tokens
			// each purchase is refused and nothing starts.
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_0");
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_2");
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Police_1");
			Assert.False(Upgrades.CurrentUpgrade.HasValue);

			// Soft money is set to exactly 100 by adding minus the balance plus 100, so the
			// shortage reported equals the price minus 100.
			Money.AddIngame(-Money.Ingame + 100);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			Assert.False(Upgrades.CurrentUpgrade.HasValue);
			// The shortage names the car, Sedan, and not the level id.
			Assert.Equal(new[] { ("Sedan", MoneyType.Soft, SedanNext.IngamePrice - 100) }, shortages);
		}

		[Fact]
		public void ASecondUpgradeConflicts()
		{
			var conflicts = new List<UpgradeInfo>();
			Upgrades.OnUpgradeConflict.Subscribe(conflicts.Add);
			Money.AddTokens("Sedan", 100);
			Money.AddTokens("Vulcan", 100);

			// The first purchase takes the only upgrade slot, so the Vulcan purchase raises
			// OnUpgradeConflict and Sedan_1 keeps running.
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Vulcan_1");

			Assert.Equal("Vulcan_1", Assert.Single(conflicts).Def.Id);
			Assert.Equal("Sedan_1", Upgrades.CurrentUpgrade.Value.Def.Id);
		}

		[Fact]
		public void AFinishedUpgradeIsInstalledWithItsExperience()
		{
			var finished = new List<UpgradeInfo>();
			Upgrades.OnUpgradeFinished.Subscribe(finished.Add);
			Money.AddTokens("Vulcan", 100);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Vulcan_1");
			var exp = Module<ExperienceModule>().Exp;

			// Using the upgrade before its duration has passed does nothing, so no finished event
			// is raised.
			SharedLogicCommand.UpgradesModule.UseReadyUpgrade();
			Assert.Empty(finished);

			// Advancing by the full Duration is enough for the upgrade to count as completed.
			Advance(TimeSpan.FromSeconds(Defs.WeaponUpgradeDefDict["Vulcan_1"].Duration));
			Assert.True(Upgrades.IsUpgradeCompleted(Time.Now));
			SharedLogicCommand.UpgradesModule.UseReadyUpgrade();

			Assert.Single(finished);
			Assert.False(Upgrades.CurrentUpgrade.HasValue);
			Assert.Equal("Vulcan_1", Module<CarsModule>().ActiveCarClone.MainWeaponUpgradeId);
			Assert.Equal(exp + Defs.WeaponUpgradeDefDict["Vulcan_1"].ExpGain, Module<ExperienceModule>().Exp);
		}

		[Fact]
		public void SpeedingUpPaysHardMoneyPerMinuteLeft()
		{
			var defs = Defs.CarUpgradeDefDict;
			// Installing Sedan_1 directly makes Sedan_2 the next level without running a first
			// upgrade.
			Module<CarsModule>().InstallUpgrade(defs["Sedan_1"]);
			Money.AddTokens("Sedan", 100);
			Money.AddIngame(10000);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_2");
			// This leaves 150 seconds, or 2.5 minutes, and the price of 3 matches one hard unit
			// per started minute, with 2.5 rounded up.
			Advance(TimeSpan.FromSeconds(defs["Sedan_2"].Duration - 150));
			var price = Upgrades.GetPriceForReducingByMoney(Time.Now);
			Assert.Equal(3, price);

			// Two crystals, one short of the price, make the speed-up fail, so the upgrade keeps
			// running.
			Money.AddReal(-Money.Real + 2);
			SharedLogicCommand.UpgradesModule.SpeedUpUpgrade();
			Assert.True(Upgrades.CurrentUpgrade.HasValue);

			// One more crystal makes exactly 3. The speed-up spends them all and installs the
			// level at once.
			Money.AddReal(1);
			SharedLogicCommand.UpgradesModule.SpeedUpUpgrade();
			Assert.False(Upgrades.CurrentUpgrade.HasValue);
			Assert.Equal(0, Money.Real);
			Assert.True(Module<CarsModule>().IsLastUpgradeInstalled("Sedan"));
		}
	}
}
