// Stand-in for SubscriptionManager and SubscriptionInfo (Unity IAP): a subscription product's state from its receipt.
// Here a paid subscription runs UnityPurchasing.SubscriptionDays from its purchase.
using System;

namespace UnityEngine.Purchasing
{
	public class SubscriptionManager
	{
		readonly Product m_Product;

		public SubscriptionManager(Product product, string intro_json) { m_Product = product; }

		public SubscriptionInfo getSubscriptionInfo()
		{
			if (!m_Product.hasReceipt || m_Product.definition.type != ProductType.Subscription)
				throw new InvalidOperationException("SubscriptionManager: " + m_Product.definition.id + " has no subscription receipt");
			return new SubscriptionInfo(m_Product.definition.id, m_Product.m_PurchaseDate.AddDays(UnityPurchasing.SubscriptionDays));
		}
	}

	public class SubscriptionInfo
	{
		readonly string m_ProductId;
		readonly DateTime m_ExpireDate;

		internal SubscriptionInfo(string productId, DateTime expireDate)
		{
			m_ProductId = productId;
			m_ExpireDate = expireDate;
		}

		public string getProductId() { return m_ProductId; }
		public DateTime getExpireDate() { return m_ExpireDate; }
	}
}
