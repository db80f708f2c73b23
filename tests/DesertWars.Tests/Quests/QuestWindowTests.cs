/*
 * Opens the quest window from the main menu and checks its first tab, the red dot for a done daily
 * quest, the texts built from quest definitions, and that its Play button loads the battle scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DesertWars.Tests.Quests
{
	public class QuestWindowTests : QuestTest
	{
		[Fact]
		public void QuestWindowOpensOnTheCareerTabShowsTheRedDotForADoneDailyQuestAndPlayStartsABattle()
		{
			StartInMenu();
			var screen = OpenQuests();
			// Through their canvas groups' alpha, the career page starts visible and the daily
			// quest page hidden.
			Assert.Equal(1f, screen.GetComponentInChildren<CareerPage>().GetComponent<CanvasGroup>().alpha);
			Assert.Equal(0f, screen.GetComponentInChildren<QuestPage>().GetComponent<CanvasGroup>().alpha);
			Assert.False(Shown(screen, "_newQuestIndicator"));

			CloseQuests();
			Complete(Quests.GetRegularQuests()[0].Id);
			OpenQuests();
			// The quest is completed while the window is closed, and the dot shows after the
			// window is reopened.
			Assert.True(Shown(screen, "_newQuestIndicator"));

			screen.Play();
			Assert.True(Run(() => SceneManager.GetActiveScene().name == "Desert_Cosmodrome"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void QuestTextsGiveTheAmountTheItemAndTheLevelToReach()
		{
			StartInMenu();
			var screen = OpenQuests();

			var car = QuestOf("DependsOnCar");
			Assert.Equal("Win " + car.Amount + " battles with Sedan", Text(Row(car.Id), "_name"));
			var careerRows = screen.GetComponentsInChildren<CareerStepQuestItem>();
			Assert.Equal("Reach level 5", Text(careerRows.Single(r => r.QuestDef.Id == "quest_level_2"), "_questName"));
			Assert.Equal("Finish the training mission", Text(careerRows.Single(r => r.QuestDef.Id == "quest_tutorial"), "_questName"));
			Assert.Empty(Errors);
		}
	}
}
