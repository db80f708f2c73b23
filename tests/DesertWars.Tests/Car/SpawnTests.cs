/*
 * Checks how cars are created and set up as they join a battle. Bot makes a bot of a car type on a
 * team at a spawn index, and Remote makes a car that is not driven here. The local car Me comes
 * from the battle's CarState. The tests read hitpoints, damage factors, barrier caps, components
 * and widgets to tell local, bot and remote cars apart. They step frames at 30 a second for
 * regeneration and the input timers. The last two tests check that bot loadouts stay in the tier's
 * level range and in the rarities the tier weighs.
 */
using System.Linq;
using AlteDex;
using EVP;
using LordaraLib.QualitySwitcher;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>Cars joining a battle: built from their state, placed, and set up for who drives them.</summary>
	public class SpawnTests : CarTest
	{
		[Fact]
		public void BotIsBuiltFromItsStateAtItsSpawnPointWithTheNoobScaling()
		{
			Battle(wins: 0);
			// The match server's bots come in after the player's car: against a new player allies deal 1.5x, enemies 1/1.5.
			Assert.All(Bots, b => Assert.Equal(b._upgradeDef.DamageKoeff * (b.Team == Me.Team ? 1.5f : 1f / 1.5f), Part<float>(b, "_baseDamageKoeff"), 4));
			var enemy = Bot("Golf", Other(Me.Team), 1);

			// A bot is named BOT_ followed by its view id.
			Assert.Equal("BOT_" + enemy.ViewId, enemy.name);
			Assert.NotNull(enemy.transform.Find("Golf"));
			Assert.NotNull(enemy.WeaponController.transform.Find("Vulcan"));
			Assert.Equal(CarType.Golf, enemy.CarType);
			// A Golf has 300 HP, and its weapon has the enemy factor 1 / 1.5.
			Assert.Equal(300, enemy.damageable.hitpoints);
			Assert.Equal(1f / 1.5f, enemy.WeaponController.DamageKoeff, 4);
			// The bot is placed exactly on its team's spawn point 1, in position and rotation.
			var point = Resolve<SpawnPoints>().GetSpawnPoint(enemy.Team, 1);
			Assert.True(Vector3.Distance(point.position, enemy.transform.position) < 0.01f);
			Assert.Equal(point.rotation, enemy.transform.rotation);
			NoErrors();
		}

		[Fact]
		public void SnowmobileGetsItsBarrierCapOnTheFirstSpawn()
		{
			Battle();
			// 330 x 0.75 = 247.5, which the cap holds as 248.
			var sled = Bot("Snowmobile", Me.Team);
			// 330 HP x (0.5 base + 0.25 snowmobile).
			Assert.Equal(248f, sled.damageable.maxBarrier);
		}

		[Fact]
		public void EachDriverGetsTheirControls()
		{
			Battle();
			// The local car has the camera on it, standard input, its own selector and no brain.
			Assert.Equal(Me.transform, Me.CameraController.target);
			Assert.NotNull(Me.GetComponent<VehicleStandardInput>());
			Assert.Same(Me, Me.targetSelector.Owner);
			Assert.Null(Me.GetComponent<BotBrain>());

			var bot = Bots.First();
			// A bot has a brain, and its weapon knows it is a bot.
			Assert.NotNull(bot.GetComponent<BotBrain>());
			Assert.Same(bot, bot.targetSelector.Owner);
			Assert.True(bot.WeaponController.IsBot);

			// A remote car has no brain, controller, gravity or shadow. It still gets a health bar
			// aimed at itself, a target marker and an offscreen indicator.
			var enemy = Remote("Sedan", Other(Me.Team));
			Assert.Null(enemy.GetComponent<BotBrain>());
			Assert.False(enemy._vehicleController.enabled);
			Assert.False(enemy.GetComponent<Rigidbody>().useGravity);
			Assert.False(enemy.ShadowProjector.enabled);
			var bar = Part<Widget3dSpawner>(enemy, "_healthbarSpawner").Widget;
			Assert.Same(enemy, bar.GetComponent<AlignToWorldObject>().Target.GetComponentInParent<CarScript>());
			Assert.True(TargetMarker.TargetMarkers.ContainsKey(enemy));
			Assert.NotNull(Part<Widget3dSpawner>(enemy, "_targetOffscreenIndicatorSpawner").Widget);
			NoErrors();
		}

		[Fact]
		public void OnlyTheOwnerLetsGravityPullTheCar()
		{
			Battle();
			// On a remote car, setting useGravity on the controller does not reach the body.
			var puppet = Remote("Sedan", Me.Team).GetComponent<CarGravityController>();
			puppet.useGravity = true;
			Assert.True(puppet.useGravity);
			Assert.False(puppet.GetComponent<Rigidbody>().useGravity);
			// An ally's remote car gets no target marker widget.
			Assert.Null(Part<Widget3dSpawner>(puppet.GetComponent<CarScript>(), "_targetMarkerSpawner").Widget);

			var mine = Me.GetComponent<CarGravityController>();
			// The controller says no gravity while the body has it. A switch of master client
			// applies the controller's value to the body.
			mine.useGravity = false;
			Me.GetComponent<Rigidbody>().useGravity = true;
			mine.OnMasterClientSwitched(PhotonNetwork.player);
			Assert.False(Me.GetComponent<Rigidbody>().useGravity);
		}

		[Fact]
		public void HitPointsComeFromTheUpgradeAndRegenerateAfterTheCooldown()
		{
			Battle();
			HoldFire();
			var upgrade = Me._upgradeDef;
			Assert.Equal(upgrade.HitPoints, Me.damageable.hitpoints);
			Hit(Me, Bots.First(b => b.Team != Me.Team), 50);
			Assert.Equal(upgrade.HitPoints - 50, Me.damageable.hitpoints);

			// Three frames short of the cooldown, no health has come back.
			Frames((int)(upgrade.RegenCooldown * 30) - 3);
			Assert.Equal(upgrade.HitPoints - 50, Me.damageable.hitpoints);
			// 36 more frames put the check 33 frames, 1.1 s, past the cooldown, so one second of
			// regeneration has landed.
			Frames(36);
			Assert.Equal(upgrade.HitPoints - 50 + upgrade.RegenPerSecond, Me.damageable.hitpoints);
		}

		[Fact]
		public void LightsSmokeAndWheelsFollowTheCar()
		{
			Battle();
			var flares = Me.GetComponentInChildren<CarFlaresScript>();
			// Brake held for one frame lights every brake light.
			AxisTouchButton.ButtonStates["Brake"] = true;
			try { Frames(1); }
			finally { AxisTouchButton.ButtonStates["Brake"] = false; }
			Assert.All(Part<GameObject[]>(flares, "_brakeLights"), l => Assert.True(l.activeSelf));
			// The smoke thickens as the car speeds up, whichever way it heads.
			var smoke = Me.GetComponentInChildren<CarSmokeScript>();
			// The car is turned 90 degrees, so the smoke is checked away from the default heading.
			Me.transform.rotation = Quaternion.Euler(0, 90, 0);
			AxisTouchButton.ButtonStates["Accelerator"] = true;
			try { Frames(3); }
			finally { AxisTouchButton.ButtonStates["Accelerator"] = false; }
			Assert.Equal(1, smoke.Acc);

			// At quality choice 0, a remote car gets no smoke, and its wheel controller and wheel
			// colliders are off.
			Resolve<QualitySettingsManager>().SetQualityByUserChoice(0);
			var puppet = Remote("Sedan", Me.Team);
			Frames(1);
			Assert.Null(puppet.GetComponentInChildren<CarSmokeScript>());
			Assert.False(puppet.GetComponent<PuppetWheelsController>().enabled);
			Assert.All(puppet._vehicleController.wheels, w => Assert.False(w.wheelCollider.enabled));
		}

		[Fact]
		public void TouchButtonsDriveAndIdlingCountsTowardsTheAfkTimer()
		{
			Battle();
			var input = Me.GetComponent<VehicleStandardInput>();
			// Accelerator and Left give full throttle, full left steer of -1, and an inactivity
			// timer of 0.
			AxisTouchButton.ButtonStates["Accelerator"] = AxisTouchButton.ButtonStates["Left"] = true;
			try { Frames(2); }
			finally { AxisTouchButton.ButtonStates["Accelerator"] = AxisTouchButton.ButtonStates["Left"] = false; }
			Assert.Equal(1, Me._vehicleController.throttleInput);
			Assert.Equal(-1, Me._vehicleController.steerInput);
			Assert.Equal(0, input.InactivityTimer);

			// 30 idle frames add about one second.
			Frames(30);
			Assert.InRange(input.InactivityTimer, 0.9f, 1.1f);
		}

		[Fact]
		public void BotsGetTheirRigLoadoutsInTheTierAndPatrolPoints()
		{
			// The top of the shipped items: power 10, the top tier.
			Battle(car: new CarState { CarId = "Destroyer", UpgradeId = "Destroyer_2", MainWeaponId = "Laser", MainWeaponUpgradeId = "Laser_2" });
			// The arena has six patrol points.
			Assert.Equal(6, BotRandomPoint.BotRandomPoints.Count);
			var exp = Resolve<ExperienceModule>();
			var defs = Resolve<LordaraLib.SharedLogic.Definitions>();
			int min, max;
			// Each bot's car level plus weapon level must lie in the level range of the player's
			// tier.
			exp.TierToLevelRange(exp.Tier, out min, out max);
			foreach (var bot in Bots)
			{
				Assert.NotNull(bot.GetComponent<VehicleBotInput>());
				Assert.NotNull(bot.GetComponent<Seeker>());
				Assert.Equal("car_path_target", bot.GetComponent<VehiclePath>().target.name);
				int level = exp.GetLevel(defs.CarDefDict[bot._upgradeDef.ItemId], bot._upgradeDef)
					+ exp.GetLevel(bot.WeaponController.WeaponDef, bot.WeaponController.WeaponUpgradeDef);
				Assert.InRange(level, min, max);
			}
			NoErrors();
		}

		[Fact]
		public void BotLoadoutsComeOnlyFromRaritiesTheTierWeighsAndTheGameHas()
		{
			StartInMenu();
			var defs = Resolve<LordaraLib.SharedLogic.Definitions>();
			// The tier weighs only the commonest rarity, though a weapon a rarity up also fits some of its cars' levels.
			var generator = new BotGenerator();
			// Tier 4 is weighted 100 for rarity 0 and 0 for the rest, so every weapon comes out at
			// rarity 0.
			Part<System.Collections.Generic.Dictionary<int, int[]>>(generator, "_rarityWeightsByTier")[4] = new[] { 100, 0, 0, 0 };
			Assert.All(generator.GenerateBots(10, 4), b => Assert.Equal(0, defs.WeaponDefDict[b.MainWeaponId].Rarity));

			// No car of a rarity the tier weighs is in the game: the bots come from the others.
			foreach (var car in defs.CarDefs.Where(c => c.Rarity == 2))
				car.IsInGame = false;
			Assert.All(new BotGenerator().GenerateBots(10, 8), b => Assert.NotEqual(2, defs.CarDefDict[b.CarId].Rarity));
		}
	}
}
