// Stand-in for ConfigurationBuilder, StandardPurchasingModule and ProductType (Unity IAP): the products a game registers
// with the store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return s_Instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		/// <summary>
		/// The modules passed in are ignored in this stub, where Unity IAP uses them to pick the
		/// store the builder configures.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.RemoveAll(p => p.id == id);
			m_Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}
}
