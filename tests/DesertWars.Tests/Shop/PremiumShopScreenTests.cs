/*
 * Checks how the premium shop screen builds its tabs from the definitions, which tab and marks it
 * shows first, the iOS subscription terms, and where a failed purchase leads. Hard builds a
 * crystal bank card that uses one id for its name and its icon. The tests add such cards or packs
 * to Defs before starting, so the screen builds its tabs from them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Shop
{
	public class PremiumShopScreenTests : ShopTest
	{
		static BankCardsDef Hard(string id, int amount)
		{
			return new BankCardsDef { Id = id, Name = id, Icon = id, Amount = amount, MoneyType = MoneyType.Hard };
		}

		[Fact]
		public void ShopBuildsItsCardsOnceTheStoreIsReady()
		{
			// Three crystal cards of rising amount sit between the kept cards, and the money tab
			// then shows five cards, so one of the six is not listed there.
			Defs.BankCardsDefs = new List<BankCardsDef> { Defs.BankCardsDefs[0], Defs.BankCardsDefs[1], Hard("bank_2", 300), Hard("bank_3", 700), Hard("bank_4", 1500), Defs.BankCardsDefs[2] };
			// The added one-day pack does not appear, because the premium tab lists only the 7 and
			// 30 day packs.
			Defs.PremiumPackDefs.Add(new PremiumPackDef { Id = "premium_test", Name = "premium_test", Icon = "premium_7", Duration = 1 });
			StartInMenu();

			var shop = OpenShop();

			Assert.Empty(Errors);
			Assert.Equal(3, Cards<TokenShopItem>(shop, 0).Length);
			var chests = Cards<LootboxShopItem>(shop, 1);
			Assert.Equal(new[] { true, false, false, false }, chests.Select(c => c.IsFree));
			var money = Cards<MoneyShopItem>(shop, 2);
			Assert.Equal(5, money.Length);
			Assert.Equal(new[] { false, false, false, false, true }, money.Select(c => Shown(c, "bestOffer")));
			Assert.Equal(new[] { false, false, true, false, false }, money.Select(c => Shown(c, "popular")));
			Assert.Equal("<color=#74E3E8FF>4.99</color> USD", Text(money[1], "Price"));
			var premium = Cards<PremiumShopItem>(shop, 3);
			Assert.Equal(new[] { "7", "30" }, premium.Select(c => Text(c, "Name").Split(' ')[0]));
			Assert.Equal(new[] { false, true }, premium.Select(c => Shown(c, "bestOffer")));
		}

		[Fact]
		public void FreeCrateOpensTheCratesTabMarkedAndDealsRefreshWhenDue()
		{
			StartInMenu();
			var tokenShop = Resolve<TokenShopModule>();
			var time = Resolve<LordaraLib.ServerClientUtils.SharedTime>();

			var shop = OpenShop();

			Assert.Empty(Errors);
			var freeCrate = Cards<LootboxShopItem>(shop, 1)[0];
			var freeMoney = Cards<MoneyShopItem>(shop, 2)[0];
			// The crates tab opens first while a free crate is available, so its page alpha is 1.
			Assert.Equal(1f, shop.tabs[1].transform.Find("Page").GetComponent<CanvasGroup>().alpha);
			Assert.True(Shown(shop, "freeCrate"));
			Assert.True(Shown(freeCrate, "Particles"));
			Assert.False(Shown(freeMoney, "Particles"));
			// The deals were drawn at start, so no refresh is due and the timer counts down from
			// just under 24 hours.
			Assert.False(tokenShop.CanRefresh(time.Now));
			Assert.StartsWith("Next deals in 23:59:", Text(shop, "tokenShopTimer"));

			shop.ShowCrystalsScreen();
			Assert.False(Shown(freeCrate, "Particles"));
			Assert.True(Shown(freeMoney, "Particles"));

			// One frame after the clock moves a day ahead the deals are drawn again, so no refresh
			// is due once more.
			time.SetServerTime(System.DateTime.UtcNow.AddDays(1));
			Frames(1);
			Assert.False(tokenShop.CanRefresh(time.Now));
		}

		[Fact]
		public void SubscriptionTermsShowOnlyOnTheIPhone()
		{
			StartInMenu();
			var terms = OpenShop().GetComponentInChildren<iOSSubscriptionInfo>(true);
			Assert.False(terms.gameObject.activeSelf);
			Assert.Equal(356f, ((RectTransform)terms.transform.parent.Find("List")).offsetMin.x);

			// The platform is reset in finally, so a failing restart still leaves later tests on
			// Android.
			Engine.Platform = RuntimePlatform.IPhonePlayer;
			try
			{
				Restart();
				terms = OpenShop().GetComponentInChildren<iOSSubscriptionInfo>(true);
			}
			finally { Engine.Platform = RuntimePlatform.Android; }
			Assert.True(terms.gameObject.activeSelf);
			// With the terms shown, the list starts further right, at 635 instead of 356.
			Assert.Equal(635f, ((RectTransform)terms.transform.parent.Find("List")).offsetMin.x);
			terms.ToUClick();
			terms.PPClick();
			// Each of the two clicks logs one OpenURL call.
			Assert.Equal(2, Log.Count(l => l.StartsWith("Application.OpenURL: http://publisher.example/")));
			Assert.Empty(Errors);
		}

		[Fact]
		public void FailedPurchaseOffersTheWayToTheCrystals()
		{
			StartInMenu();

			// No purchase of the game raises it (PropertyModule has no buying command): raised as the module would.
			typeof(LordaraLib.SharedLogicBase.ModuleEvent).GetMethod("Invoke", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Resolve<PropertyModule>().OnFailedToBuy, null);
			// Choosing B on the failure box opens the shop as the top overlay with tab 2, the
			// crystals tab, shown.
			Assert.Equal("Purchase failed|Not enough gems", Box);
			Press("B");

			Assert.IsType<PremiumShopScreen>(Gui.TopOverlay);
			Assert.True(Run(() => Cards<MoneyShopItem>((PremiumShopScreen)Gui.TopOverlay, 2).Length > 0));
			Assert.Equal(1f, ((PremiumShopScreen)Gui.TopOverlay).tabs[2].transform.Find("Page").GetComponent<CanvasGroup>().alpha);
			Assert.Empty(Errors);
		}
	}
}
