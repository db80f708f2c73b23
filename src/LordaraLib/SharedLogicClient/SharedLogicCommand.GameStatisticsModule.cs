/*
 * Client calls for the statistics commands. Each sends one command, with no argument or with a
 * distance, to CommandProcessor.Process and drops the object result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class GameStatisticsModule
		{
			public static void AddKill()
			{
				CommandProcessor.Process<object, S.GameStatisticsModule_AddKill>(new S.GameStatisticsModule_AddKill());
			}

			public static void AddDeath()
			{
				CommandProcessor.Process<object, S.GameStatisticsModule_AddDeath>(new S.GameStatisticsModule_AddDeath());
			}

			public static void AddTravelledDistance(int distance)
			{
				// GameStatisticsModule registers a handler for this command type that adds
				// distance to TravelledDistance.
				CommandProcessor.Process<object, S.GameStatisticsModule_AddTravelledDistance>(new S.GameStatisticsModule_AddTravelledDistance { distance = distance });
			}

			public static void AddPlayedGames()
			{
				CommandProcessor.Process<object, S.GameStatisticsModule_AddPlayedGames>(new S.GameStatisticsModule_AddPlayedGames());
			}

			public static void AddNewSession()
			{
				// Each call adds one to Sessions in the module state.
				CommandProcessor.Process<object, S.GameStatisticsModule_AddNewSession>(new S.GameStatisticsModule_AddNewSession());
			}
		}
	}
}
