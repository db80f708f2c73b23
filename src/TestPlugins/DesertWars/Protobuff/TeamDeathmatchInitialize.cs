/*
 * Carries the match duration and frag limit as ints, keyed by field names.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class TeamDeathmatchInitialize
	{
		/// <summary>Milliseconds.</summary>
		public int MatchDuration;
		public int MatchFragLimit;
	}
}
