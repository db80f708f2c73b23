/*
 * Client calls for chest-slot commands. Each wraps a slot number, or nothing, into its
 * S.ChestSlotsModule_ command and passes it to CommandProcessor.Process. The open and roll calls
 * return the List<ChestsRewardDef> that Process gives back; the others discard an object result.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class ChestSlotsModule
		{
			/// <summary>
			/// slotId is passed as is; this layer checks no range.
			/// </summary>
			public static List<ChestsRewardDef> TryOpenChest(int slotId, bool subscribed)
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.ChestSlotsModule_TryOpenChest>(new S.ChestSlotsModule_TryOpenChest { slotId = slotId, subscribed = subscribed });
			}

			/// <summary>
			/// Takes the same arguments as TryOpenChest but sends a different command type.
			/// </summary>
			public static List<ChestsRewardDef> TryInstantOpenAndGiveRewardsFromChest(int slotId, bool subscribed)
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest>(new S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest { slotId = slotId, subscribed = subscribed });
			}

			public static void StartOpeningChest(int slotId)
			{
				CommandProcessor.Process<object, S.ChestSlotsModule_StartOpeningChest>(new S.ChestSlotsModule_StartOpeningChest { slotId = slotId });
			}

			public static void ReduceTimeByAd(int slotId)
			{
				CommandProcessor.Process<object, S.ChestSlotsModule_ReduceTimeByAd>(new S.ChestSlotsModule_ReduceTimeByAd { slotId = slotId });
			}

			/// <summary>
			/// Takes no slot, so the command is not tied to any one slot.
			/// </summary>
			public static void ResetPrice()
			{
				CommandProcessor.Process<object, S.ChestSlotsModule_ResetPrice>(new S.ChestSlotsModule_ResetPrice());
			}

			public static List<ChestsRewardDef> RollForChest()
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.ChestSlotsModule_RollForChest>(new S.ChestSlotsModule_RollForChest());
			}
		}
	}
}
