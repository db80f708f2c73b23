/*
 * Has the same fields as the instant-open command: a slotId and a subscribed flag.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ChestSlotsModule_TryOpenChest
	{
		public int slotId;
		public bool subscribed;
	}
}
