/*
 * Client calls for quest commands. Each copies its arguments into an S.DesertWarsQuestsModule_
 * command for CommandProcessor.Process, and the two claim calls return the reward list it yields.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class DesertWarsQuestsModule
		{
			/// <summary>The rewards given (doubled amounts when doubled), or null when the quest can not be claimed.</summary>
			public static List<ChestsRewardDef> ClaimQuestReward(string questId, bool doubled = false)
			{
				// doubled defaults to false, so ClaimQuestReward("q1") sends doubled = false.
				return CommandProcessor.Process<List<ChestsRewardDef>, S.DesertWarsQuestsModule_ClaimQuestReward>(new S.DesertWarsQuestsModule_ClaimQuestReward { questId = questId, doubled = doubled });
			}

			/// <summary>The rewards given, or null when the step can not be claimed.</summary>
			public static List<ChestsRewardDef> ClaimStepReward(string stepId)
			{
				return CommandProcessor.Process<List<ChestsRewardDef>, S.DesertWarsQuestsModule_ClaimStepReward>(new S.DesertWarsQuestsModule_ClaimStepReward { stepId = stepId });
			}

			public static void RerollQuest(string questId)
			{
				// Sends only the quest id; no result comes back to the caller.
				CommandProcessor.Process<object, S.DesertWarsQuestsModule_RerollQuest>(new S.DesertWarsQuestsModule_RerollQuest { questId = questId });
			}

			public static void IncrementQuestByType(string questType, int amount)
			{
				// Targets every quest of a type, named by a string, with amount passed as given;
				// DebugIncrementQuestById targets one quest by id instead.
				CommandProcessor.Process<object, S.DesertWarsQuestsModule_IncrementQuestByType>(new S.DesertWarsQuestsModule_IncrementQuestByType { questType = questType, amount = amount });
			}

			public static void DebugIncrementQuestById(string questId, int amount)
			{
				CommandProcessor.Process<object, S.DesertWarsQuestsModule_DebugIncrementQuestById>(new S.DesertWarsQuestsModule_DebugIncrementQuestById { questId = questId, amount = amount });
			}
		}
	}
}
