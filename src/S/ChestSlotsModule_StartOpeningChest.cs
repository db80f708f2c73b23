/*
 * Command that picks the chest slot to start opening through slotId.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ChestSlotsModule_StartOpeningChest
	{
		public int slotId;
	}
}
