/*
 * Command carrying a single id string, serialized under the key id.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class FreeStuffModule_GiveAdsHardToPlayer
	{
		public string id;
	}
}
