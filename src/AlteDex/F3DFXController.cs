using LordaraLib.SharedLogic.Modules;
using UnityEngine;

namespace AlteDex
{
	/// <summary>
	/// The car's weapon. It fires at targetCar while that car is alive, within the weapon's range and held
	/// by the car's target selector (locked, for lock weapons): a shot every ShotInterval, one round each,
	/// reloading the whole magazine once empty (weapons with no Ammo never run out). Only the owning client
	/// deals the damage, through the target's Damageable; other copies show the shots of the synced target.
	/// </summary>
	public class F3DFXController : MonoBehaviour
	{
		const float ShotInterval = 0.25f;

		[SerializeField] private TurretController _turretController;
		[SerializeField] private F3DTurret _turret;
		[SerializeField] private Transform _socket;
		/// <summary>The muzzle effect of each WeaponType, by its value.</summary>
		[SerializeField] private Transform[] _shotEffects = new Transform[0];
		[SerializeField] private Transform _seekerImpactEffect;

		public CarScript targetCar;
		public int ammo;
		public float reloadTimer;
		public float DamageKoeff = 1f;
		public bool IsBot;

		WeaponDef _weaponDef;
		GameObject _weaponModel;
		float _shotTimer;

		public WeaponUpgradeDef WeaponUpgradeDef { get; set; }
		public CarScript OwnerCar { get; set; }
		public bool IsShooting { get; private set; }
		public TurretController TurretController => _turretController;
		public Transform CurrentSocket => _socket;
		public float MaxDistanceToShoot => WeaponUpgradeDef == null ? 0f : WeaponUpgradeDef.MaxDistance;

		/// <summary>
		/// Setting it puts that weapon's model (a placeholder named after the weapon) under the controller.
		/// </summary>
		public WeaponDef WeaponDef
		{
			get { return _weaponDef; }
			set
			{
				_weaponDef = value;
				if (_weaponModel != null)
					Destroy(_weaponModel);
				_weaponModel = new GameObject(value.Id, typeof(MeshRenderer));
				_weaponModel.transform.SetParent(transform, false);
			}
		}

		public float GetCurrentWeaponMaxDistance()
		{
			return MaxDistanceToShoot;
		}

		/// <summary>
		/// The half-angles of the turret's reach: heading, elevation.
		/// </summary>
		public Vector2 GetWeaponAngles()
		{
			var preset = _turret._TurretPreset;
			return new Vector2(preset.HeadingLimit.y, preset.ElevationLimit.y);
		}

		public void IncrementPooledObjects(WeaponType weaponType)
		{
			F3DPoolManager.Pools["GeneratedPool"].IncrementItemsCount(ShotEffect(weaponType));
		}

		/// <summary>
		/// Shows a seeker bomb's blast at the position.
		/// </summary>
		public void SeekerImpact(Vector3 position)
		{
			F3DPoolManager.Pools["GeneratedPool"].Spawn(_seekerImpactEffect, position, Quaternion.identity);
		}

		public void ResetAfterDeath()
		{
			if (WeaponUpgradeDef != null)
				ammo = WeaponUpgradeDef.Ammo;
			reloadTimer = 0f;
			_shotTimer = 0f;
			targetCar = null;
			IsShooting = false;
		}

		void Update()
		{
			if (WeaponUpgradeDef == null || OwnerCar == null)
			{
				IsShooting = false;
				return;
			}
			_shotTimer = Mathf.Max(0f, _shotTimer - Time.deltaTime);
			if (WeaponUpgradeDef.Ammo > 0 && ammo <= 0)
			{
				reloadTimer += Time.deltaTime;
				if (reloadTimer >= WeaponUpgradeDef.ReloadTime)
				{
					ammo = WeaponUpgradeDef.Ammo;
					reloadTimer = 0f;
				}
			}
			IsShooting = CanShoot();
			if (IsShooting && _shotTimer <= 0f)
			{
				_shotTimer = ShotInterval;
				Fire();
			}
		}

		bool CanShoot()
		{
			var target = targetCar;
			if (target == null || !target.damageable.isAlive || !OwnerCar.damageable.isAlive)
				return false;
			if (WeaponUpgradeDef.Ammo > 0 && ammo <= 0)
				return false;
			float range = MaxDistanceToShoot;
			if ((target.transform.position - OwnerCar.transform.position).sqrMagnitude > range * range)
				return false;
			var selector = _turretController.TargetSelector;
			if (selector == null)
				return true;
			return selector.targetCar == target && (_weaponDef.CrosshairType != CrosshairType.Lock || selector.TargetLocked);
		}

		void Fire()
		{
			if (WeaponUpgradeDef.Ammo > 0)
				ammo--;
			F3DPoolManager.Pools["GeneratedPool"].Spawn(ShotEffect(_weaponDef.WeaponType), _socket.position, _socket.rotation);
			if (OwnerCar.PhotonView.isMine)
				targetCar.damageable.ApplyDamage(OwnerCar.ViewId, WeaponUpgradeDef.Damage * DamageKoeff);
		}

		Transform ShotEffect(WeaponType weaponType)
		{
			int i = (int)weaponType;
			return i < _shotEffects.Length ? _shotEffects[i] : null;
		}
	}
}
