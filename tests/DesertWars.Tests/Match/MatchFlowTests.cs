/*
 * Follows a match from the main menu's Play through matchmaking, room creation, bots, warmup and
 * countdown to the end of the match, whether by victory, cleanup, disconnect or pause. Tests read
 * the Photon room's custom properties and the log, send server messages, press keys through Engine
 * and check the menu, the analytics events and the statistics that follow.
 */
using System;
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>Matchmaking and the match's course, from the main menu's Play to the results and back.</summary>
	public class MatchFlowTests : MatchTest
	{
		[Fact]
		public void PlayJoinsByTheMatchPropertiesAndPlaysGrabPoints()
		{
			StartMatch(GameMode.GrabPoints);

			// A normal player joins a random room rather than creating one.
			Assert.Contains("Calling: PhotonNetwork.JoinRandomRoom();", Log);
			Assert.Equal(Resolve<PlayerIdentity>().PlayerName, PhotonNetwork.player.NickName);
			var room = PhotonNetwork.room.CustomProperties;
			Assert.Equal("GrabPoints", room["Mode"]);
			Assert.Equal(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, room["Level"]);
			// Noob is 0 for a player who is past the tutorial.
			Assert.Equal(0, room["Noob"]);
			Assert.True(Mode is GrabPointsGameMode);
			// The grab-points server spawns crates on the barrel points.
			Assert.Contains(PickupItem.AllPickupItems, p => p._pickableType == PickableType.Barrel);
			NoErrors();
		}

		[Fact]
		public void PunPlayerSpawnsItsCarWithTheDataTheCarReads()
		{
			StartMatch();
			var first = Me;

			// A new Player object spawns one more car, on my team and of my active car type.
			new GameObject("Player", typeof(global::Player));
			Frames(2);

			var car = CarScript.PlayersList.Last();
			Assert.NotSame(first, car);
			Assert.Equal(first.Team, car.Team);
			Assert.Equal(Resolve<CarsModule>().ActiveCarId, car.CarType.ToString());
			NoErrors();
		}

		[Fact]
		public void CreatedRoomHasTheTutorialOffSettings()
		{
			StartMatch();

			// The created room has six seats. Target score, skirmish duration and match duration
			// are 10, 15 and 150.
			Assert.Equal(6, PhotonNetwork.room.MaxPlayers);
			var room = PhotonNetwork.room.CustomProperties;
			Assert.Equal(new object[] { 10, 15, 150 }, new[] { room["TargetScore"], room["SkirmishDuration"], room["MatchDuration"] });
			// The TeamDeathmatchPlugin answered with the room's frag limit.
			Assert.Equal(10, Part<int>(Mode, "_fragsToWin"));
		}

		[Fact]
		public void NoobWithTwoWinsCreatesItsOwnShortGrabPointsRoom()
		{
			StartInMenu();
			// With the tutorial on and two wins, the player creates its own City01 room instead of
			// joining one, with values 7, 5, 150 and Noob set to 1.
			Config.DisableTutorial = false;
			State<ExperienceModuleState>(Resolve<ExperienceModule>()).MatchesWon = 2;
			Play(GameMode.GrabPoints);

			Assert.Equal(SceneNames.City01, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.DoesNotContain("Calling: PhotonNetwork.JoinRandomRoom();", Log);
			var room = PhotonNetwork.room.CustomProperties;
			Assert.Equal(new object[] { 7, 5, 150, 1 }, new[] { room["TargetScore"], room["SkirmishDuration"], room["MatchDuration"], room["Noob"] });
		}

		[Fact]
		public void RoomCreatorSendsFiveBotsTheServerSpawns()
		{
			StartMatch();
			// The server spawns five bots, each named "BOT_" plus its view id. With me they make
			// six distinct scoreboard units.
			var bots = CarScript.PlayersList.Where(c => c.IsBot).ToList();
			Assert.Equal(5, bots.Count);
			Assert.All(bots, b => Assert.Equal("BOT_" + b.ViewId, b.name));
			var units = Resolve<ScoreboardStateHolder>().State.Players.Select(p => p.UnitId).ToList();
			Assert.Equal(6, units.Distinct().Count());
			Assert.Contains(PhotonNetwork.player.ID, units);
		}

		[Fact]
		public void WarmupThenCountdownThenTheMatch()
		{
			StartInMenu();
			Gui.Get<MainMenuScreen>().Play();
			// The mode is set after Play has been called.
			GameModePicker.GameMode = GameMode.TeamDeathmatch;

			// Waits up to 30 for the respawn screen's warmup text to read 0:1x.
			Assert.True(Run(() => Gui.TopDialog is RespawnScreen && Text(Gui.TopDialog, "_bigText").StartsWith(Loc("TimeUntilMatch") + ": 0:1"), 30f));
			// The room closes once the countdown starts; the HUD stays hidden until the match
			// begins.
			Assert.True(Run(() => PhotonNetwork.room != null && !PhotonNetwork.room.IsOpen));
			Assert.True(Mode.PreparingToStart);
			Assert.Equal("3", Text(Gui.TopDialog, "_bigText"));
			Assert.False(Gui.Get<HUD>().gameObject.activeSelf);
			Assert.True(Run(() => Mode.MatchStarted));
			Assert.True(Hud.gameObject.activeSelf);
			Assert.False(Gui.Get<RespawnScreen>().gameObject.activeSelf);
			// An empty server message throws NotSupportedException.
			Assert.Throws<NotSupportedException>(() => Server(new DesertWarsServerMessage()));
		}

		[Fact]
		public void VictoryPlaysTheOverlayRecordsTheResultAndShowsItInTheMenu()
		{
			StartMatch();
			int played = Resolve<GameStatisticsModule>().GetTotalMatches();
			for (int win = 1; win <= 3; win++)
			{
				// The first match is already running; wins two and three need a new Play.
				if (win > 1) Play();
				Server(new DesertWarsServerMessage { FinishMatch = new FinishMatch { Winner = Me.Team } });
				Assert.True(Run(() => Gui.TopOverlay is VictoryScreen));
				// Victory slows the game to a time scale of 0.25 or less until the results, which
				// restore it to 1.
				Assert.True(Time.timeScale <= 0.25f);
				Assert.True(Resolve<BattleResultsModule>().Results.Victory);
				// The reused overlay plays its animation (1 s of the slowed game) from the start at every win.
				Frames(90);
				Assert.True(Gui.TopOverlay is VictoryScreen, "win " + win);

				Assert.True(Run(() => Gui.TopDialog is ResultsScreen && !Gui.IsLoading, 30f));
				// The third win asks for a rating over the main menu.
				Assert.Equal(win < 3 ? "MainMenuScreen" : "RateGameScreen", Gui.TopScreen.GetType().Name);
				Assert.Equal(1f, Time.timeScale);
				// Each win adds one to the total match count, and the room has been left.
				Assert.Equal(played + win, Resolve<GameStatisticsModule>().GetTotalMatches());
				Assert.Null(PhotonNetwork.room);
			}
			NoErrors();
		}

		[Fact]
		public void CleanupRemovesTheCarsAndGoesToTheResults()
		{
			StartMatch();

			// Cleanup removes all cars and pickups in one frame and returns to the menu.
			Server(new DesertWarsServerMessage { Cleanup = new Cleanup() });
			Frames(1);

			Assert.Empty(CarScript.PlayersList);
			Assert.Empty(PickupItem.AllPickupItems);
			Assert.True(InMenu());
		}

		[Fact]
		public void LostConnectionOffersTheWayBackToTheMenu()
		{
			StartMatch();
			// Analytics events are cleared, so only those caused by this test are checked.
			Analytics.Sent.Clear();

			// Holding F10 for one frame causes a disconnect. The message carries
			// DisconnectByServerLogic, and a battle_abandoned event of type Disconnect is sent.
			Engine.SetKey(KeyCode.F10, true);
			Frames(1);
			Engine.SetKey(KeyCode.F10, false);

			Assert.Equal(string.Format(Loc("CheckConnection"), DisconnectCause.DisconnectByServerLogic), MessageBox());
			Assert.Contains(Analytics.Sent, e => e.Key == "battle_abandoned" && (string)e.Value["type"] == "Disconnect");
			// Confirming the box returns to the menu.
			PressBoxButton();
			Assert.True(InMenu());
		}

		[Fact]
		public void PausingLeavesTheBattle()
		{
			StartMatch();
			Analytics.Sent.Clear();

			// Pausing the app leaves the battle and sends both battle_abandoned of type ExitGame
			// and battle_ended_ext.
			Engine.Pause(true);

			Assert.Contains(Analytics.Sent, e => e.Key == "battle_abandoned" && (string)e.Value["type"] == "ExitGame");
			Assert.Contains(Analytics.Sent, e => e.Key == "battle_ended_ext");
		}
	}
}
