/*
 * Checks the crystal cards on the shop's tab 2: a paid pack bought through the purchasing store,
 * and the free crystals' daily, ad and countdown stages. Tap calls the card's button listeners as
 * a tap would. Declined counts the purchaser's decline lines in the log for one product, so the
 * tests can check that each tap makes exactly one purchase attempt.
 */
using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Shop
{
	public class MoneyShopItemTests : ShopTest
	{
		static void Tap(MoneyShopItem card) { card.GetComponent<Button>().onClick.Invoke(); }

		int Declined(string productId) { return Log.Count(l => l == "DesertWarsPurchaser: " + productId + " not bought: PaymentDeclined"); }

		[Fact]
		public void CrystalPackIsBoughtFromTheStoreOncePerTap()
		{
			StartInMenu();
			var pack = Cards<MoneyShopItem>(OpenShop(), 2)[1];
			Assert.Equal("<sprite name=money_hard>100\n<indent=50%><voffset=-0.5mem><size=40><color=#FCCA4AFF><b>+20", Text(pack, "Name"));
			Assert.Equal("<color=#74E3E8FF>4.99</color> USD", Text(pack, "Price"));

			Tap(pack);
			Assert.Equal(1, Declined("bank_1"));
			Assert.Equal("Purchase failed|", Box);
			Press("A");

			// The store loads its products again: still one purchase per tap.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct("bank_1", ProductType.Consumable);
			UnityPurchasing.Initialize(Resolve<DesertWarsPurchaser>(), builder);
			Tap(pack);
			Assert.Equal(2, Declined("bank_1"));
			// Declined purchases leave crystals at 20, and the paid tap adds 120, which is the
			// pack's 100 plus the +20 bonus shown in its name.
			Assert.Equal(20, Resolve<MoneyModule>().Real);

			UnityPurchasing.PayNextPurchase();
			Tap(pack);
			Assert.Equal(140, Resolve<MoneyModule>().Real);
			Assert.Empty(Errors);
		}

		[Fact]
		public void FreeCrystalsOnceADayThenOncePerAdThenACountdown()
		{
			StartInMenu();
			var free = Cards<MoneyShopItem>(OpenShop(), 2)[0];
			Assert.Equal("<color=#74E3E8FF>Free</color>", Text(free, "Price"));

			Tap(free);
			Assert.Equal(25, Resolve<MoneyModule>().Real);
			Assert.Equal("QuestRewardPopupScreen", Gui.TopDialog.name);
			Assert.Contains("Watch ad", Text(free, "Price"));

			Tap(free);
			Assert.Equal(30, Resolve<MoneyModule>().Real);
			Assert.Contains("Advertisement.Show: rewardedVideo", Log);
			Frames(2);
			// After the ad, the price shows a countdown starting at 3 hours 59.
			Assert.StartsWith("<color=#009EC8FF>3</color><size=90%>h <color=#009EC8FF>59</color>", Text(free, "Price"));

			// During the countdown a tap grants nothing and the card shows its blocker.
			Tap(free);
			Assert.Equal(30, Resolve<MoneyModule>().Real);
			Assert.True(Shown(free, "blocker"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PriceWithNoSpaceIsShownAndThePackStillBuys()
		{
			// The price has no space before its amount ends, and the finally block restores the
			// usual price so later tests see it.
			UnityPurchasing.DefaultPrice = "$4.99";
			try
			{
				StartInMenu();
				var pack = Cards<MoneyShopItem>(OpenShop(), 2)[1];
				Assert.Equal("<color=#74E3E8FF>$4.99</color> ", Text(pack, "Price"));
				Tap(pack);
				Assert.Equal(1, Declined("bank_1"));
				Assert.Empty(Errors);
			}
			finally { UnityPurchasing.DefaultPrice = "4.99 USD"; }
		}
	}
}
