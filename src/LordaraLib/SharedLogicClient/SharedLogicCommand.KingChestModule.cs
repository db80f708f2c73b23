/*
 * Sends the king chest open command as an empty S.KingChestModule_TryOpenChest through
 * CommandProcessor.Process and returns the List<ChestsRewardDef> result it yields.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class KingChestModule
		{
			public static List<ChestsRewardDef> TryOpenChest()
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.KingChestModule_TryOpenChest>(new S.KingChestModule_TryOpenChest());
			}
		}
	}
}
