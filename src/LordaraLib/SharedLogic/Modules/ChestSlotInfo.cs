/*
 * A struct, so changes made to a copy don't reach the stored slot.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public struct ChestSlotInfo
	{
		public bool HasChest;
		public bool IsOpening;
		public string ChestTag;
	}
}
