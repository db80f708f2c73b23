/*
 * Declares GameState, an empty class with no serialization attribute.
 */
namespace TestPlugins.DesertWars.Protobuff
{
	public class GameState
	{
	}
}
