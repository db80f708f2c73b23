/*
 * Checks what follows a hit, a heal, a push, a burn or a death on the local car and its foes. The
 * asserts show the order of Hit's arguments as target, attacker, amount: Hit(Me, Foe, 50) leaves
 * Me at 250 of 300. After each action the tests step frames at 30 a second. They then read
 * hitpoints, effects, HUD texts and the counts kept by the battle result, the scoreboard and the
 * statistics module. Damage through ApplyDamage is gathered and reported a frame later, while a
 * Hit is read at once, so frames are stepped only where the gathering matters.
 */
using System.Linq;
using AlteDex;
using LordaraLib.SharedLogic.Modules;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>Hits, heals, forces, deaths and respawns, and what they show and count.</summary>
	public class CombatTests : CarTest
	{
		/// <summary>
		/// The car is looked up again on every use, so tests keep it in a local when they need the
		/// same car across a hit.
		/// </summary>
		CarScript Foe { get { return Bots.First(b => b.Team != Me.Team); } }

		[Fact]
		public void HitsShowOnTheHudShakeTheCameraAndCountAsDamageDealt()
		{
			Battle();
			HoldFire();
			Hit(Me, Foe, 50);
			Frames(1);
			// 300 less the 50 hit.
			Assert.Equal("250", Text(Hud, "_currentHealth"));
			// The shake moves the camera away from its resting local position.
			Assert.NotEqual(Vector3.zero, CameraShakeRandom.instance.transform.localPosition);

			var foe = Foe;
			Hit(foe, Me, 30);
			// Damage that Me deals counts in the battle result.
			Assert.Equal(30, Resolve<BattleResultsCollector>().BattleResult.Damage);
			// A floating "30" is shown on an active text.
			Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshProUGUI>(), t => t.text == "30" && t.gameObject.activeInHierarchy);
			NoErrors();
		}

		[Fact]
		public void DamageIsGatheredBeforeItIsSentAndTheBarrierTakesItFirst()
		{
			Battle();
			HoldFire();
			var foe = Foe;
			// -1 marks that OnDamage has not fired yet.
			int reported = -1;
			Me.damageable.OnDamage += (id, amount) => reported = (int)amount;
			for (int i = 0; i < 2; i++)
				Me.damageable.ApplyDamage(foe.ViewId, 2);
			// Two hits of 2 and three frames pass, yet nothing is reported.
			Frames(3);
			Assert.Equal(-1, reported);
			Me.damageable.ApplyDamage(foe.ViewId, 2);
			Frames(1);
			// The third hit and one frame report the sum, 2 + 2 + 2 = 6, and 300 - 6 = 294.
			Assert.Equal(6, reported);
			Assert.Equal(294, Me.damageable.hitpoints);

			Me.damageable.barierPoints = 50;
			// A 40 hit into a barrier of 50 leaves the barrier at 10 and reports 0 as damage.
			Hit(Me, foe, 40);
			Assert.Equal(0, reported);
			Assert.Equal(10, Me.damageable.barierPoints);
			// Against the 10 left, a 60 hit has 10 absorbed and 50 passed through, so 294 - 50 =
			// 244.
			Hit(Me, foe, 60);
			Assert.Equal(50, reported);
			Assert.Equal(244, Me.damageable.hitpoints);
			// The attacker's view id is recorded first in the damager list.
			Assert.Equal(foe.ViewId, Me.damageable.damagerInfos[0].damagerViewId);
		}

		[Fact]
		public void NewPlayersTakeLessFromOthers()
		{
			Battle(wins: 0);
			HoldFire();
			var foe = Foe;
			// A first battle: a hit above the hitpoints left is dropped, others scale with health and are halved.
			Hit(Me, foe, 400);
			Assert.Equal(300, Me.damageable.hitpoints);
			// At full health, 100 is scaled by 300 / 300 = 1 and halved to 50.
			Hit(Me, foe, 100);
			Assert.Equal(250, Me.damageable.hitpoints);
			// Under a fifth of the health nothing lands.
			Me.damageable.hitpoints = 50;
			// 50 is a sixth of 300, under the 60 that makes a fifth, so a 40 hit is ignored.
			Hit(Me, foe, 40);
			Assert.Equal(50, Me.damageable.hitpoints);
		}

		[Fact]
		public void HealingStopsAtFullHealthAndShowsTheRepair()
		{
			Battle();
			HoldFire();
			Hit(Me, Foe, 20);
			float healed = 0;
			Me.damageable.OnHeal += (id, amount) => healed = amount;
			// At 280, a heal of 30 stops at 300, so OnHeal reports the 20 actually given.
			Me.damageable.Heal(Me.ViewId, 30);
			Assert.Equal(300, Me.damageable.hitpoints);
			Assert.Equal(20, healed);
			// The Repair effect shows after the heal and is gone 50 frames later.
			Assert.NotNull(Me.GetEffect(EffectType.Repair));
			Frames(50);
			Assert.Null(Me.GetEffect(EffectType.Repair));
		}

		[Fact]
		public void ForcesPushTheBodyAndNapalmBurnsOverTime()
		{
			Battle();
			HoldFire();
			var body = Me.GetComponent<Rigidbody>();
			// A small push upward plus an explosion from just behind must leave the car moving up
			// and forward one frame later.
			Me.damageable.AddForceAtPosition(Vector3.up * 0.1f, Me.transform.position);
			Me.damageable.AddExplosionForce(50, Me.transform.position - Me.transform.forward, 10);
			Frames(1);
			Assert.True(body.velocity.y > 0 && Vector3.Dot(body.velocity, Me.transform.forward) > 0);

			// ApplyDOT with 10 and 3 starts NapalmDOT. After 100 frames, about 3.3 s, the effect
			// has ended, and the range around 270 fits 30 taken in all.
			Me.damageable.ApplyDOT(Foe.ViewId, 10, 3);
			Assert.NotNull(Me.GetEffect(EffectType.NapalmDOT));
			Frames(100);
			Assert.Null(Me.GetEffect(EffectType.NapalmDOT));
			Assert.InRange(Me.damageable.hitpoints, 269, 272);
		}

		[Fact]
		public void KillingADestroyerCountsTheKillAndItsBombHitsWhoIsNear()
		{
			Battle();
			HoldFire();
			var foe = Foe;
			// Kills are read before and after, so kills from earlier do not matter.
			int kills = State<GameStatisticModuleState>(Resolve<GameStatisticsModule>()).Kills;
			Hit(foe, Me, 1000);
			Assert.False(foe.damageable.isAlive);
			Assert.Equal(kills + 1, State<GameStatisticModuleState>(Resolve<GameStatisticsModule>()).Kills);
			Assert.True(Run(() => Resolve<ScoreboardStateHolder>().State.Players.Any(p => p.UnitId == PhotonNetwork.player.ID && p.Kills == 1)));
			// The death particle system plays at once.
			Assert.True(Part<ParticleSystem>(foe.damageable, "_deathEffect").isPlaying);
			Frames(75);
			// 75 frames, 2.5 s, later, the wreck has no vertical speed and its gravity is off.
			Assert.Equal(0, foe.GetComponent<Rigidbody>().velocity.y);
			Assert.False(foe.GetComponent<Rigidbody>().useGravity);

			var destroyer = Swap("Destroyer", Other(Me.Team));
			// The destroyer's weapon is off, so only its bomb can hurt Me.
			destroyer.WeaponController.enabled = false;
			// It is placed 15 m from Me along world forward, near enough for the bomb to reach.
			destroyer.transform.position = Me.transform.position + Vector3.forward * 15;
			Hit(destroyer, Me, 1000);
			var bomb = Object.FindObjectOfType<DestroyerBomb>();
			// The bomb left at the destroyer's death carries 117 damage.
			Assert.Equal(117, bomb.Damage, 3);
			// Me is untouched for 58 frames. By frame 62 the bomb has gone off for 117, leaving
			// 300 - 117 = 183, and the bomb object is gone.
			Frames(58);
			Assert.Equal(300, Me.damageable.hitpoints);
			Frames(4);
			Assert.Equal(183, Me.damageable.hitpoints);
			Assert.True(Object.FindObjectOfType<DestroyerBomb>() == null);
			NoErrors();
		}

		[Fact]
		public void DeadPlayerWatchesAnAllyAndRespawnsAtTheSpawnPoint()
		{
			Battle();
			HoldFire();
			Hit(Me, Foe, 1000);
			// Dying opens the respawn screen and lights the effect under the burn point.
			Assert.True(Gui.TopDialog is RespawnScreen);
			Assert.True(Me.burnPoint.GetChild(0).gameObject.activeInHierarchy);
			Assert.Equal(1, Resolve<BattleResultsCollector>().BattleResult.Deaths);
			// After 80 frames the camera follows a living ally instead of Me.
			Frames(80);
			var watched = Me.CameraController.target.GetComponent<CarScript>();
			Assert.True(watched != Me && watched.Team == Me.Team);

			// The car is moved 30 to the side, so the respawn must bring it back.
			Me.transform.position += Vector3.right * 30;
			// Eight seconds at 30 frames a second cover the wait before the respawn.
			Frames(30 * 8);
			Assert.True(Me.damageable.isAlive);
			Assert.Equal(300, Me.damageable.hitpoints);
			// The car is back within 0.1 of its team's spawn point 0. The camera is on it again,
			// the screen has closed and the fire is out.
			Assert.True(Vector3.Distance(Me.transform.position, Resolve<SpawnPoints>().GetSpawnPoint(Me.Team, 0).position) < 0.1f);
			Assert.Equal(Me.transform, Me.CameraController.target);
			Assert.True(Run(() => !Gui.Get<RespawnScreen>().gameObject.activeSelf));
			Assert.False(Me.burnPoint.GetChild(0).gameObject.activeInHierarchy);
			NoErrors();
		}

		[Fact]
		public void RammingAnEnemyDamagesItAndThrowsSparks()
		{
			Battle();
			// Not a Hummer: its Invincibility effect keeps it from taking damage.
			var foe = Swap("MiniCooper", Other(Me.Team));
			HoldFire();
			foe.transform.position = Me.transform.position + Me.transform.forward * 4;
			// Me drives at 20 m/s towards a foe 4 m ahead.
			Me.GetComponent<Rigidbody>().velocity = Me.transform.forward * 20;
			Frames(1);
			var hitBox = foe.damageable.hitBox;
			float hp = foe.damageable.hitpoints;
			// The collision carries a relative velocity of 20 m/s back along Me's forward and a
			// contact on the foe's hit box, and is raised on Me as OnCollisionEnter.
			var ram = new Collision(hitBox, -Me.transform.forward * 20, new ContactPoint(hitBox.transform.position, -Me.transform.forward));
			Raise(Me.gameObject, "OnCollisionEnter", ram);
			Frames(3);
			// 20 m/s into the contact x 300 HP / 200 x ram factor 1.
			Assert.Equal(hp - 30, foe.damageable.hitpoints, 1);
			// The sparks come from the shared GeneratedPool.
			Assert.Contains(F3DPoolManager.Pools["GeneratedPool"].GetComponentsInChildren<ParticleSystem>(), p => p.name.StartsWith("CarSparks"));
			NoErrors();
		}
	}
}
