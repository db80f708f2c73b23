/*
 * Empty ChipModule_DebugGiveRandomChip command, serialized as an empty map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ChipModule_DebugGiveRandomChip
	{
	}
}
