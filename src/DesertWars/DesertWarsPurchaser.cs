/*
 * Runs in-app purchases through Unity IAP for the shop's Purchaser base. Awake injects the
 * definitions and localization, which Start then needs to list products before initializing Unity
 * Purchasing with this object as listener. Until OnInitialized stores the controller, prices read
 * "- -" and purchases are refused with a warning. A paid purchase is claimed through the shared
 * logic command; a failed one shows a message box.
 */
using System;
using System.Linq;
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DesertWars
{
	/// <summary>
	/// The game's store: the bank cards (but the free ones), the offers' packs and the premium subscriptions of the
	/// definitions, with the store's prices ("amount currency"). A product is granted only when the store answers that
	/// it was paid.
	/// </summary>
	public class DesertWarsPurchaser : Purchaser, IStoreListener
	{
		private const string PriceNotLoaded = "- -";

		[Dependency] private Definitions _defs;
		[Dependency] private LocalizationData _loc;

		/// <summary>
		/// Stays null until OnInitialized runs; IsInitialized and every query check it.
		/// </summary>
		private IStoreController _store;

		private void Awake()
		{
			// Awake runs before Start, so _defs is filled by the time Start lists products.
			ContainerHolder.Container.BuildUp(this);
		}

		private void Start()
		{
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// Any card id ending in "_free" is left out of the store.
			foreach (var card in _defs.BankCardsDefs.Where(c => !c.Id.EndsWith("_free")))
				builder.AddProduct(card.Id, ProductType.Consumable);
			foreach (var offer in _defs.OfferDefs)
				builder.AddProduct(offer.BankId, ProductType.Consumable);
			foreach (var pack in _defs.PremiumPackDefs)
				builder.AddProduct(pack.Id, ProductType.Subscription);
			UnityPurchasing.Initialize(this, builder);
		}

		public bool IsInitialized()
		{
			return _store != null;
		}

		public override string GetPriceString(string productId, int amount)
		{
			var product = _store != null ? _store.products.WithID(productId) : null;
			// An unknown id or an unloaded store both fall back to PriceNotLoaded.
			return product != null ? product.metadata.localizedPriceString : PriceNotLoaded;
		}

		public override void BuyProductID(string productId)
		{
			if (!IsInitialized())
			{
				Debug.LogWarning("DesertWarsPurchaser: the store is not ready, " + productId + " not bought");
				return;
			}
			_store.InitiatePurchase(productId);
		}

		public SubscriptionInfo GetActiveSubscriptionInfo()
		{
			if (_store == null)
				return null;
			foreach (var product in _store.products.all)
			{
				// Skips consumables and any subscription without a receipt.
				if (product.definition.type != ProductType.Subscription || !product.hasReceipt)
					continue;
				var info = new SubscriptionManager(product, null).getSubscriptionInfo();
				// Returns the first subscription whose expiry is after the current UTC time; if
				// none is, the method returns null.
				if (info.getExpireDate() > DateTime.UtcNow)
					return info;
			}
			return null;
		}

		public bool IsAnySubscriptionActive()
		{
			return GetActiveSubscriptionInfo() != null;
		}

		void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// The controller is stored before ProductsLoaded runs, so IsInitialized is already
			// true inside it.
			_store = controller;
			ProductsLoaded();
		}

		PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
		{
			SharedLogicCommand.PremiumShopModule.ClaimItem(e.purchasedProduct.definition.id);
			// Returning Complete tells Unity IAP the purchase is finished, so it is not delivered
			// again.
			return PurchaseProcessingResult.Complete;
		}

		void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			// The product may be null, in which case the log says "unknown product".
			Debug.Log("DesertWarsPurchaser: " + (product != null ? product.definition.id : "unknown product") + " not bought: " + reason);
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef
			{
				Icon = "message_box_assert",
				Caption = _loc.Get("Purshasefailed"),
				ButtonALabel = _loc.Get("common_ok")
			});
		}
	}
}
