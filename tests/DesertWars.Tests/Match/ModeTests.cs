/*
 * Tests that start a battle scene, push server messages in as DesertWarsServerMessage values and
 * then check what the mode objects, HUD, pickups and scoreboard do in response. The helpers come
 * from MatchTest: StartMatch or Play set up a match, Frames and Run advance or poll the game loop,
 * and Server and Scoreboard deliver messages. Results are read back through underscored member
 * names given to Part and Text. Those names must match the HUD and mode members as they stand, so
 * renaming such a member breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>The game modes of a battle scene, their spawn and pickup points and the scoreboard they read.</summary>
	public class ModeTests : MatchTest
	{
		[Fact]
		public void PickerSwitchesTheModeObjectAndReportsAMissingOne()
		{
			StartMatch();
			// The team deathmatch mode is kept so the test can check that it is deactivated once
			// the picker switches away from it.
			var tdm = Mode;

			GameModePicker.GameMode = GameMode.GrabPoints;
			// The new mode is only checked after one frame has passed.
			Frames(1);
			Assert.True(Mode is GrabPointsGameMode && Mode.gameObject.activeSelf);
			Assert.False(tdm.gameObject.activeSelf);

			// Offline has no object in the scene, so the picker is expected to leave
			// GameModeController null and log the missing-object error.
			GameModePicker.GameMode = GameMode.Offline;
			Frames(1);
			Assert.Null(GameModePicker.GameModeController);
			Assert.Contains("Error: Missing Offline object in scene", Errors);
		}

		[Fact]
		public void ModeSetsUpAHiddenClearedHud()
		{
			StartInMenu();
			Gui.Get<MainMenuScreen>().Play();
			GameModePicker.GameMode = GameMode.TeamDeathmatch;
			// Both the picker instance and the mode's _started flag must be up before the HUD is
			// read. Until then the HUD fields may not be set up yet.
			Assert.True(Run(() => GameModePicker.instance != null && Part<bool>(Mode, "_started"), 20f));

			Assert.False(Hud.gameObject.activeSelf);
			Assert.Equal("", Text(Hud, "_timer"));
			Assert.Equal("", Text(Hud, "_bigText"));
			Assert.False(Hud.HealthVisible);
			// The mode hears the server: the frag limit arrives with the room's first messages.
			Assert.True(Run(() => Part<int>(Mode, "_fragsToWin") == 10));
		}

		[Fact]
		public void IdlePlayerIsWarnedThenDisconnected()
		{
			StartInMenu();
			// The win count is written into the experience state before Play, so the match starts
			// with three matches won.
			State<ExperienceModuleState>(Resolve<ExperienceModule>()).MatchesWon = 3;
			Play();

			// The HUD warning line has to appear first. By then the input's inactivity timer is
			// expected to be above 15.
			Assert.True(Run(() => Part<GameObject>(Hud, "_inactivityLine").activeSelf, 30f));
			Assert.True(Me.GetComponent<EVP.VehicleStandardInput>().InactivityTimer > 15);
			// After the warning, an idle player gets the afk message box, and pressing its button
			// returns to the menu.
			Assert.True(Run(() => MessageBox() == Loc("afk_disconnect"), 30f));
			PressBoxButton();
			Assert.True(InMenu());
		}

		[Fact]
		public void TeamDeathmatchTellsTheFragsTheCountdownAndSuddenDeath()
		{
			StartMatch();
			// A frag limit of 10 is formatted into the TDM_frags_to_win text. The status line
			// repeats the big text.
			Assert.Equal(string.Format(Loc("TDM_frags_to_win"), 10), Text(Hud, "_bigText"));
			Assert.Equal(Text(Hud, "_bigText"), Text(Hud, "_statusLine"));
			Assert.StartsWith("2:", Text(Hud, "_timer"));

			// With my unit at 7 frags and a limit of 10, the counter shows 10 - 7 = 3.
			Scoreboard(Unit(PhotonNetwork.player.ID, Me.Team, 7));
			Assert.Equal(string.Format(Loc("FragsCounter"), 3), Text(Hud, "_bigText"));

			Server(new DesertWarsServerMessage { CountdownStart = new CountdownStart() });
			Assert.Equal(Loc("HurryUp"), Text(Hud, "_bigText"));
			// A tick sent with Time 5 is expected to show "4". Because the tick names my team, the
			// countdown is drawn with the my-team material.
			Server(new DesertWarsServerMessage { CountdownTick = new CountdownTick { Time = 5, Team = Me.Team } });
			Assert.Equal("4", Text(Hud, "_countdownText"));
			Assert.Same(Part<Material>(Hud, "_myTeamMaterial"), Part<TMPro.TextMeshProUGUI>(Hud, "_countdownText").fontSharedMaterial);

			// A cancelled countdown gives the frag notices back.
			Server(new DesertWarsServerMessage { CountdownCancel = new CountdownCancel() });
			// After the cancel, 8 frags gives 10 - 8 = 2 in the frag counter again.
			Scoreboard(Unit(PhotonNetwork.player.ID, Me.Team, 8));
			Assert.Equal(string.Format(Loc("FragsCounter"), 2), Text(Hud, "_bigText"));

			Server(new DesertWarsServerMessage { SuddenDeath = new SuddenDeath() });
			Assert.Equal(Loc("SuddenDeath"), Text(Hud, "_statusLine"));
		}

		[Fact]
		public void OneFragFromTheLimitTheServersHurryUpStaysUntilItsFirstTickASecondLater()
		{
			StartInMenu();
			Gui.Get<MainMenuScreen>().Play();
			GameModePicker.GameMode = GameMode.TeamDeathmatch;
			Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<ConnectAndJoinToGrabPoints>() != null, 30f));
			// A frag limit of 2 and a short warm-up.
			foreach (var field in new[] { "_targetScores", "_skirmishDurations" })
				typeof(ConnectAndJoinToGrabPoints).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.SetValue(UnityEngine.Object.FindObjectOfType<ConnectAndJoinToGrabPoints>(), new[] { field == "_targetScores" ? 2 : 1 });
			Assert.True(Run(() => GameModePicker.instance != null && Mode.MatchStarted && Me != null, 60f));

			// Damage this large destroys the enemy with the kill credited to me. With a limit of
			// 2, that single frag leaves one to go.
			Enemy.damageable.ApplyDamage(Me.ViewId, 1e6f);
			Assert.True(Run(() => Text(Hud, "_bigText") == Loc("HurryUp")));
			// HurryUp must survive 20 frames and only clear when the first countdown tick fills
			// _countdownText.
			Frames(20);
			Assert.Equal(Loc("HurryUp"), Text(Hud, "_bigText"));
			Assert.True(Run(() => Text(Hud, "_countdownText") != ""));
			Assert.Equal("", Text(Hud, "_bigText"));
		}

		[Fact]
		public void TeamDeathmatchSpawnsPickupsOnTheirPointsOnce()
		{
			StartMatch();
			// Live pickups are counted per type. The scene is expected to hold two each of health,
			// damage and barrier.
			var kinds = PickupItem.AllPickupItems.GroupBy(p => p._pickableType).ToDictionary(g => g.Key, g => g.Count());

			Assert.Equal(new Dictionary<PickableType, int> { { PickableType.Health, 2 }, { PickableType.Damage, 2 }, { PickableType.Barrier, 2 } }, kinds);
			// Point 0 already holds a pickup, so a second spawn there must only log the
			// unavailable-point error.
			Server(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { PickupSpawnpointId = 0, Type = PickableType.Health } });
			Assert.Equal(new[] { "Error: Tried to spawn on unavailiable point" }, Errors);
		}

		[Fact]
		public void TakenPickupFreesItsPointAndRemainingHealthGivesDamageOrGodMode()
		{
			StartMatch();
			// A fixed seed makes the eight RemainingHealth rolls repeat from run to run. Across
			// them, both the damage and the godmode crate are expected to appear.
			UnityEngine.Random.seed = 3;
			var names = new HashSet<string>();
			for (int i = 0; i < 8; i++)
			{
				Server(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { PickupSpawnpointId = 6, Type = PickableType.RemainingHealth } });
				var crate = PickupItem.AllPickupItems.Single(p => p.spawnPointId == 6 && !p.isPickedUp);
				names.Add(crate.name);
				// Touching the crate with my hitbox picks it up. The two frames after that free
				// point 6 for the next spawn message.
				crate.OnTriggerEnter(Me.damageable.hitBox);
				Frames(2);
			}

			Assert.Equal(new[] { "pickable_damage(Clone)", "pickable_godmode(Clone)" }, names.OrderBy(n => n));
			NoErrors();
			// With eight points the valid ids run below 8, so id 8 throws with "8 out of 8".
			var ex = Assert.Throws<Exception>(() => PickupItem.PickedUp(8));
			Assert.Equal("ID is out of range (8 out of 8)", ex.Message);
		}

		[Fact]
		public void ServerSpawnsMyCarAtItsTeamPoint()
		{
			StartMatch();
			var old = Me;
			var spawns = Resolve<SpawnPoints>();

			// SpawnPlayer replaces my car at Alpha's point 1.
			Server(new DesertWarsServerMessage { SpawnPlayer = new SpawnPlayer { PlayerId = PhotonNetwork.player.ID, Team = Team.Alpha, SpawnPointIndex = 1 } });
			Frames(1);

			// Unity's overloaded equality reports the destroyed old car as equal to null.
			Assert.True(old == null);
			Assert.True(Vector3.Distance(spawns.GetSpawnPoint(Team.Alpha, 1).position, Me.transform.position) < 0.1f);
			// Slot 4 of the car's instantiation data carries the player name.
			Assert.Equal(PhotonNetwork.playerName, Me.photonView.instantiationData[4]);
		}

		[Fact]
		public void ScoreboardGivesTiesTheMostFragsAndTheModesTheirScore()
		{
			StartMatch();
			var scoreboard = Resolve<ScoreboardStateHolder>();
			int updates = 0;
			scoreboard.OnUpdateState += () => updates++;
			int me = PhotonNetwork.player.ID;

			var ally = Unit(2001, Team.Alpha, 5);
			ally.Items.Add(7);
			Scoreboard(Unit(me, Team.Alpha, 5), ally, Unit(999, Team.Beta, 1));

			// A single Scoreboard call raises exactly one OnUpdateState.
			Assert.Equal(1, updates);
			Assert.True(scoreboard.IsMostFrags(me));
			// In team deathmatch, Alpha scores 5 + 5 = 10. The same data gives 1 under GrabPoints,
			// so the team score depends on the current mode.
			Assert.Equal(10, scoreboard.GetTeamScore(Team.Alpha));
			GameModePicker.GameMode = GameMode.GrabPoints;
			Assert.Equal(1, scoreboard.GetTeamScore(Team.Alpha));
		}

		[Fact]
		public void AModeGoneWithItsSceneHearsNoMorePickups()
		{
			StartMatch();
			var mode = Mode;

			// Cleanup sends the game back to the menu and destroys the scene's mode.
			Server(new DesertWarsServerMessage { Cleanup = new Cleanup() });
			Assert.True(InMenu());

			Assert.True(mode == null);
			// The C# reference to the destroyed mode is still held, so ReferenceEquals can check
			// that no PickedUp handler still targets it.
			Assert.DoesNotContain(PickupItem.PickedUp.GetInvocationList(), d => ReferenceEquals(d.Target, mode));
		}
	}
}
