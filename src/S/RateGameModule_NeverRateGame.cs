/*
 * A member-less MessagePack type, so its payload is an empty map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class RateGameModule_NeverRateGame
	{
	}
}
