/*
 * Checks the shop's crate cards: buying a crate with crystals, the free crate's daily and ad
 * cooldowns, and that a closed shop stops updating its card. The cards come from tab 1 of the
 * opened shop, and Text, Shown, Press and Box read or drive the cards and the message box. At pins
 * the shared server time to a number of hours after a fixed midnight, so the tests can cross
 * cooldowns exactly.
 */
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
			// The golden crate costs 250 and the player holds 300 crystals, so buying it leaves
			// 50.
			Defs.ChestDefs.Find(c => c.Tag == "chest_golden").ImmediatelyOpenCost = 250;
			Defs.StartState.Real = 300;
			StartInMenu();
			var golden = Cards<LootboxShopItem>(OpenShop(), 1)[1];
			Assert.Equal("<color=#74E3E8FF>250</color> <sprite name=\"money_hard\">", Text(golden, "Price"));

			golden.OnClickInfo();
			// The info box must list at least one drop as a count, a name and a percentage with at
			// most one decimal.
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
			var time = Resolve<LordaraLib.ServerClientUtils.SharedTime>();
			Assert.Equal("<color=#74E3E8FF>Free</color>", Text(free, "Price"));

			// The first free click uses the daily free crate. The card then offers an ad, and the
			// second click plays that ad and starts the ad cooldown.
			free.OnClickFree();
			Assert.True(freeStuff.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, time.Now));
			Assert.Equal("RewardsPopupScreen", Gui.TopDialog.name);
			Assert.Contains("Watch ad", Text(free, "Price"));

			free.OnClickFree();
			Assert.True(freeStuff.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, time.Now));
			Assert.Contains("Advertisement.Show: rewardedVideo", Log);
			Assert.True(Shown(free, "blocker"));
			Assert.Empty(Errors);
		}

		static readonly System.DateTime Day = new System.DateTime(2030, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		static void At(double hours) { Resolve<LordaraLib.ServerClientUtils.SharedTime>().SetServerTime(Day.AddHours(hours)); }

		[Fact]
		public void FreeCrateIsOfferedAgainWhenTheAdCooldownEndsOrTheDayResets()
		{
			StartInMenu();
			var free = Cards<LootboxShopItem>(OpenShop(), 1)[0];
			At(10);
			free.OnClickFree();
			free.OnClickFree();
			Assert.True(Shown(free, "blocker"));

			// The ad cooldown ends within the day: the ad is offered again.
			At(14.01);
			// The card gets frames to redraw after the clock jump before its text is read.
			Frames(61);
			Assert.Contains("Watch ad", Text(free, "Price"));
			Assert.False(Shown(free, "blocker"));

			// The day ends while the next ad cooldown runs: the free crate is offered.
			At(22);
			free.OnClickFree();
			Assert.True(Shown(free, "blocker"));
			At(24.01);
			// The step of one day runs with timeScale at zero, and timeScale goes back to one
			// before the next frames run.
			UnityEngine.Time.timeScale = 0f;
			UnityEngine.Engine.Step(86400f);
			UnityEngine.Time.timeScale = 1f;
			Frames(31);
			Assert.Equal("<color=#74E3E8FF>Free</color>", Text(free, "Price"));
			Assert.False(Shown(free, "blocker"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void ClosedShopsFreeCrateCountsDownNoMore()
		{
			StartInMenu();
			var shop = OpenShop();
			var free = Cards<LootboxShopItem>(shop, 1)[0];
			free.OnClickFree();
			free.OnClickFree();
			Frames(2);
			var price = free.transform.Find("Price").GetComponent<TMPro.TMP_Text>();
			// Two frames after the ad click, the countdown shows 3 hours left.
			Assert.StartsWith("<color=#009EC8FF>3</color><size=90%>h", price.text);

			// After the shop closes the price text is blanked, and it must stay blank through
			// later frames, which shows the card no longer rewrites it.
			Gui.Close(shop.gameObject);
			Frames(1);
			price.text = "";
			Frames(31);
			Assert.Equal("", price.text);
			Assert.Empty(Errors);
		}
	}
}
