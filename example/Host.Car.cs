using System;
using AlteDex;
using DesertWars;
using UnityEngine;

namespace Example
{
	public static partial class Host
	{
		static void RegisterCarPrefabs()
		{
			Engine.RegisterPrefab("Car", BuildCar);
		}

		/// <summary>The car: its physics, body, weapon, damage and sync, with the widgets it spawns for itself.</summary>
		static GameObject BuildCar()
		{
			var car = new GameObject("Car", typeof(PhotonView), typeof(Rigidbody), typeof(EVP.VehicleController),
				typeof(EVP.VehicleDamage), typeof(EVP.VehicleAudio), typeof(BodyChanger), typeof(RigidbodyView),
				typeof(CarRestoreScript), typeof(CarGravityController), typeof(Damageable), typeof(PickupDropOnDestroy),
				typeof(CarScript));
			var weapon = Child(car, "Weapon", typeof(F3DFXController), typeof(TurretController));
			Child(car, "HitBox", typeof(BoxCollider), typeof(CollisionChecker));
			Child(car, "Smoke", typeof(CarSmokeScript), typeof(ParticleSystem));
			Child(car, "Flares", typeof(CarFlaresScript));
			Set(car.GetComponent<CarScript>(), "WeaponController", weapon.GetComponent<F3DFXController>());
			Set(Child(car, "HealthBar", typeof(Widget3dSpawner)).GetComponent<Widget3dSpawner>(), "_widgetPrefab", Resources.Load<GameObject>("HealthBar"));
			Set(Child(car, "TargetMarker", typeof(Widget3dSpawner)).GetComponent<Widget3dSpawner>(), "_widgetPrefab", Resources.Load<GameObject>("TargetMarker"));
			Set(Child(car, "Offscreen", typeof(Widget3dSpawner)).GetComponent<Widget3dSpawner>(), "_widgetPrefab", Resources.Load<GameObject>("OffscreenIndicator"));
			return car;
		}
	}
}
