/*
 * Empty command that SharedLogicCommand.KingChestModule.TryOpenChest sends. It has no fields.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class KingChestModule_TryOpenChest
	{
	}
}
