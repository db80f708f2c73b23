/*
 * An item def id plus a bought flag, serialized under their member names.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class TokenShopSlot
	{
		public string ItemDefId;
		public bool IsBought;
	}
}
