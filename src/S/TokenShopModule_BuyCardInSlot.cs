/*
 * Carries one int, slotId, written under the map key "slotId".
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class TokenShopModule_BuyCardInSlot
	{
		public int slotId;
	}
}
