using System.Linq;
using LordaraLib.SharedLogicBase;
using S;
using UnityEngine;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Store purchases paid for: the purchaser claims a product by its id, and the shop gives what it is, an
	/// offer, a premium pack or a money pack.
	/// </summary>
	public class DesertWarsPremiumShopModule : SharedLogicModule<PremiumShopState>
	{
		public readonly ModuleEvent OnPurchase = new ModuleEvent();

		public DesertWarsPremiumShopModule()
		{
			RegisterCommand<PremiumShopModule_ClaimItem>(c => ClaimItem(c.productId));
		}

		private void ClaimItem(string productId)
		{
			var offer = Defs.OfferDefs.FirstOrDefault(d => d.BankId == productId);
			var premium = Defs.PremiumPackDefs.FirstOrDefault(d => d.Id == productId);
			var bankCards = Defs.BankCardsDefs.FirstOrDefault(d => d.Id == productId);
			if (offer != null)
				GetModule<DesertWarsOffersModule>().BuyOffer(offer);
			else if (premium != null)
				GetModule<PremiumModule>().AddPremium(premium);
			else if (bankCards != null && bankCards.MoneyType == MoneyType.Hard)
				GetModule<MoneyModule>().AddReal(bankCards.Amount + bankCards.FreeAmount);
			else if (bankCards != null)
				GetModule<MoneyModule>().AddIngame(bankCards.Amount + bankCards.FreeAmount);
			else
			{
				Debug.LogError("DesertWarsPremiumShopModule: unknown product " + productId);
				return;
			}
			OnPurchase.Invoke();
		}
	}
}
