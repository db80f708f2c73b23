/*
 * Keeps the player's running counters. The constructor registers one handler per command type, and
 * each handler changes a single field of State. The getters read those fields back.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The player's counts: kills, deaths, distance driven, matches started and played, sessions.</summary>
	public class GameStatisticsModule : SharedLogicModule<GameStatisticModuleState>
	{
		public GameStatisticsModule()
		{
			RegisterCommand<S.GameStatisticsModule_AddKill>(c => State.Kills++);
			RegisterCommand<S.GameStatisticsModule_AddDeath>(c => State.Deaths++);
			// Adds the command's distance as given, so 120 followed by 80 gives 200.
			RegisterCommand<S.GameStatisticsModule_AddTravelledDistance>(c => State.TravelledDistance += c.distance);
			RegisterCommand<S.GameStatisticsModule_AddPlayedGames>(c => State.PlayedGames++);
			RegisterCommand<S.GameStatisticsModule_AddStartedGames>(c => State.StartedGames++);
			RegisterCommand<S.GameStatisticsModule_AddNewSession>(c => State.Sessions++);
		}

		public int GetStartedMatches()
		{
			return State.StartedGames;
		}

		public int GetTotalSessions()
		{
			return State.Sessions;
		}

		/// <summary>
		/// Reads PlayedGames, while GetStartedMatches reads StartedGames.
		/// </summary>
		public int GetTotalMatches()
		{
			return State.PlayedGames;
		}
	}
}
