using DesertWars;
using LordaraLib.SharedLogic.Modules;
using Xunit;

namespace DesertWars.Tests.Shop
{
	public class LootboxShopItemTests : ShopTest
	{
		[Fact]
		public void CrateCardBuysTheCrateWithCrystalsAndTellsItsDropRates()
		{
			Defs.ChestDefs.Find(c => c.Tag == "chest_golden").ImmediatelyOpenCost = 250;
			Defs.StartState.Real = 300;
			StartInMenu();
			var golden = Cards<LootboxShopItem>(OpenShop(), 1)[1];
			Assert.Equal("<color=#74E3E8FF>250</color> <sprite name=\"money_hard\">", Text(golden, "Price"));

			golden.OnClickInfo();
			Assert.Matches(@"\|\d+ .+: \d+(\.\d)?%", Box);
			Press("A");

			golden.OnClickBuy();
			Assert.Contains("Buy for <color=#74E3E8FF>250</color>", Box);
			Press("A");

			Assert.Empty(Errors);
			Assert.Equal(50, Resolve<MoneyModule>().Real);
			Assert.Equal("RewardsPopupScreen", Gui.TopDialog.name);
		}

		[Fact]
		public void FreeCrateOnceADayThenOncePerAd()
		{
			StartInMenu();
			var free = Cards<LootboxShopItem>(OpenShop(), 1)[0];
			var freeStuff = Resolve<FreeStuffModule>();
			var now = Resolve<LordaraLib.ServerClientUtils.SharedTime>();
			Assert.Equal("<color=#74E3E8FF>Free</color>", Text(free, "Price"));

			free.OnClickFree();
			Assert.True(freeStuff.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, now.Now));
			Assert.Equal("RewardsPopupScreen", Gui.TopDialog.name);
			Assert.Contains("Watch ad", Text(free, "Price"));

			free.OnClickFree();
			Assert.True(freeStuff.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, now.Now));
			Assert.Contains("Advertisement.Show: rewardedVideo", Log);
			Assert.True(Shown(free, "blocker"));
			Assert.Empty(Errors);
		}
	}
}
