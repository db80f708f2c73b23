/*
 * Declares a MessagePack object with no members, written as an empty map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class RandomModule_Random
	{
	}
}
