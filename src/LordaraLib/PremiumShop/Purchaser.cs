using System;
using UnityEngine;

namespace LordaraLib.PremiumShop
{
	/// <summary>
	/// The store of real-money products. A game subclass talks to the platform store: it calls
	/// ProductsLoaded once the products and their prices are known.
	/// </summary>
	public abstract class Purchaser : MonoBehaviour
	{
		public event Action OnProductsLoaded;

		/// <summary>The price of <paramref name="amount"/> of the product as the store shows it, "amount currency".</summary>
		public abstract string GetPriceString(string productId, int amount);

		public abstract void BuyProductID(string productId);

		protected void ProductsLoaded()
		{
			if (OnProductsLoaded != null)
				OnProductsLoaded();
		}
	}
}
