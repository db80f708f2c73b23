/*
 * Loads the debug scene from the menu and checks its one-seat room and the team spawn points and
 * force fields. It also checks unit ids, the bot presets, how RigidbodyView applies network
 * position updates, the round banner and the PUN helper scripts. OpenDebugScene is the shared
 * entry point: it waits until my car exists and loading has ended, then returns the scene's
 * DebugGameMode.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.UtilityScripts;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>The debug scene (a one-player room, bots placed by presets) and the PUN helper scripts.</summary>
	public class DebugSceneTests : MatchTest
	{
		DebugGameMode OpenDebugScene()
		{
			StartInMenu();
			Resolve<LevelInitializer>().LoadLevel(Example.Host.DebugScene);
			// 20f is passed to Run here for the scene load.
			Assert.True(Run(() => Me != null && !Gui.IsLoading, 20f));
			return Object.FindObjectOfType<DebugGameMode>();
		}

		[Fact]
		public void DebugSceneJoinsAOneSeatRoom()
		{
			var mode = OpenDebugScene();
			Assert.True(mode.GetComponent<ConnectAndJoinDebugScene>().started);
			Assert.Equal(1, PhotonNetwork.room.MaxPlayers);
			// The log shows that PUN's random join failed and a room was created, yet the room
			// ends up with one seat.
			Assert.Contains("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);", Log);
		}

		[Fact]
		public void SpawnPointsByTeamAndTheCarsOwnForceField()
		{
			OpenDebugScene();
			var spawns = Resolve<SpawnPoints>();

			// Team.Red resolves to the "Alpha 0" point. Team.None has no entry, so the lookup
			// throws KeyNotFoundException.
			Assert.Equal("Alpha 0", spawns.GetSpawnPoint(Team.Red, 0).name);
			Assert.Equal("Beta 0", spawns.GetSpawnPoint(Team.Beta, 0).name);
			Assert.Throws<KeyNotFoundException>(() => spawns.GetSpawnPoint(Team.None, 0));
			var hitBox = Me.damageable.hitBox;
			// My hit box ignores the Alpha force field but still collides with the Beta one.
			Assert.True(Physics.GetIgnoreCollision(hitBox, spawns.ForceFields.Single(f => f.Team == Team.Alpha).ForceField));
			Assert.False(Physics.GetIgnoreCollision(hitBox, spawns.ForceFields.Single(f => f.Team == Team.Beta).ForceField));
		}

		[Fact]
		public void UnitIdsAndTeamsFromTheScoreboard()
		{
			OpenDebugScene();
			// The scoreboard puts me on Beta, and the player's team property follows it.
			Scoreboard(Unit(PhotonNetwork.player.ID, Team.Beta));

			Assert.Equal(Team.Beta, PhotonNetwork.player.GetTeam());
			// View id 2001 maps to unit 2, while 12 stays 12.
			Assert.Equal(2, UnitIdUtils.GetUnitId(2001));
			Assert.Equal(12, UnitIdUtils.GetUnitId(12));
		}

		[Fact]
		public void PresetPlacesInertBotsAtHalfHealthAndTimesTheirDestruction()
		{
			var mode = OpenDebugScene();
			Assert.Equal(GameMode.DebugScene, GameModePicker.GameMode);
			Assert.False(Hud.statsButton.activeSelf);

			// The preset's vertical button spawns two bots whose VehicleBotInput is disabled.
			Engine.ClickGui(mode.botSpawnPresets[0].verticalName);
			Assert.True(Run(() => Part<List<GameObject>>(mode, "bots").Count == 2
				&& Part<List<GameObject>>(mode, "bots").All(b => b.GetComponent<VehicleBotInput>() != null && !b.GetComponent<VehicleBotInput>().enabled)));
			var bots = Part<List<GameObject>>(mode, "bots").Select(b => b.GetComponent<CarScript>()).ToList();
			// Each bot starts at half health, compared to three decimal places.
			Assert.All(bots, b => Assert.Equal(0.5f, b.damageable.hitpoints / b.damageable.maxHitpoints, 3));
			var spot = bots[0].transform.position;
			// With input off, the bot does not move more than 0.01 over 30 frames.
			Frames(30);
			Assert.True(Vector3.Distance(spot, bots[0].transform.position) < 0.01f);

			// The timer runs once my car opens fire on them.
			Assert.True(Run(() => Part<float>(mode, "destructionTimer") > 0f));
			// Drawn again and again, the timer's background is made once.
			var onGui = typeof(DebugGameMode).GetMethod("OnGUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			// The id the next new texture should get is noted before five OnGUI calls. A fresh
			// texture still getting that id shows that OnGUI created no textures.
			int next = new Texture2D(1, 1).GetInstanceID() + 1;
			for (int i = 0; i < 5; i++) onGui.Invoke(mode, null);
			Assert.Equal(next, new Texture2D(1, 1).GetInstanceID());
		}

		/// <summary>A position update for the car, as a remote client's OnPhotonSerializeView sends it, lag seconds old.</summary>
		static void Receive(RigidbodyView view, Vector3 position, Vector3 angularVelocity, bool teleport, float lag)
		{
			// The values are in the order the view reads them: position, rotation, velocity
			// (zero), angular velocity and the teleport flag. The false argument makes the stream
			// a reading stream.
			var stream = new PhotonStream(false, new object[] { position, Quaternion.identity, Vector3.zero, angularVelocity, teleport });
			// The send time is now minus lag in milliseconds; for a lag of 0.5 that is 500 ms
			// earlier.
			view.OnPhotonSerializeView(stream, new PhotonMessageInfo(null, (int)(PhotonNetwork.time * 1000) - (int)(lag * 1000), view.photonView));
		}

		[Fact]
		public void FarUpdateSpringsTheStoppedCarOverAndTeleportSnaps()
		{
			var mode = OpenDebugScene();
			Engine.ClickGui(mode.botSpawnPresets[0].horizontalName);
			Assert.True(Run(() => Part<List<GameObject>>(mode, "bots").Count == 2));
			var bot = Part<List<GameObject>>(mode, "bots")[0].GetComponent<CarScript>();
			Frames(30);
			var view = bot.GetComponent<RigidbodyView>();
			var body = bot.GetComponent<Rigidbody>();
			// The update puts the car 8 m to the side of where it stands.
			var target = body.position + new Vector3(8, 0, 0);

			Receive(view, target, new Vector3(0, 1, 0), false, 0.5f);
			// The hit box stays off while the car catches up with the update.
			Assert.False(bot.damageable.hitBox.enabled);
			// 1 rad/s for half a second turns the expected heading by about 28.6 degrees.
			Assert.Equal(28.6f, Part<Quaternion>(view, "networkRotation").eulerAngles.y, 0);
			// The bot reports no speed (the debug scene holds it still), yet it slides over.
			Assert.True(Run(() => bot.damageable.hitBox.enabled, 5f));
			// When the hit box is back on, the car is within 0.5 of the target.
			Assert.True(Vector3.Distance(target, body.position) <= 0.5f);

			var far = target + new Vector3(0, 0, 50);
			// A teleport puts the car exactly on the new spot, even 50 m away with no lag.
			Receive(view, far, Vector3.zero, true, 0f);
			Assert.Equal(far, body.position);
		}

		[Fact]
		public void RoundBannerShowsTheDefeatThenTheScore()
		{
			OpenDebugScene();
			var banner = Part<RoundResultsAnimation.RoundResultsAnimation>(Object.FindObjectOfType<RoundResultsAnimation.RoundResultsTestScript>(), "_roundResultsAnimation");

			// F6 is held for one frame and then released.
			Engine.SetKey(KeyCode.F6, true);
			Frames(1);
			Engine.SetKey(KeyCode.F6, false);
			Assert.True(banner.gameObject.activeSelf);
			Assert.Equal("Defeat", Part<Text>(banner, "_text").text);
			Assert.Equal(Color.red, Part<Graphic>(banner, "_background").color);
			// The animation's keyframe.
			banner.ShowSecondMessage();
			Assert.Equal("Green 0 : 1 Red", Part<Text>(banner, "_text").text);
		}

		[Fact]
		public void PunHelpersInstantiateKeepTheScoreAndIndexThePlayers()
		{
			OpenDebugScene();
			// The helper components sit on a fresh object inside the joined room.
			var helpers = new GameObject("PunHelpers", typeof(PlayerRoomIndexing), typeof(PointedAtGameObjectInfo));
			var spawner = helpers.AddComponent<OnJoinedInstantiate>();
			spawner.PrefabsToInstantiate = new[] { Resources.Load<GameObject>("pickable_heal") };
			spawner.SpawnPosition = helpers.transform;

			// The spawner places the heal pickup 2 units from the spawn transform, and my client
			// owns it.
			spawner.OnJoinedRoom();
			var crate = PickupItem.AllPickupItems.Single();
			Assert.Equal(2f, Vector3.Distance(helpers.transform.position, crate.transform.position), 3);
			Assert.True(crate.photonView.isMine);

			// SetScore followed by AddScore stores 5 + 2 = 7 in the player's "score" property.
			PhotonNetwork.player.SetScore(5);
			PhotonNetwork.player.AddScore(2);
			Assert.Equal(7, PhotonNetwork.player.CustomProperties["score"]);
			Assert.Equal(0, PhotonNetwork.player.GetRoomIndex());
			Frames(1);
			// One frame lets the helpers update before the error check.
			NoErrors();
		}
	}
}
