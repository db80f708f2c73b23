/*
 * Command naming a productId string, serialized under the key productId.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class PremiumShopModule_ClaimItem
	{
		public string productId;
	}
}
