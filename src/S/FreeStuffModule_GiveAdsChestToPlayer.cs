/*
 * Command carrying a chestTag string, keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class FreeStuffModule_GiveAdsChestToPlayer
	{
		public string chestTag;
	}
}
