using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.TaskQueueLib;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DesertWars.Tests.Start
{
	/// <summary>From the menu to a battle scene and back, on whatever the battle scene holds.</summary>
	public class LevelFlowTests : GameTest
	{
		static string Active { get { return SceneManager.GetActiveScene().name; } }

		static bool Shown<T>() where T : MonoBehaviour { return Gui.Get<T>().gameObject.activeSelf; }

		static GameObject GarageCar { get { return ContainerHolder.Container.Resolve<Transform>("Garage").GetChild(0).gameObject; } }

		/// <summary>Play from the menu: the novice's first scene, loaded and active, the menu and garage hidden.</summary>
		void Play()
		{
			Resolve<LevelInitializer>().LoadLevel();
			Assert.True(Run(() => Active == SceneNames.Desert01));
			Assert.False(SceneManagerExtensions.IsInMainMenu);
			Assert.Equal(SceneNames.Desert01, SceneManagerExtensions.CurrentSceneName);
			Assert.False(Shown<MainMenuScreen>() || Shown<PlayerStatsOverlay>());
			Assert.False(GarageCar.activeSelf);
			Assert.True(Shown<LoadingScreen>());
			Assert.Equal(1f, Gui.Get<LoadingScreen>().GetProgress());
		}

		/// <summary>Back to the menu; done when "Main" is active and the loading screen gone.</summary>
		void BackToMenu(bool showResults)
		{
			Resolve<MenuInitializer>().GotoMainMenu(showResults);
			Assert.True(Run(() => Active == "Main" && !Gui.IsLoading));
		}

		int LoadingsOfTheMenu { get { return Log.Count(l => l == "Loading Garage"); } }

		[Fact]
		public void PlayLoadsTheBattleAndTheMenuComesBackWithTheResults()
		{
			StartInMenu();
			Assert.True(SceneManagerExtensions.IsInMainMenu);
			Play();
			SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult { Victory = true }, false);

			Resolve<MenuInitializer>().GotoMainMenu(true); // BackToMenu's call, while this one runs, is ignored
			BackToMenu(true);

			Assert.Equal(1, LoadingsOfTheMenu);
			Assert.True(SceneManagerExtensions.IsInMainMenu);
			Assert.False(SceneManager.GetSceneByName(SceneNames.Desert01).isLoaded);
			Assert.False(PhotonNetwork.connected);
			Assert.False(Shown<HUD>());
			Assert.True(GarageCar.activeSelf);
			Assert.Equal("MainMenuScreen", Gui.TopScreen.name);
			Assert.Equal("PlayerStatsOverlay", Gui.TopOverlay.name);
			Assert.Equal("ResultsScreen", Gui.TopDialog.name);

			Resolve<MenuInitializer>().GotoMainMenu(true);
			Frames(30);
			Assert.Equal(1, LoadingsOfTheMenu);
			Assert.Empty(Errors);
		}

		[Fact]
		public void ReloadLevelLoadsTheBattleSceneAgain()
		{
			StartInMenu();
			Play();
			var old = new GameObject("FromTheFirstLoad");

			Resolve<LevelInitializer>().ReloadLevel(SceneNames.Desert01);

			Assert.True(Run(() => old == null && Active == SceneNames.Desert01));
			Assert.True(SceneManager.GetSceneByName(SceneNames.Desert01).isLoaded);
			Assert.False(GarageCar.activeSelf);
			Assert.Empty(Errors);
		}

		/// <summary>
		/// Back in the menu with the tutorial on: the info-text step reloads the menu cars and moves on to the daily
		/// quests step; on that step, a finished career quest opens the quests on their career tab, and no result
		/// means no results dialog.
		/// </summary>
		[Fact]
		public void TheTutorialStepsActWhenTheMenuIsBack()
		{
			StartInMenu();
			Config.DisableTutorial = false;
			SharedLogicCommand.TutorialModule.SetStep(TutorialStep.OnlyInfoText);
			var car = GarageCar;
			Play();
			BackToMenu(false);
			Assert.Equal(TutorialStep.DailyQuestsTutorial, Resolve<TutorialModule>().CurrentStep);
			Assert.True(Run(() => car == null));
			Assert.True(GarageCar.activeSelf);
			Assert.Null(Gui.TopDialog);

			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_tutorial", 1000);
			Play();
			BackToMenu(true);
			Assert.Equal("QuestScreen", Gui.TopDialog.name);
			Assert.Null(Object.FindObjectOfType<ResultsScreen>());
			Assert.Equal(1f, Gui.Get<QuestScreen>().GetComponentInChildren<CareerPage>(true).GetComponent<CanvasGroup>().alpha);
			Assert.Empty(Errors);
		}

		[Fact]
		public void QueueTasksInTheMenu()
		{
			StartInMenu();
			bool loaded = false, spawned = false;
			var load = new TaskLoadScene("main_menu_bg_new", false);
			Queue(load, () => loaded = true);
			Queue(new TaskWaitForPlayerSpawn(), () => spawned = true);
			Frames(60);

			Assert.True(loaded);
			Assert.Equal(1f, load.progress);
			Assert.Single(GameObject.FindGameObjectsWithTag("MenuBg"));
			Assert.Equal("Main", Active);
			Assert.False(spawned);
			Assert.Empty(Errors);
		}

		static void Queue(Task task, System.Action done)
		{
			var queue = new TaskQueue();
			queue.AddTask(task);
			queue.OnQueueComplete = done;
			queue.RunQueue();
		}

		[Fact]
		public void TheBattleSceneChangesEveryThreeMinutesOfSharedTime()
		{
			var epoch = new System.DateTime(1985, 6, 25);
			Assert.Equal(SceneNames.Desert01, LevelInitializer.GetCurrentSceneName(epoch.AddMinutes(2.9)));
			Assert.Equal(SceneNames.City01, LevelInitializer.GetCurrentSceneName(epoch.AddMinutes(3)));
			Assert.Equal(SceneNames.Desert01, LevelInitializer.GetCurrentSceneName(epoch.AddMinutes(15)));
		}
	}
}
