/*
 * Drives the quest screen's career page, where steps are shown as cards holding quest rows. A
 * step's reward can be claimed once all its quests are claimed. Tests complete quests through the
 * shared logic command module and claim through rows and cards by pressing their buttons. They
 * also follow the card slide that drops a claimed step, including when the tab or window is left
 * midway.
 */
using System.Linq;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using Xunit;
using Quest = LordaraLib.SharedLogicClient.SharedLogicCommand.DesertWarsQuestsModule;

namespace DesertWars.Tests.Quests
{
	public class CareerTests : QuestTest
	{
		/// <summary>
		/// Cards are read fresh from the quest screen on every access, so a claimed card that has
		/// left shows up on the next read.
		/// </summary>
		static CareerStepItem[] Cards { get { return Gui.Get<QuestScreen>().GetComponentsInChildren<CareerStepItem>(); } }

		static CareerStepQuestItem CareerRow(string questId)
		{
			// Single throws unless exactly one row carries the quest id.
			return Gui.Get<QuestScreen>().GetComponentsInChildren<CareerStepQuestItem>().Single(r => r.QuestDef.Id == questId);
		}

		/// <summary>The first step's quests done: the tutorial mission finished (as its game mode reports it), level 2 reached.</summary>
		void FinishFirstStepQuests()
		{
			Quest.IncrementQuestByType("FinishTutorialMission", 1);
			Progress("quest_level", 2);
		}

		[Fact]
		public void CareerPageShowsACardPerStepNotClaimed()
		{
			StartInMenu();
			// The extra step is added to the loaded definitions before the screen opens, so the
			// page builds a card for it after step 2.
			Resolve<Definitions>().CareerStepDefs.Add(new CareerStepDef { Id = "career_step_3", Name = "career_step_2", RewardId = "r_hard_10", RewardId2 = "" });
			FinishFirstStepQuests();
			Quest.ClaimQuestReward("quest_tutorial");
			Quest.ClaimQuestReward("quest_level");
			// With step 1 claimed, only steps 2 and 3 get cards. Step 2's quests are not done, so
			// its claim marker stays hidden.
			Quest.ClaimStepReward("career_step_1");

			var page = OpenQuests().GetComponentInChildren<CareerPage>();
			Assert.Equal(new[] { "career_step_2", "career_step_3" }, Cards.Select(c => c.CareerStepDef.Id));
			Assert.Equal("Step 2", Text(Cards[0], "_stepName"));
			Assert.Equal("<sprite name=money_hard> 10", Text(Cards[0], "_stepReward"));
			Assert.False(Shown(Cards[0], "_canClaimObj"));
			Assert.False(Shown(page, "_noSteps"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void CareerQuestClaimGivesItsRewardAndShowsItReceived()
		{
			StartInMenu();
			FinishFirstStepQuests();
			OpenQuests();
			var row = CareerRow("quest_tutorial");
			Assert.Equal("1/1", Text(row, "_questProgress"));
			Assert.Equal("Claim", Text(row, "_questStatus"));
			var soft = Money.Ingame;

			Press(row, "_claimButton");
			// The tutorial quest pays 500 soft money as soon as its claim is pressed, before the
			// popup is closed.
			Assert.Equal(soft + 500, Money.Ingame);
			Press(Gui.Get<QuestRewardPopupScreen>(), "_button");
			Assert.Equal("Received", Text(row, "_questStatus"));
			// The step card stays unclaimable until its other quest, quest_level, is claimed too.
			Assert.False(Shown(Cards[0], "_canClaimObj"));

			Press(CareerRow("quest_level"), "_claimButton");
			Press(Gui.Get<QuestRewardPopupScreen>(), "_button");
			Assert.True(Shown(Cards[0], "_canClaimObj"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void ClaimedStepShowsItsRewardsThenSlidesAwayAndTheLastLeavesNoSteps()
		{
			StartInMenu();
			FinishFirstStepQuests();
			Quest.ClaimQuestReward("quest_tutorial");
			Quest.ClaimQuestReward("quest_level");
			var page = OpenQuests().GetComponentInChildren<CareerPage>();
			var soft = Money.Ingame;

			Press(Cards[0], "_claimButton");
			var popup = Gui.Get<QuestRewardPopupScreen>();
			Assert.Equal(soft + 500, Money.Ingame);
			Assert.EndsWith("> 500", Text(popup, "_amount"));
			Assert.Equal("x5", Text(popup, "_itemCount"));
			var next = Cards[1];
			Press(popup, "_button");
			// The next card first shows its new-step marker. The claimed card then slides out,
			// leaving that same card object at index 0.
			Assert.True(Run(() => Shown(next, "_onNewStep")));
			Assert.True(Run(() => Cards.Length == 1));
			Assert.Same(next, Cards[0]);

			Progress("quest_level_2", 4);
			Quest.ClaimQuestReward("quest_level_2");
			CloseQuests();
			OpenQuests();
			Press(Cards[0], "_claimButton");
			// The popup object found earlier is reused for this second claim.
			Press(popup, "_button");
			Assert.True(Run(() => Shown(page, "_noSteps")));
			Assert.Empty(Errors);
		}

		[Fact]
		public void ASlideCutShortByLeavingTheTabOrTheWindowStillDropsTheClaimedStep()
		{
			StartInMenu();
			FinishFirstStepQuests();
			Quest.ClaimQuestReward("quest_tutorial");
			Quest.ClaimQuestReward("quest_level");
			var screen = OpenQuests();
			var page = screen.GetComponentInChildren<CareerPage>();
			var input = page.GetComponent<UnityEngine.CanvasGroup>();

			Press(Cards[0], "_claimButton");
			Press(Gui.Get<QuestRewardPopupScreen>(), "_button");
			// Switching tabs 10 frames after the claim cuts the slide short. On return, the
			// claimed step must still be gone and the page must take input again.
			screen.ShowCombatMissions();
			Frames(10);
			screen.ShowCareerGoals();
			Assert.True(Run(() => Cards.Length == 1));
			Assert.True(input.blocksRaycasts);

			Progress("quest_level_2", 4);
			Quest.ClaimQuestReward("quest_level_2");
			Press(Cards[0], "_claimButton");
			Press(Gui.Get<QuestRewardPopupScreen>(), "_button");
			CloseQuests();
			// Closing the window mid-slide and waiting 90 frames must still drop the last step and
			// reset the container to x 0.
			Frames(90);
			OpenQuests();

			Assert.Empty(Cards);
			Assert.True(Shown(page, "_noSteps"));
			Assert.Equal(0f, Part<UnityEngine.RectTransform>(page, "_stepsContainer").anchoredPosition.x);
			Assert.True(input.blocksRaycasts);
			Assert.Empty(Errors);
		}
	}
}
