/*
 * Command carrying an honorPoints integer, keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsLeaderboardModule_DebugSetHonorPoints
	{
		public int honorPoints;
	}
}
