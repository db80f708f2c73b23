// Stand-in for UnityPurchasing (Unity IAP): initialises the store stand-in. Every product the builder names loads at once
// with the price string DefaultPrice ("amount currency"). Every purchase answers unpaid (OnPurchaseFailed,
// PaymentDeclined) unless a test has called PayNextPurchase (stand-in only; the game never calls it): then that one
// purchase is paid (ProcessPurchase) and the product keeps its receipt. A paid subscription lasts SubscriptionDays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		/// Stand-in only: the price every product loads with; the host or a test may set it before the store initialises.
		public static string DefaultPrice = "4.99 USD";

		internal const int SubscriptionDays = 30;
		internal static bool s_PayNext;

		/// Stand-in only, for tests: the next purchase is paid.
		public static void PayNextPurchase() { s_PayNext = true; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = new List<Product>();
			foreach (var definition in builder.m_Products)
				products.Add(new Product(definition, new ProductMetadata(DefaultPrice)));
			listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
		}

		sealed class StoreController : IStoreController
		{
			readonly IStoreListener m_Listener;

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				m_Listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				var product = products.WithID(productId);
				if (product == null)
				{
					m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!s_PayNext)
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				s_PayNext = false;
				product.hasReceipt = true;
				product.m_PurchaseDate = DateTime.UtcNow;
				m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}

		sealed class ExtensionProvider : IExtensionProvider
		{
		}
	}
}
