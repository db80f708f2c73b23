/*
 * Checks how crates are picked up, dropped back, lost when their carrier dies, and shown and sent
 * each frame. Cars reach crates by OnTriggerEnter raised on the crate with the car's hit box. The
 * server adds crates and scoreboard states by messages. Pickups count in the battle result and on
 * the scoreboard, and a car's flags go out through OnPhotonSerializeView and are read back by a
 * remote car. The static event hook and the local player are put back in finally blocks, so later
 * tests see them as before.
 */
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>Crates collected, dropped and carried, and what the car shows and sends of them each frame.</summary>
	public class PickupTests : CarTest
	{
		/// <summary>
		/// Returns the first crate of a type. The tests rely on the battle holding one of each type
		/// they ask for.
		/// </summary>
		static PickupItem Crate(PickableType type) { return PickupItem.AllPickupItems.First(p => p._pickableType == type); }

		[Fact]
		public void DrivingIntoACrateCollectsItUnlessANewPlayersEnemyCarriesEnough()
		{
			// Against a player with no wins, an enemy already carrying 3 cannot take a Barrier
			// crate.
			Battle(wins: 0);
			HoldFire();
			var enemy = Bots.First(b => b.Team != Me.Team);
			enemy.CurrScore = 3;
			var refused = Crate(PickableType.Barrier);
			Raise(refused.gameObject, "OnTriggerEnter", enemy.damageable.hitBox);
			Frames(2);
			Assert.False(refused.isPickedUp);

			var crate = Crate(PickableType.Damage);
			// -2 marks that PickedUp has not fired yet.
			int picked = -2;
			System.Action<int> onPicked = id => picked = id;
			PickupItem.PickedUp += onPicked;
			// PickedUp is static, so the handler is removed in finally.
			try { Raise(crate.gameObject, "OnTriggerEnter", Me.damageable.hitBox); }
			finally { PickupItem.PickedUp -= onPicked; }
			// The event reports the crate's spawn point id.
			Assert.Equal(crate.spawnPointId, picked);
			Frames(1);
			Assert.NotNull(Me.GetEffect(EffectType.ExtraDamage));
			Assert.Equal(1, Resolve<BattleResultsCollector>().BattleResult.Collected);
			// The model hides on pickup. 47 frames later, about 1.6 s, the crate object is
			// inactive and listed in DisabledPickupItems.
			Assert.False(Part<GameObject>(crate, "_model").activeSelf);
			Frames(47);
			Assert.False(crate.gameObject.activeSelf);
			Assert.Contains(crate, PickupItem.DisabledPickupItems);
			// A team deathmatch brings no crate back.
			crate.Drop(Vector3.zero);
			Frames(1);
			Assert.False(crate.gameObject.activeSelf);
			NoErrors();
		}

		[Fact]
		public void CratesLieAtTheirPointsAndTheMasterDropsOneBackWithAHop()
		{
			// In Grab Points the crates lie at the mode's cube spawn points.
			Battle(GameMode.GrabPoints);
			Frames(30);
			var points = Part<CubeSpawnPoint[]>(Mode, "_cubeSpawnPoints");
			// Each crate lies on the point its spawnPointId indexes.
			Assert.All(PickupItem.AllPickupItems, c => Assert.Equal(points[c.spawnPointId].transform.position, c.transform.position));
			var crate = Crate(PickableType.Barrel);
			// The Barrel is made inactive first, then dropped back at (5, 0, 5).
			crate.gameObject.SetActive(false);
			crate.Drop(new Vector3(5, 0, 5));
			Frames(2);
			var body = crate.GetComponent<Rigidbody>();
			Assert.True(crate.gameObject.activeSelf);
			// An impulse of about 1000 up and 330..660 sideways (in any direction): a hop that lands near by.
			Assert.InRange(body.velocity.y * body.mass, 700, 1150);
			Assert.InRange(new Vector2(body.velocity.x, body.velocity.z).magnitude * body.mass, 320, 670);
			// Once grounded, the crate rests at y 0, within 0.5 to 5 m of the drop point.
			Assert.True(Run(() => crate.IsGrounded()));
			Assert.Equal(0f, crate.transform.position.y);
			Assert.InRange(Vector3.Distance(crate.transform.position, new Vector3(5, 0, 5)), 0.5f, 5f);
		}

		[Fact]
		public void KillingACrateCarrierDropsItsCratesAndCountsThemSmashed()
		{
			Battle(GameMode.GrabPoints);
			HoldFire();
			var carrier = Bots.First(b => b.Team != Me.Team);
			// The server adds a Barrel at spawn point 7, which makes two crates.
			Server(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { PickupSpawnpointId = 7, Type = PickableType.Barrel } });
			var crates = PickupItem.AllPickupItems.ToList();
			Assert.Equal(2, crates.Count);
			foreach (var crate in crates)
				Raise(crate.gameObject, "OnTriggerEnter", carrier.damageable.hitBox);
			// Both crates count in the carrier's score and in its scoreboard items.
			Frames(50);
			Assert.Equal(2, carrier.CurrScore);
			Assert.Equal(2, Resolve<ScoreboardStateHolder>().State.Players.First(p => p.UnitId == carrier.ViewId).Items.Count);

			// Killing the carrier brings both crates back, counts 2 smashed boxes and empties
			// every scoreboard item list.
			Hit(carrier, Me, 1000);
			Frames(2);
			Assert.All(crates, c => Assert.True(c.gameObject.activeSelf));
			Assert.Equal(2, Part<int>(Resolve<BattleResultsCollector>(), "_smashedBoxes"));
			Assert.True(Run(() => Resolve<ScoreboardStateHolder>().State.Players.All(p => p.Items.Count == 0)));
			NoErrors();
		}

		[Fact]
		public void EachFrameTheCarShowsItsScoreAmmoAndEffectsAndSendsItsFlags()
		{
			Battle(GameMode.GrabPoints);
			HoldFire();
			var enemy = Bots.First(b => b.Team != Me.Team);
			var board = Resolve<ScoreboardStateHolder>().State;
			// Four items are added to the enemy's row, and the board is sent back as a server
			// message.
			board.Players.First(p => p.UnitId == enemy.ViewId).Items.AddRange(new[] { 1, 2, 3, 4 });
			Server(new DesertWarsServerMessage { ScoreboardState = board });
			Assert.Equal(4, enemy.CurrScore);
			// The health bar shows the score after a cubes sprite.
			Assert.Equal("<sprite name=cubes>4", Text(Part<Widget3dSpawner>(enemy, "_healthbarSpawner").Widget.GetComponent<HealthBar>(), "_scores"));

			Me.WeaponController.ammo = 5;
			Frames(1);
			Assert.Equal(10, Part<GameObject[]>(TargetArea.instance, "_ammoBars").Count(b => b.activeSelf));
			Assert.Equal(0.3f, Part<Image>(TargetArea.instance, "_ammo").fillAmount, 3);

			Me.AddEffect(EffectType.Fire);
			Me.WeaponController.targetCar = enemy;
			// A writing stream records what the car sends.
			var stream = new PhotonStream(true, null);
			Me.OnPhotonSerializeView(stream, new PhotonMessageInfo(PhotonNetwork.player, 0, Me.PhotonView));
			var sent = Part<System.Collections.Generic.List<object>>(stream, "m_Written").ToArray();
			// The values are sent in this order: true for the Fire effect just added, false for
			// the next flag, then the target car's view id.
			Assert.Equal(new object[] { true, false, enemy.ViewId }, sent);

			var puppet = Remote("Sedan", Me.Team);
			// A reading stream over the same values feeds a remote car of Me's team. It then aims
			// at the same enemy and shows the fire effect.
			puppet.OnPhotonSerializeView(new PhotonStream(false, sent), new PhotonMessageInfo(PhotonNetwork.player, 0, puppet.PhotonView));
			Sync(puppet);
			Frames(1);
			Assert.Same(enemy, puppet.WeaponController.targetCar);
			Assert.True(puppet.burnPoint.GetChild(0).gameObject.activeSelf);
		}

		[Fact]
		public void AGlowingCrateTakenByAPlayerWhoLeftGivesMyLaterRequestNothing()
		{
			Battle();
			HoldFire();
			var crate = Crate(PickableType.Damage);
			// The Damage crate is turned into a MULTIKILL crate.
			crate._pickableType = PickableType.MULTIKILL;
			var other = Remote("Sedan", Other(Me.Team));
			int otherId = other.ViewId;
			// The other car is destroyed, and its view id is kept.
			Object.Destroy(other.gameObject);
			Frames(1);

			Raise(crate.gameObject, "OnTriggerEnter", Me.damageable.hitBox);
			// The other player's request reaches the room before mine, its car already gone.
			crate.PunPickup(otherId, new PhotonMessageInfo(new PhotonPlayer(false, 2, "Other"), 0, crate.photonView));
			// The crate ends up picked, yet no collected crate counts for me.
			Assert.True(crate.isPickedUp);
			Frames(2);
			Assert.Equal(0, Resolve<BattleResultsCollector>().BattleResult.Collected);
			NoErrors();
		}

		[Fact]
		public void ACarrierLeavingWhileIHaveNoCarDropsItsCrates()
		{
			Battle(GameMode.GrabPoints, wins: 2);
			HoldFire();
			var carrier = Bots.First(b => b.Team != Me.Team);
			var crate = Crate(PickableType.Barrel);
			Raise(crate.gameObject, "OnTriggerEnter", carrier.damageable.hitBox);
			Frames(50);

			var me = Me;
			// There is no local car while the carrier is destroyed. The real one is put back in
			// finally.
			CarScript.Player = null;
			try { PhotonNetwork.Destroy(carrier.gameObject); Frames(2); }
			finally { CarScript.Player = me; }
			// The carrier's crate is active again.
			Assert.True(crate.gameObject.activeSelf);
			NoErrors();
		}
	}
}
