/*
 * Client calls for free rewards. The two chest calls send a chest tag and return the reward list
 * from CommandProcessor.Process; the two hard calls send an id and return nothing.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class FreeStuffModule
		{
			public static List<ChestsRewardDef> GiveAdsChestToPlayer(string chestTag)
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.FreeStuffModule_GiveAdsChestToPlayer>(new S.FreeStuffModule_GiveAdsChestToPlayer { chestTag = chestTag });
			}

			public static List<ChestsRewardDef> GiveDailyChestToPlayer(string chestTag)
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.FreeStuffModule_GiveDailyChestToPlayer>(new S.FreeStuffModule_GiveDailyChestToPlayer { chestTag = chestTag });
			}

			public static void GiveDailyHardToPlayer(string id)
			{
				// This layer does not check id; it is copied into the command unchanged.
				CommandProcessor.Process<object, S.FreeStuffModule_GiveDailyHardToPlayer>(new S.FreeStuffModule_GiveDailyHardToPlayer { id = id });
			}

			public static void GiveAdsHardToPlayer(string id)
			{
				CommandProcessor.Process<object, S.FreeStuffModule_GiveAdsHardToPlayer>(new S.FreeStuffModule_GiveAdsHardToPlayer { id = id });
			}
		}
	}
}
