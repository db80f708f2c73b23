/*
 * Checks the package offer's banner in the main menu and the garage, and the popup that sells the
 * offer's pack. Banner finds the main menu's banner again on every read. OpenOffer clicks the
 * banner and returns the popup, and it fails unless that popup is the top dialog. Offer
 * definitions are edited before StartShopping so that the offer which starts uses them.
 */
using System.Linq;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Shop
{
	public class OfferTests : ShopTest
	{
		PackageOfferBanner Banner { get { return Object.FindObjectOfType<MainMenuScreen>().transform.Find("OfferBanner").GetComponent<PackageOfferBanner>(); } }

		PackageOfferPopup OpenOffer()
		{
			Banner.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("PackageOfferPopup", Gui.TopDialog.name);
			return (PackageOfferPopup)Gui.TopDialog;
		}

		[Fact]
		public void BannerShowsTheRunningOfferAndOpensIt()
		{
			// A duration of two hours makes the timer read 01:59 once the first seconds have
			// passed.
			Defs.OfferDefs[0].Duration = 7200;
			StartShopping();

			Assert.True(Banner.transform.Find("offer_starter").gameObject.activeSelf);
			Assert.Equal(Loc("offer_starter_banner"), Text(Banner, "Name"));
			Assert.StartsWith("Ends in 01:59:", Text(Banner, "Timer"));
			OpenOffer();

			// The garage's banner shows the offer as the main menu's does.
			Object.FindObjectOfType<MainMenuScreen>().OpenGarage();
			Frames(2);
			var garage = Part<PackageOfferBanner>(Gui.Get<SetupCarScreen>(), "_offerBanner");
			Assert.True(Shown(garage, "offer_starter"));
			Assert.Equal(Loc("offer_starter_banner"), Text(garage, "Name"));
			Assert.StartsWith("Ends in 01:59:", Text(garage, "Timer"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void OfferPopupSellsThePackAndClosesOncePaid()
		{
			// The 30 percent discount is what appears in the popup's discount label.
			Defs.OfferDefs[0].Discount = 30;
			StartShopping();
			var popup = OpenOffer();
			Frames(1);
			Assert.Equal(3, popup.GetComponentsInChildren<ChestRewardItem>().Length);
			Assert.Equal("Sale <size=28>30%</size>", Text(popup, "discount"));
			Assert.Equal("<color=#74E3E8FF>4.99</color> USD", Text(popup, "price"));

			// Without PayNextPurchase the purchase fails and the popup stays open.
			popup.transform.Find("buyButton").GetComponent<Button>().onClick.Invoke();
			Assert.Equal("Purchase failed|", Box);
			Press("A");
			Assert.True(popup.gameObject.activeSelf);

			UnityPurchasing.PayNextPurchase();
			popup.transform.Find("buyButton").GetComponent<Button>().onClick.Invoke();
			Frames(1);
			Assert.False(popup.gameObject.activeSelf);
			var money = Resolve<MoneyModule>();
			// Balances after the paid pack are 70 crystals, 2500 soft money and 3 Ferrari tokens.
			// The banner then hides because no offer is running.
			Assert.Equal(new[] { 70, 2500, 3 }, new[] { money.Real, money.Ingame, money.Tokens("Ferrari") });
			Assert.False(Banner.gameObject.activeSelf);
			Assert.Empty(Errors);
		}

		[Fact]
		public void BannerHiddenWithoutAnOfferShowsTheNextOne()
		{
			// This second offer has its own id but reuses the starter's name, icon and pack and
			// grants r_hard_50, so it can follow once the first offer is bought.
			var next = new OfferDef { Id = "offer_next", Name = "offer_starter", BannerName = "offer_starter_banner", Icon = "offer_starter", Discount = 40, BankId = "offer_starter_pack", Duration = 3600 };
			next.RewardIds.Add("r_hard_50");
			Defs.OfferDefs.Add(next);
			StartShopping();
			UnityPurchasing.PayNextPurchase();
			OpenOffer().transform.Find("buyButton").GetComponent<Button>().onClick.Invoke();
			Assert.False(Banner.gameObject.activeSelf);

			// The garage starts the next offer; the menu's banner shows it once it redraws (here on a change of language).
			Object.FindObjectOfType<MainMenuScreen>().OpenGarage();
			Frames(1);
			// The locale changes only after a frame has passed, so the garage has already started
			// the next offer when the menu redraws.
			Resolve<LocalizationData>().CurrentLocale = "ru_RU";
			Frames(1);

			Assert.Equal("offer_next", Resolve<DesertWarsOffersModule>().GetCurrentOffer(OfferType.PackageOffer).OfferId);
			Assert.True(Banner.gameObject.activeSelf);
			Assert.Empty(Errors);
		}
	}
}
