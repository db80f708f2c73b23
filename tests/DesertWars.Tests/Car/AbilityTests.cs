/*
 * Drives a battle frame by frame and checks each car ability against concrete numbers: crate
 * pulling, healing, rage damage, invisibility, slowing, timed pickups and HUD effect icons. Each
 * test sets up a battle, calls HoldFire, spawns or swaps cars with Bot and Swap, and places them
 * by writing transform positions. It then advances with Frames and asserts on effects, hitpoints,
 * DamageKoeff or renderer state. Several tests end with NoErrors.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>The cars' abilities, effects and pickups.</summary>
	public class AbilityTests : CarTest
	{
		[Fact]
		public void PolicePullsCratesAndKeepsItsMagnetAfterDying()
		{
			Battle();
			HoldFire();
			var police = Swap("Police", Me.Team);
			var crate = PickupItem.AllPickupItems.First();
			// The crate's start is recorded before the police car is put 10 units to its right, so
			// an x gain above 1 after three frames shows the crate was pulled toward it.
			var start = crate.transform.position;
			police.transform.position = start + Vector3.right * 10;
			Frames(3);
			Assert.True(crate.transform.position.x - start.x > 1);
			Assert.True(police.aura.transform.GetChild(0).gameObject.activeSelf);

			// A 1000-point hit followed by 30 * 10 + 5 = 305 frames must leave the car alive again
			// and still carrying Magnet.
			Hit(police, Me, 1000);
			Frames(30 * 10 + 5);
			Assert.True(police.damageable.isAlive);
			Assert.NotNull(police.GetEffect(EffectType.Magnet));
			NoErrors();
		}

		[Fact]
		public void AmbulanceHealsHurtAlliesNearIt()
		{
			Battle();
			HoldFire();
			var ambulance = Bot("Ambulance", Me.Team);
			// Me takes 100 points from the first bot of the other team; the ambulance 5 units away
			// must bring it to 210 within 32 frames.
			Hit(Me, Bots.First(b => b.Team != Me.Team), 100);
			ambulance.transform.position = Me.transform.position + Vector3.right * 5;
			Frames(32);
			Assert.Equal(210, Me.damageable.hitpoints);
			Assert.NotNull(Me.GetEffect(EffectType.Repair));
			Assert.NotNull(ambulance.GetEffect(EffectType.FriendRegen));
		}

		[Fact]
		public void RollsRoyceHitsHarderTheMoreItIsHurt()
		{
			Battle(wins: 0);
			HoldFire();
			var rolls = Bot("RollsRoyce", Other(Me.Team));
			// 0.4 * 390 = 156 hitpoints; the expected factor 1 / 1.5 + 0.6 is about 1.267,
			// compared to 3 decimal places.
			rolls.damageable.hitpoints = 0.4f * 390;
			Frames(1);
			// Its noob-scaled base (1 / 1.5) plus 60 % of the rage factor.
			Assert.Equal(1 / 1.5f + 0.6f, rolls.WeaponController.DamageKoeff, 3);
			Assert.NotNull(rolls.GetEffect(EffectType.Rage));
		}

		[Fact]
		public void IdleMiniCooperWithNoScoreTurnsInvisible()
		{
			Battle();
			HoldFire();
			var enemy = Swap("MiniCooper", Other(Me.Team));
			var ally = Bot("MiniCooper", Me.Team, 2);
			// Both weapon controllers are off so neither car fires during the 300 frames; only the
			// enemy hides its renderers and health bar and drops out of Me's targeting, while the
			// ally just gets the Invisible effect and its visual.
			enemy.WeaponController.enabled = ally.WeaponController.enabled = false;
			Frames(30 * 10);
			Assert.True(enemy.IsInvisible);
			Assert.All(enemy.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
			Assert.False(Part<Widget3dSpawner>(enemy, "_healthbarSpawner").Widget.activeSelf);
			Assert.False(Me.targetSelector.IsVisible(enemy));
			Assert.NotNull(ally.GetEffect(EffectType.Invisible));
			Assert.True(ally.GetComponentInChildren<CarInvisibilityEffect>().transform.GetChild(0).gameObject.activeSelf);

			// Carrying a crate shows it again.
			var board = Resolve<ScoreboardStateHolder>().State;
			// The scoreboard row is found by matching UnitId to the car's ViewId, and the edited
			// state is fed back as a server message.
			board.Players.First(p => p.UnitId == enemy.ViewId).Items.Add(1);
			Server(new DesertWarsServerMessage { ScoreboardState = board });
			Frames(1);
			Assert.False(enemy.IsInvisible);
			Assert.True(enemy.transform.Find("MiniCooper").GetComponent<Renderer>().enabled);
			NoErrors();
		}

		[Fact]
		public void BoomboxSlowsEnemiesNearIt()
		{
			Battle();
			HoldFire();
			// Top speed is captured before any effect so the end of the test can check it comes
			// back.
			float top = Me._vehicleController.MaxSpeedForward;
			var golf = Bot("Golf", Other(Me.Team));
			// A Golf at the same spot first shows that nearness alone gives no Slow; only the
			// Boombox causes it.
			golf.transform.position = Me.transform.position + Me.transform.forward * 5;
			Frames(2);
			Assert.Null(Me.GetEffect(EffectType.Slow));

			var boombox = Bot("Boombox", Other(Me.Team));
			boombox.transform.position = Me.transform.position + Me.transform.forward * 5;
			// The speed of 20 set here is above the slowed cap of 12 checked below.
			Me.GetComponent<Rigidbody>().velocity = Me.transform.forward * 20;
			Frames(2);
			Assert.NotNull(Me.GetEffect(EffectType.Slow));
			Assert.Equal(12, Me._vehicleController.MaxSpeedForward);
			Assert.Equal(1, Me._vehicleController.brakeInput);

			// Moving the boombox 100 units away must end Slow within one frame and restore the
			// captured top speed.
			boombox.transform.position += Vector3.right * 100;
			Frames(1);
			Assert.Null(Me.GetEffect(EffectType.Slow));
			Assert.Equal(top, Me._vehicleController.MaxSpeedForward);
		}

		[Fact]
		public void EffectsShowOnTheHudAndPickupsBoostHealOrShield()
		{
			Battle(wins: 0);
			HoldFire();
			var played = new System.Collections.Generic.List<string>();
			MasterAudio.Played += played.Add;
			// The try/finally removes the handler even if AddEffect throws, so MasterAudio.Played
			// keeps no reference to this test's list.
			try { Me.AddEffect(EffectType.Fire); }
			finally { MasterAudio.Played -= played.Add; }
			Assert.Contains("Fire", played);
			Assert.Contains(Hud.GetComponentsInChildren<EffectIcon>(), i => i.effect != null && i.effect.type == EffectType.Fire);
			Frames(1);
			Assert.True(Me.burnPoint.GetChild(0).gameObject.activeSelf);

			var ally = Bot("Golf", Me.Team);
			// A Damage pickup raises DamageKoeff to 2 at once and it falls back to 1.5 after 305
			// frames.
			ally.OnPickUp(PickableType.Damage);
			Assert.Equal(2f, ally.WeaponController.DamageKoeff, 3);
			Frames(30 * 10 + 5);
			Assert.Equal(1.5f, ally.WeaponController.DamageKoeff, 3);

			// Me hits itself for 100 first; a Barrier pickup must give 15 barrier points and a
			// Health pickup must bring hitpoints to 260.
			Hit(Me, Me, 100);
			Me.OnPickUp(PickableType.Barrier);
			Assert.Equal(15, Me.damageable.barierPoints);
			Me.OnPickUp(PickableType.Health);
			Assert.Equal(260, Me.damageable.hitpoints);
		}
	}
}
