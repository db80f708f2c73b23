using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Newtonsoft.Json.Linq;
using S;
using UnityDI;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class DesertWarsQuestsModuleTests : SharedLogicTest
	{
		private DesertWarsQuestsModule Quests
		{
			get { return ContainerHolder.Container.Resolve<SharedLogicCore>().GetModule<DesertWarsQuestsModule>(); }
		}

		private static void UpdateEvent()
		{
			CommandProcessor.Process<object, QuestEventsModule_UpdateEvent>(new QuestEventsModule_UpdateEvent());
		}

		[Fact]
		public void RegularQuestsProgressAndAClaimedOneGivesWayAfterItsCooldown()
		{
			UpdateEvent();
			Assert.Equal(new[] { "quest_car", "quest_gun" }, Quests.GetRegularQuests().Select(q => q.Id).OrderBy(id => id));
			Assert.Equal("Sedan", Quests.GetQuestStateCopy("quest_car").AdditionalQuestParameter);
			Assert.Equal("Sedan", Restart().GetModule<DesertWarsQuestsModule>().GetQuestStateCopy("quest_car").AdditionalQuestParameter);

			var completed = new List<string>();
			var errors = 0;
			Quests.OnQuestCompleted.Subscribe(d => completed.Add(d.Id));
			Quests.OnQuestError.Subscribe(e => errors++);
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_car", 2);
			Assert.Null(SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward("quest_car"));
			Assert.Equal(1, errors);
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_car", 1);
			Assert.Equal(new[] { "quest_car" }, completed);
			Assert.True(Quests.AnyCompletedQuests);

			var ingame = Module<MoneyModule>().Ingame;
			var rewards = SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward("quest_car", true);
			Assert.Equal(200, rewards.Single().Amount);
			Assert.Equal(ingame + 200, Module<MoneyModule>().Ingame);

			Assert.True(Quests.IsQuestInCooldown(Time.Now, "quest_car"));
			Assert.False(Quests.CanClaimQuestReward("quest_car"));
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_car", 3);
			Assert.Equal(0f, Quests.GetQuestStateCopy("quest_car").Completed);
			Advance(TimeSpan.FromHours(1));
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_car", 3);
			Assert.True(Quests.CanClaimQuestReward("quest_car"));
		}

		[Fact]
		public void ACareerStepIsClaimedAfterItsQuestsAndOpensTheNext()
		{
			Assert.Equal("career_step_1", Quests.GetCurrentCareerStepId());
			SharedLogicCommand.DesertWarsQuestsModule.IncrementQuestByType("FinishTutorialMission", 1);
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_level_2", 9);
			Assert.Equal(0f, Quests.GetQuestStateCopy("quest_level_2").Completed);
			Assert.True(Quests.AnyCompletedCareerQuests);
			Assert.False(Quests.CanClaimStepReward("career_step_1"));

			SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward("quest_tutorial");
			Assert.True(Quests.GetQuestStateCopy("quest_tutorial").RevenueUsed);
			Module<ExperienceModule>().AddExperience(300);
			UpdateEvent();
			SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward("quest_level");
			Assert.True(Quests.AnyCompleteSteps);

			var rewards = SharedLogicCommand.DesertWarsQuestsModule.ClaimStepReward("career_step_1");
			Assert.Equal(new[] { "r_soft_500", "r_cards_Police_5" }, rewards.Select(r => r.Id));
			Assert.Equal("career_step_2", Quests.GetCurrentCareerStepId());
			Assert.True(Quests.CareerStepsStates().Single(s => s.Id == "career_step_1").Claimed);
			Assert.Null(SharedLogicCommand.DesertWarsQuestsModule.ClaimStepReward("career_step_1"));
		}

		[Fact]
		public void OneRerollADaySwapsAQuestForAnUnusedOne()
		{
			var defs = JObject.FromObject(Defs).ToObject<Definitions>();
			foreach (var id in new[] { "quest_a", "quest_b" })
				defs.QuestDefs.Add(new QuestDef { Id = id, QuestClass = "Regular", QuestType = "Other", Amount = 1, RevenueId = "r_soft_100" });
			defs.OnAfterDeserialize();
			var core = new SharedLogicCore(defs, null);
			ContainerHolder.Container.RegisterCustom(() => core);
			var failed = new List<TimeSpan>();
			Quests.OnRerollFailed.Subscribe(failed.Add);
			UpdateEvent();
			var before = Quests.GetRegularQuests().Select(q => q.Id).ToList();
			Assert.True(Quests.HasQuestsToReroll(Time.Now, "Regular"));

			SharedLogicCommand.DesertWarsQuestsModule.RerollQuest(before[0]);
			SharedLogicCommand.DesertWarsQuestsModule.RerollQuest(before[1]);

			var after = Quests.GetRegularQuests().Select(q => q.Id).ToList();
			Assert.Equal(3, after.Distinct().Count());
			Assert.DoesNotContain(before[0], after);
			Assert.Equal(before[1], after[1]);
			Assert.InRange(failed.Single().TotalHours, 23.9, 24);
			Assert.False(Quests.HasQuestsToReroll(Time.Now, "Regular"));
			Advance(TimeSpan.FromDays(1));
			Assert.True(Quests.HasQuestsToReroll(Time.Now, "Regular"));
		}
	}
}
