/*
 * Carries the winning Team in a field named Winner.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class FinishMatch
	{
		public Team Winner;
	}
}
