/*
 * Empty ChestModule_GiveChestByRarity command, with no fields to serialize.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ChestModule_GiveChestByRarity
	{
	}
}
