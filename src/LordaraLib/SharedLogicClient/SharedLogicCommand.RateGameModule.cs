/*
 * Two client calls that postpone or decline rating the game. Each sends an empty S command through
 * CommandProcessor.Process and discards its result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class RateGameModule
		{
			public static void RateGameLater()
			{
				CommandProcessor.Process<object, S.RateGameModule_RateGameLater>(new S.RateGameModule_RateGameLater());
			}

			public static void NeverRateGame()
			{
				CommandProcessor.Process<object, S.RateGameModule_NeverRateGame>(new S.RateGameModule_NeverRateGame());
			}
		}
	}
}
