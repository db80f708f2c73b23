/*
 * Each statistics command is issued once. Sessions and played games are then expected to count 1
 * each; kills, deaths and distance are sent but not read back.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class GameStatisticsModuleTests : SharedLogicTest
	{
		[Fact]
		public void CommandsCountMatchesAndSessions()
		{
			SharedLogicCommand.GameStatisticsModule.AddNewSession();
			SharedLogicCommand.GameStatisticsModule.AddPlayedGames();
			SharedLogicCommand.GameStatisticsModule.AddKill();
			SharedLogicCommand.GameStatisticsModule.AddDeath();
			SharedLogicCommand.GameStatisticsModule.AddTravelledDistance(120);

			var statistics = Module<GameStatisticsModule>();
			Assert.Equal(1, statistics.GetTotalSessions());
			Assert.Equal(1, statistics.GetTotalMatches());
		}
	}
}
