/*
 * Carries a player id, a Team and a spawn point index, keyed by name.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class SpawnPlayer
	{
		public int PlayerId;
		public Team Team;
		public int SpawnPointIndex;
	}
}
