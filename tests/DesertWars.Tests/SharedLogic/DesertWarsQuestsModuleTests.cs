/*
 * These checks drive the quest module through its main flows. Regular quests progress, complete,
 * pay out and are replaced after a cooldown. Career steps pay only after their quests are claimed,
 * and each quest can be rerolled once a day. Progress is forced with the debug increment commands,
 * and results are read from copies of quest state rather than the module's own objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using S;
using UnityDI;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class DesertWarsQuestsModuleTests : SharedLogicTest
	{
		private DesertWarsQuestsModule Quests
		{
			// Resolves the module from the container's SharedLogicCore on every access.
			get { return ContainerHolder.Container.Resolve<SharedLogicCore>().GetModule<DesertWarsQuestsModule>(); }
		}

		/// <summary>
		/// Sends the quest event update straight through CommandProcessor; it is called before
		/// regular quests are read.
		/// </summary>
		private static void UpdateEvent()
		{
			CommandProcessor.Process<object, QuestEventsModule_UpdateEvent>(new QuestEventsModule_UpdateEvent());
		}

		[Fact]
		public void RegularQuestsProgressAndAClaimedOneGivesWayAfterItsCooldown()
		{
			UpdateEvent();
			var ids = Quests.GetRegularQuests().Select(q => q.Id).ToList();
			Assert.Equal(3, ids.Distinct().Count());
			// The DependsOnCar quest stores the active car, Sedan, as its additional parameter,
			// and that value persists across a restart.
			var car = Defs.QuestDefDict[ids.First(id => Defs.QuestDefDict[id].QuestType == "DependsOnCar")];
			Assert.Equal("Sedan", Quests.GetQuestStateCopy(car.Id).AdditionalQuestParameter);
			Assert.Equal("Sedan", Restart().GetModule<DesertWarsQuestsModule>().GetQuestStateCopy(car.Id).AdditionalQuestParameter);

			var completed = new List<string>();
			var errors = 0;
			Quests.OnQuestCompleted.Subscribe(d => completed.Add(d.Id));
			Quests.OnQuestError.Subscribe(e => errors++);
			// One increment short of the target, claiming returns null and raises OnQuestError
			// once.
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(car.Id, car.Amount - 1);
			Assert.Null(SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(car.Id));
			Assert.Equal(1, errors);
			// The final increment completes the quest and fires OnQuestCompleted with its id.
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(car.Id, 1);
			Assert.Equal(new[] { car.Id }, completed);
			Assert.True(Quests.AnyCompletedQuests);

			var ingame = Module<MoneyModule>().Ingame;
			// Claiming with the true flag doubles the soft reward into a single reward; for
			// example, a revenue amount of 100 pays 200.
			var soft = 2 * Defs.ChestsRewardDefDict[car.RevenueId].Amount;
			var rewards = SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(car.Id, true);
			Assert.Equal(soft, rewards.Single().Amount);
			Assert.Equal(ingame + soft, Module<MoneyModule>().Ingame);

			// The claimed quest is replaced by exactly one new quest, which starts in cooldown.
			// Progress made during the cooldown is ignored and Completed stays 0, but after an
			// hour the same increment makes the quest claimable.
			var next = Quests.GetRegularQuests().Select(q => q.Id).Except(ids).Single();
			var amount = Defs.QuestDefDict[next].Amount;
			Assert.DoesNotContain(car.Id, Quests.GetRegularQuests().Select(q => q.Id));
			Assert.True(Quests.IsQuestInCooldown(Time.Now, next));
			Assert.False(Quests.CanClaimQuestReward(next));
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(next, amount);
			Assert.Equal(0f, Quests.GetQuestStateCopy(next).Completed);
			Advance(TimeSpan.FromHours(1));
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(next, amount);
			Assert.True(Quests.CanClaimQuestReward(next));
		}

		[Fact]
		public void ACareerStepIsClaimedAfterItsQuestsAndOpensTheNext()
		{
			Assert.Equal("career_step_1", Quests.GetCurrentCareerStepId());
			SharedLogicCommand.DesertWarsQuestsModule.IncrementQuestByType("FinishTutorialMission", 1);
			// Progress on quest_level_2 is ignored because that quest is not yet active.
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_level_2", 9);
			Assert.Equal(0f, Quests.GetQuestStateCopy("quest_level_2").Completed);
			Assert.True(Quests.AnyCompletedCareerQuests);
			// Finishing the tutorial completes a career quest, but the step cannot be claimed
			// until its quests are claimed.
			Assert.False(Quests.CanClaimStepReward("career_step_1"));

			SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward("quest_tutorial");
			Assert.True(Quests.GetQuestStateCopy("quest_tutorial").RevenueUsed);
			// 300 experience plus an event update complete quest_level, so claiming it finishes
			// career_step_1.
			Module<ExperienceModule>().AddExperience(300);
			UpdateEvent();
			SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward("quest_level");
			Assert.True(Quests.AnyCompleteSteps);

			// The step pays its two rewards in order, moves the career to career_step_2 and is
			// marked Claimed. A second claim of the same step returns null.
			var rewards = SharedLogicCommand.DesertWarsQuestsModule.ClaimStepReward("career_step_1");
			Assert.Equal(new[] { "r_soft_500", "r_cards_Police_5" }, rewards.Select(r => r.Id));
			Assert.Equal("career_step_2", Quests.GetCurrentCareerStepId());
			Assert.True(Quests.CareerStepsStates().Single(s => s.Id == "career_step_1").Claimed);
			Assert.Null(SharedLogicCommand.DesertWarsQuestsModule.ClaimStepReward("career_step_1"));
		}

		[Fact]
		public void OneRerollADaySwapsAQuestForAnUnusedOne()
		{
			var failed = new List<TimeSpan>();
			Quests.OnRerollFailed.Subscribe(failed.Add);
			UpdateEvent();
			var before = Quests.GetRegularQuests().Select(q => q.Id).ToList();
			Assert.True(Quests.HasQuestsToReroll(Time.Now, "Regular"));

			// Only one reroll is allowed per day. The first swaps before[0] for an unused quest;
			// the second fails, leaves before[1] in place and reports about 24 hours until the
			// next reroll through OnRerollFailed.
			SharedLogicCommand.DesertWarsQuestsModule.RerollQuest(before[0]);
			SharedLogicCommand.DesertWarsQuestsModule.RerollQuest(before[1]);

			var after = Quests.GetRegularQuests().Select(q => q.Id).ToList();
			Assert.Equal(3, after.Distinct().Count());
			Assert.DoesNotContain(before[0], after);
			Assert.Equal(before[1], after[1]);
			Assert.InRange(failed.Single().TotalHours, 23.9, 24);
			Assert.False(Quests.HasQuestsToReroll(Time.Now, "Regular"));
			// A day later, rerolling is available again.
			Advance(TimeSpan.FromDays(1));
			Assert.True(Quests.HasQuestsToReroll(Time.Now, "Regular"));
		}
	}
}
