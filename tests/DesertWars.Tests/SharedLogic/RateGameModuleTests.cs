/*
 * The rate prompt appears after three played games and again five games after choosing "later",
 * and it never appears once the player declines. PlayGames counts the games through the statistics
 * command.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class RateGameModuleTests : SharedLogicTest
	{
		private void PlayGames(int n)
		{
			for (int i = 0; i < n; i++)
				SharedLogicCommand.GameStatisticsModule.AddPlayedGames();
		}

		[Fact]
		public void OfferedAfterThreeGamesAndAgainFiveAfterLater()
		{
			var rate = Module<RateGameModule>();
			PlayGames(2);
			Assert.False(rate.IsOfferToRateGame());
			PlayGames(1);
			Assert.True(rate.IsOfferToRateGame());

			// After choosing "later", four more games are not enough, and the fifth brings the
			// offer back.
			SharedLogicCommand.RateGameModule.RateGameLater();
			PlayGames(4);
			Assert.False(rate.IsOfferToRateGame());
			PlayGames(1);
			Assert.True(rate.IsOfferToRateGame());
		}

		[Fact]
		public void NeverStopsTheOffer()
		{
			PlayGames(3);
			SharedLogicCommand.RateGameModule.NeverRateGame();
			Assert.False(Module<RateGameModule>().IsOfferToRateGame());
		}
	}
}
