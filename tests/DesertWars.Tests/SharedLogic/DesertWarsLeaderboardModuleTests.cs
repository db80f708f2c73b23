/*
 * Honor points are set through the debug command, then the test checks which league they fall in,
 * that league's point bounds and the league after it.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using S;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class DesertWarsLeaderboardModuleTests : SharedLogicTest
	{
		/// <summary>
		/// Each row gives the points, the expected league, its min and max, and the next league.
		/// For example, 150 falls in silver's 100 to 300 band, and gold returns itself as the next
		/// league.
		/// </summary>
		[Theory]
		[InlineData(0, "league_bronze", 0, 100, "league_silver")]
		[InlineData(150, "league_silver", 100, 300, "league_gold")]
		[InlineData(400, "league_gold", 300, 400, "league_gold")]
		public void HonorPointsPickTheLeagueAndItsBounds(int points, string league, float min, float max, string next)
		{
			var leaderboard = Module<DesertWarsLeaderboardModule>();
			var changed = 0;
			leaderboard.OnHonorPointsChanged.Subscribe(() => changed++);

			// The command goes straight through CommandProcessor, and it is expected to raise
			// OnHonorPointsChanged exactly once.
			CommandProcessor.Process<object, DesertWarsLeaderboardModule_DebugSetHonorPoints>(new DesertWarsLeaderboardModule_DebugSetHonorPoints { honorPoints = points });

			Assert.Equal(1, changed);
			Assert.Equal(league, leaderboard.League.Id);
			Assert.Equal(min, leaderboard.GetMinHonorPointsForLeague(leaderboard.League));
			Assert.Equal(max, leaderboard.GetMaxHonorPointForLeague(leaderboard.League));
			Assert.Equal(next, leaderboard.GetNextLeague(leaderboard.League).Id);
		}
	}
}
