/*
 * Command with a chestTag string, the same shape as the ads chest command.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class FreeStuffModule_GiveDailyChestToPlayer
	{
		public string chestTag;
	}
}
