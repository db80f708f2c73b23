/*
 * Client calls for battle-result commands. Each packs its arguments into an S.BattleResultsModule_
 * command, hands it to CommandProcessor.Process and ignores the object result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class BattleResultsModule
		{
			public static void RegisterResult(S.BattleResult result, bool subscribed)
			{
				CommandProcessor.Process<object, S.BattleResultsModule_RegisterResult>(new S.BattleResultsModule_RegisterResult { result = result, subscribed = subscribed });
			}

			public static void GivePremiumAccountBonus(bool subscribed)
			{
				CommandProcessor.Process<object, S.BattleResultsModule_GivePremiumAccountBonus>(new S.BattleResultsModule_GivePremiumAccountBonus { subscribed = subscribed });
			}

			public static void CleanResult()
			{
				// The command carries no fields; making the call is the whole request.
				CommandProcessor.Process<object, S.BattleResultsModule_CleanResult>(new S.BattleResultsModule_CleanResult());
			}
		}
	}
}
