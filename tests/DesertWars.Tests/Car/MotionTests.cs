/*
 * Checks how the local car moves and is kept on the map. That covers parking before the start, the
 * registry lookups, stored reset spots, recovery when stuck or flipped, force fields, turret
 * presets, dev keys and a few arena helpers. Tests move the car by setting velocities,
 * touch-button states and keys, then step frames at 30 a second and read positions and flags. Held
 * buttons and keys are released in finally blocks, so a failed assert cannot leave one held for
 * the next test.
 */
using System.Linq;
using AlteDex;
using EVP;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>Parking, resets, recovery, force fields, the turret presets and the registry of cars.</summary>
	public class MotionTests : CarTest
	{
		[Fact]
		public void BeforeTheStartCarsStayParkedUnderTheOverviewCamera()
		{
			// The battle has not started yet.
			Battle(started: false);
			var overview = Mode.overviewCameraPosition;
			// The camera sits at the mode's overview position with no target, and the Sedan model
			// is hidden.
			Assert.Equal(overview.position, Me.CameraController.transform.position);
			Assert.Null(Me.CameraController.target);
			Assert.False(Me.transform.Find("Sedan").GetComponent<Renderer>().enabled);
			Frames(30);
			// A second later the car still has not moved.
			Assert.Equal(Vector3.zero, Me.GetComponent<Rigidbody>().velocity);

			// Once MatchStarted is true, two frames put the camera back on the car and show its
			// model.
			Assert.True(Run(() => Mode.MatchStarted));
			Frames(2);
			Assert.Equal(Me.transform, Me.CameraController.target);
			Assert.True(Me.transform.Find("Sedan").GetComponent<Renderer>().enabled);
			NoErrors();
		}

		[Fact]
		public void CarsAreFoundByViewAndUnitAndLeaveWhenDestroyed()
		{
			Battle();
			var bot = Bots.First();
			// A bot is found both by its view id and by a unit id with the same number. The local
			// car is found by the player's ID.
			Assert.Same(bot, CarScript.GetByViewId(bot.ViewId));
			Assert.Same(bot, CarScript.GetByUnitId(bot.ViewId));
			Assert.Same(Me, CarScript.GetByUnitId(PhotonNetwork.player.ID));

			// The health bar widget is taken before the car goes, so its removal can be checked.
			var bar = Part<Widget3dSpawner>(bot, "_healthbarSpawner").Widget;
			bot.DestroyCar();
			Frames(2);
			Assert.DoesNotContain(bot, CarScript.PlayersList);
			// Unity's == null is true for a destroyed object, so this passes once the widget has
			// been destroyed.
			Assert.True(bar == null);
			Me.DestroyCar();
			Frames(1);
			// Destroying Me's car clears CarScript.Player.
			Assert.Null(CarScript.Player);
		}

		[Fact]
		public void TheCarKeepsSafeSpotsCountsItsWayAndResetsToTheLastSpot()
		{
			Battle();
			HoldFire();
			var body = Me.GetComponent<Rigidbody>();
			Assert.True(Run(() => Time.time > 8f));
			Frames(15);
			float before = CarRestoreScript.TotalDistancePlayer;
			// 3 m/s for 120 frames, 4 s, is 12 m, hence 11 to 13 on the counter.
			body.velocity = Me.transform.forward * 3;
			Frames(120);
			Assert.InRange(CarRestoreScript.TotalDistancePlayer - before, 11f, 13f);

			// Driven 30 along its lane, then pushed off it: the reset puts it back on a stored spot of the lane, 1.6 up.
			body.velocity = Me.transform.forward * 10;
			// 10 m/s for 90 frames, 3 s, gives the 30.
			Frames(90);
			var lane = Me.transform.position;
			// The car is shoved 4 m sideways off the lane.
			Me.transform.position += Vector3.right * 4;
			CarScript.ResetVehicle();
			// The reset keeps the lane's x and sets y 1.6 above it.
			Assert.Equal(lane.x, Me.transform.position.x, 2);
			Assert.Equal(lane.y + 1.6f, Me.transform.position.y, 2);
			// The stored spot lies behind the point where the car stopped, along its heading.
			Assert.True(Vector3.Dot(lane - Me.transform.position, Me.transform.forward) > 0);
			// The reset also stops the body.
			Assert.Equal(Vector3.zero, body.velocity);
		}

		[Fact]
		public void AFlippedOrStuckCarIsRecovered()
		{
			Battle();
			HoldFire();
			var spot = Me.transform.position;
			// The bottom trigger of the hit box's CollisionChecker is told that the car touches
			// something.
			var bottom = Me.damageable.hitBox.GetComponent<DesertWars.CollisionChecker>().Bottom.gameObject;
			Raise(bottom, "OnTriggerEnter", Me.damageable.hitBox);
			// Braking and accelerating together for 55 frames leaves the car stuck, and recovery
			// must lift it more than 0.5 m.
			Me._vehicleController.Brake = true;
			AxisTouchButton.ButtonStates["Accelerator"] = true;
			try { Frames(55); }
			finally { AxisTouchButton.ButtonStates["Accelerator"] = false; }
			Assert.True(Me.transform.position.y > spot.y + 0.5f);
			Raise(bottom, "OnTriggerExit", Me.damageable.hitBox);
			Me._vehicleController.Brake = false;

			// Rolled onto its roof, the car must be upright within 4 s, its up within about 26
			// degrees of world up, since cos 26° ≈ 0.9.
			Me.transform.rotation = Quaternion.Euler(0, 0, 180);
			Frames(30 * 4);
			Assert.True(Vector3.Dot(Me.transform.up, Vector3.up) > 0.9f);
		}

		[Fact]
		public void ForceFieldsLetTheirTeamOutAndBlockItOnceOut()
		{
			Battle();
			var spawns = GameObject.FindGameObjectWithTag("SpawnPoints").transform;
			var field = spawns.Find("ForceField " + Me.Team).GetComponent<Collider>();
			// The way out of the spawn runs through the team's zones at its field (10 m ahead), not at the arena's centre.
			var hits = new RaycastHit[10];
			// The ray runs 20 m forward from 1 m up. Only the first entries, as many as the
			// returned count, are real hits.
			var zones = hits.Take(Physics.RaycastNonAlloc(Me.transform.position + Vector3.up, Me.transform.forward, hits, 20f)).Select(h => h.collider.name);
			Assert.Contains("ForceField " + Me.Team + " enter", zones);
			Assert.Contains("ForceField " + Me.Team + " leave", zones);
			// Leaving through the leave trigger flags the car as out, and the field's collider no
			// longer lets its hit box pass.
			Raise(spawns.Find("ForceField " + Me.Team + " leave").gameObject, "OnTriggerExit", Me.damageable.hitBox);
			Assert.True(Me.LeavedFromForceField);
			Assert.False(Physics.GetIgnoreCollision(Me.damageable.hitBox, field));

			// Coming back through the enter trigger clears the flag and lets the hit box pass the
			// field again.
			Raise(spawns.Find("ForceField " + Me.Team + " enter").gameObject, "OnTriggerEnter", Me.damageable.hitBox);
			Assert.False(Me.LeavedFromForceField);
			Assert.True(Physics.GetIgnoreCollision(Me.damageable.hitBox, field));
		}

		[Fact]
		public void Fire2SwitchesTheTurretToSniperAndBack()
		{
			Battle();
			var turret = Me.WeaponController.GetComponent<F3DTurret>();
			// Fire2 held for two frames, then let go, switches to the Sniper preset and an
			// orbiting camera, and hides the target area.
			CrossPlatformInputManager.SetButtonDown("Fire2");
			Frames(2);
			CrossPlatformInputManager.SetButtonUp("Fire2");
			Assert.Equal("Sniper", turret._TurretPreset.Name);
			Assert.Equal(VehicleCameraController.Mode.MouseOrbit, Me.CameraController.mode);
			Assert.False(TargetArea.instance.gameObject.activeSelf);

			// A second press goes back to Default, the follow camera and the target area.
			CrossPlatformInputManager.SetButtonDown("Fire2");
			Frames(2);
			CrossPlatformInputManager.SetButtonUp("Fire2");
			Assert.Equal("Default", turret._TurretPreset.Name);
			Assert.Equal(VehicleCameraController.Mode.SmoothFollow, Me.CameraController.mode);
			Assert.True(TargetArea.instance.gameObject.activeSelf);
		}

		[Fact]
		public void DevKeysLiftAndBoostTheCarAndTheArenaPushesCratesOutOfTheSpawn()
		{
			Battle();
			HoldFire();
			var body = Me.GetComponent<Rigidbody>();
			float y = Me.transform.position.y;
			// E for one frame, then three frames to settle, leaves the car more than 0.3 m higher.
			Engine.SetKey(KeyCode.E, true);
			Frames(1);
			Engine.SetKey(KeyCode.E, false);
			Frames(3);
			Assert.True(Me.transform.position.y > y + 0.3f);

			// N held for 30 frames brings the speed to between 8 and 12.
			Engine.SetKey(KeyCode.N, true);
			try { Frames(30); }
			finally { Engine.SetKey(KeyCode.N, false); }
			Assert.InRange(Me._vehicleController.speed, 8f, 12f);

			var pusher = Object.FindObjectsOfType<DesertWars.PickablePusher>().First();
			var crate = PickupItem.AllPickupItems.First();
			// A crate 2 m along +x from the pusher is pushed further along +x.
			crate.transform.position = pusher.transform.position + Vector3.right * 2;
			Raise(pusher.gameObject, "OnTriggerStay", crate.GetComponent<Collider>());
			Frames(1);
			Assert.True(crate.GetComponent<Rigidbody>().velocity.x > 0);

			var ground = Object.FindObjectOfType<GroundMaterialManager>();
			// The first listed ground material is soft, and a material not in the list gives null.
			Assert.Equal(GroundMaterial.SurfaceType.Soft, ground.GetGroundMaterial(ground.groundMaterials[0].physicMaterial).surfaceType);
			Assert.Null(ground.GetGroundMaterial(new PhysicMaterial("Ice")));

			bool spawned = false;
			var spawner = Resolve<DesertWars.AnimatedPickableSpawn>();
			// The spawn callback runs on the animation event.
			spawner.SpawnObject(() => spawned = true);
			spawner.OnAnimEventSpawn();
			Assert.True(spawned);
		}
	}
}
