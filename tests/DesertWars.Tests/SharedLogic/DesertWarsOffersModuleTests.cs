/*
 * These checks follow the package offer through its life. UpdateOffers starts the next offer for a
 * 48-hour window, and GetRewards lists what the offer contains. Claiming the offer's premium shop
 * product grants those rewards and closes the offer, and the offer stays closed after a restart.
 */
using System;
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class DesertWarsOffersModuleTests : SharedLogicTest
	{
		private DesertWarsOffersModule Offers
		{
			get { return Module<DesertWarsOffersModule>(); }
		}

		[Fact]
		public void UpdateStartsTheNextOfferForItsDuration()
		{
			// Before any update, new offers are pending but none is active.
			Assert.True(Offers.HasNewOffers());
			Assert.False(Offers.HasOffer(OfferType.PackageOffer));

			SharedLogicCommand.DesertWarsOffersModule.UpdateOffers();

			var offer = Offers.GetCurrentOffer(OfferType.PackageOffer);
			Assert.Equal("offer_starter", offer.OfferId);
			Assert.True(Offers.HasOffer(OfferType.PackageOffer));
			Assert.False(Offers.HasNewOffers());
			// The offer lasts 48 hours. After 49 hours the remaining time is negative rather than
			// held at zero.
			Assert.InRange(Offers.RemainTime(offer, Time.Now).TotalHours, 47.9, 48);
			Advance(TimeSpan.FromHours(49));
			Assert.True(Offers.RemainTime(offer, Time.Now).Ticks < 0);

			// The list starts with a placeholder entry and ends holding only the three offer
			// rewards, so GetRewards replaces the list's contents rather than appending.
			var rewards = new List<ChestsRewardDef> { new ChestsRewardDef() };
			Offers.GetRewards(offer.OfferId, rewards);
			Assert.Equal(new[] { "r_hard_50", "r_soft_2000", "r_cards_Ferrari_3" }, rewards.ConvertAll(r => r.Id));
		}

		[Fact]
		public void BuyingTheOfferGivesItsRewardsAndEndsIt()
		{
			SharedLogicCommand.DesertWarsOffersModule.UpdateOffers();
			var money = Module<MoneyModule>();
			var real = money.Real;
			OfferState bought = null;
			Offers.OnBuyOffer.Subscribe(o => bought = o);

			// The offer is bought by claiming the offer_starter_pack product. This is expected to
			// fire OnBuyOffer and pay 50 hard money and 3 Ferrari cards.
			SharedLogicCommand.PremiumShopModule.ClaimItem("offer_starter_pack");

			Assert.Equal("offer_starter", bought.OfferId);
			Assert.Equal(real + 50, money.Real);
			Assert.Equal(3, money.Tokens("Ferrari"));
			Assert.False(Offers.HasOffer(OfferType.PackageOffer));
			// The offer stays gone in the state rebuilt by Restart.
			Assert.False(Restart().GetModule<DesertWarsOffersModule>().HasOffer(OfferType.PackageOffer));
		}
	}
}
