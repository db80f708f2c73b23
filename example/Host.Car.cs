/*
 * Builds the car prefab, and the small effect and widget prefabs it uses, entirely in code.
 * RegisterCarPrefabs gives Engine one builder per name. BuildCar later loads the effects and
 * widgets back through Resources.Load using those same names, so the names in both places must
 * stay in step. BuildCar first makes the root object with every car component, then adds child
 * objects and wires them into the components' fields, some by direct assignment and some through
 * Set by field name. AddArenaPhysics is used by the arena instead: it adds the ground material and
 * the crate-pushing zones at each force field.
 */
using System;
using System.Collections.Generic;
using AlteDex;
using DesertWars;
using EVP;
using UnityEngine;

namespace Example
{
	public static partial class Host
	{
		static void RegisterCarPrefabs()
		{
			Engine.RegisterPrefab("Car", BuildCar);
			Engine.RegisterPrefab("CarFire", () => Effect("CarFire"));
			Engine.RegisterPrefab("CarHeal", () => Effect("CarHeal"));
			Engine.RegisterPrefab("CarSparks", () => Effect("CarSparks"));
			Engine.RegisterPrefab("CarDebris", () => Effect("CarDebris"));
			Engine.RegisterPrefab("TargetMarker", () => Widget<TargetMarker>());
			Engine.RegisterPrefab("OffscreenIndicator", () => Widget<OffscreenIndicator>());
			Engine.RegisterPrefab("DestroyerBomb", () => new GameObject("DestroyerBomb", typeof(MeshRenderer), typeof(DestroyerBomb)));
		}

		/// <summary>A widget a car spawns over itself on the Gui canvas, kept over the car's place on screen.</summary>
		static GameObject Widget<T>() where T : Component
		{
			// The object is named after its component type, for example "TargetMarker".
			// RectTransform comes first so the widget can sit on a canvas.
			return new GameObject(typeof(T).Name, typeof(RectTransform), typeof(LordaraLib.UI.AlignToWorldObject), typeof(T));
		}

		/// <summary>A particle effect with one burst, as the effects the car spawns are made.</summary>
		static GameObject Effect(string name)
		{
			var effect = new GameObject(name, typeof(ParticleSystem));
			// Burst(0f, 10, 20) fires once at time 0 and emits between 10 and 20 particles. Set is
			// given the field's name, "m_Bursts".
			Set(effect.GetComponent<ParticleSystem>(), "m_Bursts", new[] { new ParticleSystem.Burst(0f, 10, 20) });
			return effect;
		}

		/// <summary>
		/// The car: its physics on four grounded wheels, body, hit box with its side sensors, weapon and turret, damage
		/// and sync (the PhotonView observes the body, the car and its damage), lights, smoke, shadow, aura, invisibility
		/// glow, and the widgets it spawns for itself.
		/// </summary>
		static GameObject BuildCar()
		{
			// All car components share the root object, so every GetComponent call below finds
			// them on the same object.
			var car = new GameObject("Car", typeof(PhotonView), typeof(Rigidbody), typeof(VehicleController),
				typeof(VehicleDamage), typeof(VehicleAudio), typeof(BodyChanger), typeof(RigidbodyView),
				typeof(CarRestoreScript), typeof(CarGravityController), typeof(Damageable), typeof(PickupDropOnDestroy),
				typeof(CarScript), typeof(CarCollisionScript), typeof(StuckDetector), typeof(PuppetWheelsController),
				typeof(RigidbodyImpulse), typeof(VehicleNitro));
			var script = car.GetComponent<CarScript>();
			var damageable = car.GetComponent<Damageable>();
			// The observed list is replaced outright, so the PhotonView syncs exactly these three:
			// the body's view, the car script and the damage.
			car.GetComponent<PhotonView>().ObservedComponents = new List<Component> { car.GetComponent<RigidbodyView>(), script, damageable };

			var hitBox = Child(car, "HitBox", typeof(BoxCollider), typeof(CollisionChecker));
			hitBox.transform.localPosition = new Vector3(0f, 0.75f, 0f);
			// A box collider is 1 unit by default, so this scale gives a box 2 wide, 1.5 tall and
			// 4.5 long. Centred 0.75 up, it spans local y from 0 to 1.5.
			hitBox.transform.localScale = new Vector3(2f, 1.5f, 4.5f);
			damageable.hitBox = hitBox.GetComponent<BoxCollider>();
			var checker = hitBox.GetComponent<CollisionChecker>();
			// Five trigger boxes sit under the hit box, one each for the bottom, front, left,
			// right and back, and each goes to its field on the checker.
			checker.Bottom = Sensor(hitBox, "Bottom");
			checker.Front = Sensor(hitBox, "Front");
			checker.Left = Sensor(hitBox, "Left");
			checker.Right = Sensor(hitBox, "Right");
			checker.Back = Sensor(hitBox, "Back");

			var wheels = new Wheel[4];
			for (int i = 0; i < wheels.Length; i++)
			{
				var wheel = Child(car, "Wheel " + i, typeof(WheelCollider));
				// Even indices sit on the left and the first two on positive z. For example, i=0
				// gives (-0.9, 0.4, 1.4) and i=3 gives (0.9, 0.4, -1.4).
				wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.4f, i < 2 ? 1.4f : -1.4f);
				wheel.GetComponent<WheelCollider>().isGrounded = true;
				wheels[i] = new Wheel { wheelCollider = wheel.GetComponent<WheelCollider>(), wheelTransform = Child(wheel, "Mesh", typeof(MeshRenderer)).transform };
			}
			car.GetComponent<VehicleController>().wheels = wheels;
			// The car script receives the same collider instances that VehicleController's wheels
			// hold, not separate ones.
			Set(script, "_wheelColliders", Array.ConvertAll(wheels, w => w.wheelCollider));
			// These three behaviours go to the car script under _disableOnPuppet: the driving
			// controller, the restorer and the stuck detector.
			Set(script, "_disableOnPuppet", new MonoBehaviour[]
			{
				car.GetComponent<VehicleController>(), car.GetComponent<CarRestoreScript>(), car.GetComponent<StuckDetector>(),
			});

			var weapon = Child(car, "Weapon", typeof(F3DFXController), typeof(TurretController), typeof(F3DTurret), typeof(F3DTurretPresetSwitcher));
			// At 1.6 up, the weapon sits just above the hit box, whose top is at 1.5.
			weapon.transform.localPosition = new Vector3(0f, 1.6f, 0f);
			var fx = weapon.GetComponent<F3DFXController>();
			Set(fx, "_socket", Child(weapon, "Socket").transform);
			// Reuses the CarFire effect, the same prefab the car uses for burning.
			Set(fx, "_seekerImpactEffect", Resources.Load<GameObject>("CarFire").transform);
			script.WeaponController = fx;
			var turretController = weapon.GetComponent<TurretController>();
			// Both presets drive the one turret controller. Sniper narrows heading and elevation
			// to -5..5 and turns the target area off; Default sets only its name.
			Set(weapon.GetComponent<F3DTurretPresetSwitcher>(), "_presets", new List<F3DTurretPreset>
			{
				new F3DTurretPreset { Name = "Default", TurretController = turretController },
				new F3DTurretPreset { Name = "Sniper", HeadingLimit = new Vector2(-5f, 5f), ElevationLimit = new Vector2(-5f, 5f), TargetAreaActive = false, TurretController = turretController },
			});
			// The switcher's controller list holds the same single controller both presets point
			// at.
			Set(weapon.GetComponent<F3DTurretPresetSwitcher>(), "_turretControllers", new List<MonoBehaviour> { turretController });

			var collision = car.GetComponent<CarCollisionScript>();
			collision._collisionEffect = Resources.Load<GameObject>("CarDebris").transform;
			collision._collisionEffect2 = Resources.Load<GameObject>("CarSparks").transform;
			// The death effect is a child particle system built here, not a loaded prefab.
			Set(damageable, "_deathEffect", Child(car, "DeathEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
			// Loading it as a DestroyerBomb works because the DestroyerBomb prefab registered
			// above carries that component on its root.
			damageable.DestroyerBomb = Resources.Load<DestroyerBomb>("DestroyerBomb");
			// An empty child that marks where burn effects go; no position is set here.
			script.burnPoint = Child(car, "BurnPoint").transform;
			script.burnEffectPrefab = Resources.Load<GameObject>("CarFire");
			script.healEffectPrefab = Resources.Load<GameObject>("CarHeal");

			// Smoke is created but stored in no field. Shadow below is handled the same way.
			Child(car, "Smoke", typeof(CarSmokeScript), typeof(ParticleSystem));
			var flares = Child(car, "Flares", typeof(CarFlaresScript));
			// Both brake lights and the reverse light start inactive through Light.
			Set(flares.GetComponent<CarFlaresScript>(), "_brakeLights", new[] { Light(flares, "Brake L"), Light(flares, "Brake R") });
			Set(flares.GetComponent<CarFlaresScript>(), "_rearDriveLights", new[] { Light(flares, "Reverse") });
			Child(car, "Shadow", typeof(MeshRenderer), typeof(PlanarShadowCaster));
			script.ShadowProjector = Child(car, "ShadowProjector", typeof(Projector)).GetComponent<Projector>();
			script.aura = Child(car, "Aura", typeof(MagnetAuraEffect)).GetComponent<MagnetAuraEffect>();
			var invisibility = Child(car, "Invisibility", typeof(CarInvisibilityEffect));
			Set(invisibility.GetComponent<CarInvisibilityEffect>(), "_effect", Light(invisibility, "Glow"));

			// Each spawner is a child named by the first string, holding the widget prefab loaded
			// by the second. For example, child "Offscreen" loads "OffscreenIndicator".
			Set(script, "_healthbarSpawner", Spawner(car, "HealthBar", "HealthBar"));
			Set(script, "_targetMarkerSpawner", Spawner(car, "TargetMarker", "TargetMarker"));
			Set(script, "_targetOffscreenIndicatorSpawner", Spawner(car, "Offscreen", "OffscreenIndicator"));
			return car;
		}

		/// <summary>
		/// What the arena holds for the cars' physics: its ground materials, and at each team's force field a zone
		/// that pushes the crates (on the default layer) out of the spawn.
		/// </summary>
		static void AddArenaPhysics(SpawnPoints spawnPoints)
		{
			// The manager holds a single material, Sand: soft, grip 0.8, drag 0.4.
			new GameObject("GroundMaterials", typeof(GroundMaterialManager)).GetComponent<GroundMaterialManager>().groundMaterials = new[]
			{
				new GroundMaterial { physicMaterial = new PhysicMaterial { name = "Sand" }, surfaceType = GroundMaterial.SurfaceType.Soft, grip = 0.8f, drag = 0.4f },
			};
			// Adds one zone per force field. BuildArena fills two, Alpha then Beta, before this
			// runs.
			foreach (var field in spawnPoints.ForceFields)
			{
				var zone = new GameObject("CratePusher " + field.Team, typeof(BoxCollider), typeof(PickablePusher));
				zone.transform.position = field.ForceField.transform.position;
				// The zone is 30 wide, 10 tall and 20 deep on the field's centre, deeper along z
				// than the 10-deep enter and leave triggers at the same spot.
				zone.transform.localScale = new Vector3(30f, 10f, 20f);
				zone.GetComponent<BoxCollider>().isTrigger = true;
				// LayerMask 1 sets only bit 0, the Default layer. The force is 3000.
				Set(zone.GetComponent<PickablePusher>(), "_affectLayers", (LayerMask)1);
				Set(zone.GetComponent<PickablePusher>(), "_force", 3000);
			}
		}

		static CollisionSensor Sensor(GameObject hitBox, string side)
		{
			// A trigger box under the hit box, named for its side; the caller gets its
			// CollisionSensor.
			var sensor = Child(hitBox, side, typeof(BoxCollider), typeof(CollisionSensor));
			sensor.GetComponent<BoxCollider>().isTrigger = true;
			return sensor.GetComponent<CollisionSensor>();
		}

		/// <summary>A light (or glow) of the car, off until the car turns it on.</summary>
		static GameObject Light(GameObject parent, string name)
		{
			// Despite its name, this helper makes a MeshRenderer object, not a Unity Light
			// component.
			var light = Child(parent, name, typeof(MeshRenderer));
			light.SetActive(false);
			return light;
		}

		static Widget3dSpawner Spawner(GameObject car, string name, string widget)
		{
			// The child is named by name, and the prefab is loaded from the resource named by
			// widget.
			var spawner = Child(car, name, typeof(Widget3dSpawner)).GetComponent<Widget3dSpawner>();
			Set(spawner, "_widgetPrefab", Resources.Load<GameObject>(widget));
			return spawner;
		}
	}
}
