/*
 * Client calls that buy an upgrade by its definition id, speed up an upgrade, or use one that is
 * ready. Only BuyUpgrade carries an argument, and every call sends its S command through
 * CommandProcessor.Process without using the result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class UpgradesModule
		{
			public static void BuyUpgrade(string upgradeDefId)
			{
				CommandProcessor.Process<object, S.UpgradesModule_BuyUpgrade>(new S.UpgradesModule_BuyUpgrade { upgradeDefId = upgradeDefId });
			}

			public static void SpeedUpUpgrade()
			{
				CommandProcessor.Process<object, S.UpgradesModule_SpeedUpUpgrade>(new S.UpgradesModule_SpeedUpUpgrade());
			}

			public static void UseReadyUpgrade()
			{
				CommandProcessor.Process<object, S.UpgradesModule_UseReadyUpgrade>(new S.UpgradesModule_UseReadyUpgrade());
			}
		}
	}
}
