/*
 * Command holding a slotId and a subscribed flag, each keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest
	{
		public int slotId;
		public bool subscribed;
	}
}
