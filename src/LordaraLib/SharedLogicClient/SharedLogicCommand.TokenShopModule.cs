/*
 * Client calls for the token shop that buy the card in a numbered slot or refresh the shop. Each
 * is sent as an S command whose object result is discarded.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class TokenShopModule
		{
			public static void BuyCardInSlot(int slotId)
			{
				CommandProcessor.Process<object, S.TokenShopModule_BuyCardInSlot>(new S.TokenShopModule_BuyCardInSlot { slotId = slotId });
			}

			public static void RefreshShop()
			{
				CommandProcessor.Process<object, S.TokenShopModule_RefreshShop>(new S.TokenShopModule_RefreshShop());
			}
		}
	}
}
