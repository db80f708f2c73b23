// Stand-in for Product, ProductDefinition, ProductMetadata and ProductCollection (Unity IAP): the store's products with
// their prices.
using System;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class Product
	{
		internal DateTime m_PurchaseDate;

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool hasReceipt { get; internal set; }
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }
		public ProductType type { get; private set; }
	}

	/// <summary>
	/// Only the price string is kept in this stub; Unity IAP's metadata also gives localizedPrice,
	/// isoCurrencyCode and a localized title and description.
	/// </summary>
	public class ProductMetadata
	{
		internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }

		public string localizedPriceString { get; private set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products) { all = products; }

		public Product[] all { get; private set; }

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}
}
