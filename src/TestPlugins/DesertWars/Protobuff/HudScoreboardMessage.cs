/*
 * Declares an empty plain class that is not marked for MessagePack.
 */
namespace TestPlugins.DesertWars.Protobuff
{
	public class HudScoreboardMessage
	{
	}
}
