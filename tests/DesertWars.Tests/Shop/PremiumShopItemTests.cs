/*
 * Checks the premium cards on tab 3 and the premium window: buying through the purchasing store,
 * refusing a second subscription, following changes of locale and store price, and the window's
 * countdown in days. PremiumModule.TimeToFinish measured against SharedTime.Now gives the premium
 * time that remains.
 */
using System;
using System.Linq;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using UnityEngine.Purchasing;
using Xunit;

namespace DesertWars.Tests.Shop
{
	public class PremiumShopItemTests : ShopTest
	{
		[Fact]
		public void SubscriptionCardBuysOnlyWhileNoOtherSubscriptionRuns()
		{
			StartInMenu();
			var cards = Cards<PremiumShopItem>(OpenShop(), 3);

			// An unpaid purchase fails and grants no premium time.
			cards[0].OnClickBuy();
			Assert.Equal("Purchase failed|", Box);
			Press("A");
			Assert.Equal(TimeSpan.Zero, Resolve<PremiumModule>().TimeToFinish(Resolve<SharedTime>().Now));

			UnityPurchasing.PayNextPurchase();
			cards[0].OnClickBuy();
			Assert.True(Resolve<PremiumModule>().TimeToFinish(Resolve<SharedTime>().Now).TotalDays > 6.9);
			Assert.True(Resolve<DesertWarsPurchaser>().IsAnySubscriptionActive());

			// While one subscription runs, buying another shows a refusal instead of making a
			// purchase.
			cards[1].OnClickBuy();
			Assert.Equal("|Could not change the subscription", Box);
			Assert.Empty(Errors);
		}

		[Fact]
		public void CardFollowsTheLocaleAndTheStorePrices()
		{
			StartInMenu();
			var cards = Cards<PremiumShopItem>(OpenShop(), 3);
			UnityPurchasing.PayNextPurchase();
			cards[0].OnClickBuy();

			Resolve<LocalizationData>().CurrentLocale = "ru_RU";
			// The store is initialized again with the rouble price and the default is restored
			// straight after, so the card must have taken the new price during that
			// initialization.
			UnityPurchasing.DefaultPrice = "399 RUB";
			UnityPurchasing.Initialize(Resolve<DesertWarsPurchaser>(), ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct("premium_7", ProductType.Subscription));
			UnityPurchasing.DefaultPrice = "4.99 USD";

			var rarity = Resolve<Rarity>();
			// Border colours follow each card's rarity, 3 for the first card and 0 for the second.
			Assert.Equal(new[] { rarity.GetRarity(3).Color, rarity.GetRarity(0).Color }, cards.Select(c => c.transform.Find("border").GetComponent<UnityEngine.UI.Image>().color));
			Assert.Equal("<color=#74E3E8FF>399</color> RUB", Text(cards[0], "Price"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PremiumWindowCountsDownDaysAndClosesOnPurchase()
		{
			StartShopping();
			var window = Gui.Show<PremiumScreen>(LordaraLib.UI.GuiScreenType.Hud);
			var packs = window.GetComponentsInChildren<PremiumShopItem>();
			Assert.Equal(2, packs.Length);

			UnityPurchasing.PayNextPurchase();
			packs[0].OnClickBuy();
			Frames(2);
			Assert.Equal("Congratulations!|Premium activated", Box);
			Assert.False(window.gameObject.activeSelf);

			var premium = Resolve<PremiumModule>();
			var time = Resolve<SharedTime>();
			// Moves the clock to 2 days, 3 hours and half a second before premium ends, so the
			// window shows 2 days 3:0:0 and the half second is dropped.
			time.SetServerTime(time.Now + premium.TimeToFinish(time.Now) - new TimeSpan(2, 3, 0, 0, 500));
			Gui.Show<PremiumScreen>(LordaraLib.UI.GuiScreenType.Hud);
			Frames(1);
			Assert.Equal("2 days 3:0:0", Text(window, "remainTime"));
			Assert.Empty(Errors);
		}
	}
}
