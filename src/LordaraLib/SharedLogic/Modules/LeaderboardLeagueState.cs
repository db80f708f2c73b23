/*
 * Holds one int, HonorPoints, serialized under its member name.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class LeaderboardLeagueState
	{
		public int HonorPoints;
	}
}
