/*
 * One client call: it sends a chest tag in a DesertWarsChestModule_BuyChestByTag command and
 * returns the reward list that Process gives back.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class DesertWarsChestModule
		{
			public static List<ChestsRewardDef> BuyChestByTag(string chestTag)
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.DesertWarsChestModule_BuyChestByTag>(new S.DesertWarsChestModule_BuyChestByTag { chestTag = chestTag });
			}
		}
	}
}
