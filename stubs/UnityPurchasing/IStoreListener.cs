// Stand-in for IStoreListener, IStoreController, IExtensionProvider, PurchaseEventArgs, PurchaseProcessingResult and
// PurchaseFailureReason (Unity IAP): the store's answers to the game.
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public enum PurchaseProcessingResult { Complete, Pending }

	/// <summary>
	/// Unity IAP has more reasons, such as UserCancelled and Unknown; this stub has only these two.
	/// </summary>
	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }
}
