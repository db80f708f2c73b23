/*
 * Start-up tests run the whole game through the GameTest base. Start begins as a new player,
 * StartInMenu as a player who has played before, and Restart starts again over the state the
 * previous start left. Each test checks which scene, screen or game mode a given saved state leads
 * to. The container checks use Assert.Same, so a second registration or a copied object would fail
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Defs;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DesertWars.Tests.Start
{
	public class StartTests : GameTest
	{
		[Fact]
		public void NewPlayerStartsInTheTutorialMission()
		{
			Start();

			Assert.Empty(Errors);
			// The scene name alone does not show a tutorial, so the game mode is checked as well.
			Assert.Equal("Desert_Cosmodrome", SceneManager.GetActiveScene().name);
			Assert.Equal(GameMode.TutorialDeathmatch, GameModePicker.GameMode);
		}

		[Fact]
		public void PlayedPlayerStartsInTheMainMenuWithTheOverlay()
		{
			StartInMenu();

			Assert.Empty(Errors);
			Assert.Equal("MainMenuScreen", Gui.TopScreen.name);
			Assert.Equal("PlayerStatsOverlay", Gui.TopOverlay.name);
			// A garage car exists as soon as the menu is shown.
			Assert.NotNull(SetupCarScreen.GarageCar);
		}

		[Fact]
		public void TheContainerHoldsTheGamesPartsAndDefinitions()
		{
			StartInMenu();

			Assert.Contains("TaskInitDependencyInjection: done", Log);
			// The transform registered under the name "Garage" must be the very object tagged
			// Garage in the scene.
			Assert.Same(GameObject.FindGameObjectWithTag("Garage").transform, ContainerHolder.Container.Resolve<Transform>("Garage"));
			// The module resolved directly is the instance the SharedLogicCore holds, so a change
			// made through either one is seen by both.
			Assert.Same(Resolve<SharedLogicCore>().GetModule<CarsModule>(), Resolve<CarsModule>());
			// One config object answers for both its own type and the library's Config type.
			Assert.Same(Resolve<DesertWarsConfig>(), Resolve<LordaraLib.ClientConfig.Config>());
			Assert.Same(Gui.Get<HUD>(), Resolve<HUD>());
			Assert.NotNull(Object.FindObjectOfType<MasterAudio>());

			var definitions = Resolve<DefinitionsContainer>();
			Assert.Same(definitions.Defs, Resolve<Definitions>());
			// CarDefDict indexes the same definition objects as the CarDefs list, not copies of
			// them.
			Assert.Same(definitions.Defs.CarDefs.First(c => c.Id == "Sedan"), definitions.Defs.CarDefDict["Sedan"]);
			Assert.Same(definitions.LocalizationDefContainer.LocalizationDef, Resolve<List<LocalizationDef>>());
			// Loc returns the raw format string with its placeholders still unfilled.
			Assert.Equal("{0}d {1}h", Loc("offers_time_long"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void TheStartupLocaleFollowsTheDeviceUnlessOneWasChosen()
		{
			Engine.SystemLanguage = SystemLanguage.Catalan;
			StartInMenu();
			// Catalan on the device resolves to es_ES, and that choice is not written to
			// PlayerPrefs.
			Assert.Equal("es_ES", Resolve<LocalizationData>().CurrentLocale);
			Assert.False(PlayerPrefs.HasKey("CurrentLocale"));

			Engine.SystemLanguage = SystemLanguage.Italian;
			// Each new LocalizationData reads the device language again; Italian falls back to
			// en_US.
			Assert.Equal("en_US", new DesertWarsLocalizationData().CurrentLocale);
			PlayerPrefs.SetString("CurrentLocale", "de_DE");
			// A saved CurrentLocale wins over the device language.
			Assert.Equal("de_DE", new DesertWarsLocalizationData().CurrentLocale);
		}

		/// <summary>
		/// The profile server keeps what each start did: the finished tutorial mission leads to the first battle,
		/// that battle's result to the main menu.
		/// </summary>
		[Fact]
		public void EachStartGoesOnFromWhatTheProfileServerKept()
		{
			Start();
			Assert.True(Run(() => Gui.TopScreen != null && Gui.TopScreen.name == "HUD"));
			SharedLogicCommand.TutorialModule.SetTutorialMissionFinished();

			Restart();
			Assert.Equal(SceneNames.Desert01, SceneManager.GetActiveScene().name);
			Assert.Equal(GameMode.TeamDeathmatch, GameModePicker.GameMode);
			SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult { Victory = true }, false);

			Restart();
			Assert.Equal("MainMenuScreen", Gui.TopScreen.name);
			Assert.Equal(1, Resolve<ExperienceModule>().MatchesWon);
			// Three sessions are counted: Start and the two Restarts.
			Assert.Equal(3, Resolve<GameStatisticsModule>().GetTotalSessions());
			Assert.Empty(Errors);
		}

		[Fact]
		public void TheStateKeptOnThisMachineSurvivesARestart()
		{
			StartInMenu();
			SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult { Victory = true }, false);
			int money = Resolve<MoneyModule>().Ingame;

			Restart();
			Assert.Equal(money, Resolve<MoneyModule>().Ingame);
			Assert.Equal(1, Resolve<ExperienceModule>().MatchesWon);
			// Two sessions are counted: StartInMenu and one Restart. The equal money shows the
			// battle reward was kept.
			Assert.Equal(2, Resolve<GameStatisticsModule>().GetTotalSessions());
			Assert.Empty(Errors);
		}
	}
}
