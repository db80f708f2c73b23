namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class PremiumShopModule
		{
			/// <summary>A store product was paid for: the shop gives it (the purchaser's call).</summary>
			public static void ClaimItem(string productId)
			{
				CommandProcessor.Process<object, S.PremiumShopModule_ClaimItem>(new S.PremiumShopModule_ClaimItem { productId = productId });
			}
		}
	}
}
