using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// When to ask the player to rate the game: after a few played matches, again some matches after "later",
	/// and never after "never" (or after rating).
	/// </summary>
	public class RateGameModule : SharedLogicModule<RateGameState>
	{
		private const int FirstOfferMatches = 3;
		private const int MatchesAfterLater = 5;

		public RateGameModule()
		{
			RegisterCommand<RateGameModule_RateGameLater>(c => RateGameLater());
			RegisterCommand<RateGameModule_NeverRateGame>(c => State.Never = true);
		}

		public bool IsOfferToRateGame()
		{
			return !State.Never && GetModule<GameStatisticsModule>().GetTotalMatches() >= State.OfferAtMatches;
		}

		protected override void MakeDefaultState()
		{
			State.OfferAtMatches = FirstOfferMatches;
		}

		private void RateGameLater()
		{
			State.OfferAtMatches = GetModule<GameStatisticsModule>().GetTotalMatches() + MatchesAfterLater;
		}
	}
}
