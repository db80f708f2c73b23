using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Package offers, one at a time, in the order of the definitions: each lasts its Duration from when it
	/// starts; once it is bought or over, UpdateOffers starts the next one never offered.
	/// </summary>
	public class DesertWarsOffersModule : SharedLogicModule<OffersModuleState>
	{
		public readonly ModuleEvent<OfferState> OnBuyOffer = new ModuleEvent<OfferState>();

		public DesertWarsOffersModule()
		{
			RegisterCommand<DesertWarsOffersModule_UpdateOffers>(c => UpdateOffers());
		}

		/// <summary>Whether some offer was never started.</summary>
		public bool HasNewOffers()
		{
			return Defs.OfferDefs.Any(d => !State.Offers.Any(o => o.OfferId == d.Id));
		}

		/// <summary>Whether there is a current offer not bought (every offer is a package offer).</summary>
		public bool HasOffer(OfferType offerType)
		{
			var offer = GetCurrentOffer(offerType);
			return offer != null && !offer.Bought;
		}

		public OfferState GetCurrentOffer(OfferType offerType)
		{
			return State.Offers.LastOrDefault();
		}

		/// <summary>The time left of the offer; negative once it is over.</summary>
		public TimeSpan RemainTime(OfferState offer, DateTime now)
		{
			return new TimeSpan(offer.StartTime + TimeSpan.FromSeconds(Defs.OfferDefDict[offer.OfferId].Duration).Ticks - now.Ticks);
		}

		/// <summary>Fills the list with the offer's rewards.</summary>
		public void GetRewards(string offerId, List<ChestsRewardDef> into)
		{
			into.Clear();
			foreach (var rewardId in Defs.OfferDefDict[offerId].RewardIds)
				into.Add(Defs.ChestsRewardDefDict[rewardId]);
		}

		/// <summary>The offer was paid for: gives its rewards and marks it bought.</summary>
		public void BuyOffer(OfferDef def)
		{
			var offer = State.Offers.LastOrDefault(o => o.OfferId == def.Id);
			if (offer == null)
			{
				offer = new OfferState { OfferId = def.Id, StartTime = CommandTime.Ticks };
				State.Offers.Add(offer);
			}
			offer.Bought = true;

			var money = GetModule<MoneyModule>();
			foreach (var rewardId in def.RewardIds)
				money.AddReward(Defs.ChestsRewardDefDict[rewardId]);
			OnBuyOffer.Invoke(offer);
		}

		private void UpdateOffers()
		{
			var current = State.Offers.LastOrDefault();
			if (current != null && !current.Bought && RemainTime(current, CommandTime).Ticks > 0)
				return;

			var next = Defs.OfferDefs.FirstOrDefault(d => !State.Offers.Any(o => o.OfferId == d.Id));
			if (next != null)
				State.Offers.Add(new OfferState { OfferId = next.Id, StartTime = CommandTime.Ticks });
		}
	}
}
