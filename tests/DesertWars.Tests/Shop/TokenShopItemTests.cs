/*
 * Checks a token deal card from its confirm box through to its bought state, and the two shortage
 * paths. OnlyGolfDeals replaces every deal definition with one Golf deal, so slot 0 holds that
 * deal whatever the draw picks.
 */
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using Xunit;

namespace DesertWars.Tests.Shop
{
	public class TokenShopItemTests : ShopTest
	{
		/// <summary>Every deal of the shop: count Golf cards for price.</summary>
		void OnlyGolfDeals(int count, int price, MoneyType currency)
		{
			Defs.TokenShopItemDefs = new List<TokenShopItemDef> { new TokenShopItemDef { Id = "ts_Golf", ItemId = "Golf", Amount = count, Price = price, Currency = currency } };
		}

		[Fact]
		public void ConfirmedDealBuysTheCardsOfItsSlot()
		{
			// After the purchase soft money is zero, so the player starts with exactly 500, the
			// deal's price.
			OnlyGolfDeals(10, 500, MoneyType.Soft);
			StartInMenu();
			var deal = Cards<TokenShopItem>(OpenShop(), 0)[0];
			Assert.Equal("x10", Text(deal, "amount"));
			Assert.Equal("500 <sprite name=money_soft>", Text(deal, "price"));
			Assert.Equal("0/10", Text(deal, "tokenCount"));
			Assert.Equal(0f, deal.transform.Find("slider").GetComponent<UnityEngine.UI.Slider>().value);

			deal.Buy();
			Assert.Contains("Buy for 500", Box);
			Press("A");

			Assert.Empty(Errors);
			Assert.Equal(10, Resolve<MoneyModule>().Tokens("Golf"));
			Assert.Equal(0, Resolve<MoneyModule>().Ingame);
			Assert.True(Resolve<TokenShopModule>().GetItemInSlot(0).IsBought);
			Assert.Equal("10/10", Text(deal, "tokenCount"));
			Assert.True(Shown(deal, "upgradable"));
			Assert.True(Shown(deal, "bought"));
			Assert.False(Shown(deal, "price"));
		}

		[Fact]
		public void SoftShortageIsPaidWithCrystalsThenTheDealIsBought()
		{
			OnlyGolfDeals(10, 600, MoneyType.Soft);
			StartInMenu();
			var deal = Cards<TokenShopItem>(OpenShop(), 0)[0];

			deal.Buy();
			Press("A");
			// At 600, the player's 500 falls 100 short, and the box offers to cover that with
			// crystals before the deal is confirmed.
			Assert.Contains("Buy 100 with crystals?", Box);
			Press("A");
			Assert.Contains("Buy for 600", Box);
			Press("A");

			Assert.Empty(Errors);
			Assert.Equal(10, Resolve<MoneyModule>().Tokens("Golf"));
			// Crystals drop from the starting 20 to 10, so covering 100 soft money costs 10
			// crystals.
			Assert.Equal(new[] { 0, 10 }, new[] { Resolve<MoneyModule>().Ingame, Resolve<MoneyModule>().Real });
		}

		[Fact]
		public void CrystalShortageSendsThePlayerToTheCrystalsTab()
		{
			// The 30 crystals asked exceed the player's 20, so the box offers the way to the
			// crystals tab instead of a purchase.
			OnlyGolfDeals(5, 30, MoneyType.Hard);
			StartInMenu();
			var shop = OpenShop();

			Cards<TokenShopItem>(shop, 0)[0].Buy();
			Press("A");
			Assert.Contains("Not enough", Box);
			Press("B");

			Assert.Empty(Errors);
			Assert.Equal(0, Resolve<MoneyModule>().Tokens("Golf"));
			Assert.Equal(20, Resolve<MoneyModule>().Real);
			Assert.Equal(1f, shop.tabs[2].transform.Find("Page").GetComponent<UnityEngine.CanvasGroup>().alpha);
		}
	}
}
