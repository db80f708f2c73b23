/*
 * Six int counters that GameStatisticsModule's commands increase; MessagePack stores them under
 * their member names.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class GameStatisticModuleState
	{
		public int Kills;
		public int Deaths;
		public int TravelledDistance;
		public int PlayedGames;
		public int StartedGames;
		public int Sessions;
	}
}
