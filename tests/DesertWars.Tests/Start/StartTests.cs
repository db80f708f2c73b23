using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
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
			Assert.NotNull(SetupCarScreen.GarageCar);
		}
	}
}
