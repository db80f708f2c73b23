/*
 * A member-less MessagePack type, so its payload is an empty map.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class RespawnUnit
	{
	}
}
