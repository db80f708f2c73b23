/*
 * Runs one networked car in a multiplayer car battle, from spawn through death and respawn, on
 * every client that sees it. Photon instantiation data carries the car state, team, spawn point
 * index and bot flag into SpawnCar. SpawnCar applies the weapon and upgrade definitions, places
 * the car, and starts the per-car-type ability coroutines on the owning client. A static list of
 * all cars in play and a static reference to the local player's car are shared by every instance
 * and serve lookups, targeting, auras and the spectator camera. Active effects live in one list
 * that is mirrored to the HUD for the local player, and the fire and heal flags travel over the
 * Photon stream. On death a coroutine clears the temporary effects, waits out the respawn time and
 * puts the car back at its spawn point.
 */
using DarkTonic.MasterAudio;
using DesertWars;
using AlteDex;
using MessagePack;
using LordaraLib.SharedLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CarScript : Photon.PunBehaviour {
    /// <summary>
    /// Starts with an empty handler, so OnDestroy can raise it with no subscribers and without a
    /// null check.
    /// </summary>
    public static event Action<CarScript> OnCarScriptDestroyed = car => { };

    /// <summary>
    /// The [Dependency] fields are filled by ContainerHolder.Container.BuildUp, which runs in both
    /// Awake and Start.
    /// </summary>
    [Dependency]
    DesertWars.BattleResultsCollector _battleResultsCollector;

    [Dependency]
    PhotonServerInterface _photonServerInterface;

    [Dependency]
    Definitions _definitions;

    [Dependency]
    HUD _hud;

    [Dependency]
    LordaraLib.UI.Gui _gui;

    [Dependency]
    SpawnPoints _spawnPoints;

    [Dependency]
    CarsModule _carsModule;

    [Dependency]
    ScoreboardStateHolder _scoreboardStateHolder;

    [Dependency]
    WeaponsModule _weaponsModule;

    [Dependency]
    ExperienceModule _experienceModule;

    [Dependency]
    LordaraLib.Localization.LocalizationData _localizationData;

    /// <summary>
    /// Shared by all instances. Each car adds itself in Start, unless it is in the "Main" scene,
    /// and removes itself in OnDestroy. Target lookups, the aura coroutines, the spectator camera
    /// and the Enemies and Teammates queries all read this list.
    /// </summary>
    public static List<CarScript> PlayersList = new List<CarScript>();

    /// <summary>
    /// When true, Start gives the local player's car a BotBrain instead of standard input and marks
    /// its weapon as a bot weapon.
    /// </summary>
    public static bool PlayerControlledByAI = false;

    [Header("UI")]
    [SerializeField] Widget3dSpawner _healthbarSpawner;
    [SerializeField] Widget3dSpawner _targetMarkerSpawner;
    [SerializeField] Widget3dSpawner _targetOffscreenIndicatorSpawner;

    [Header("Damage system")]
    [SerializeField] public Damageable damageable;
    [SerializeField] PickupDropOnDestroy _pickupDropOnDestroy;
    /// <summary>
    /// Cleared again on every spawn in SetupSpawn.
    /// </summary>
    public bool LeavedFromForceField = false;

    //EVP
    [Header("Edy physics")]
    [SerializeField] public EVP.VehicleController _vehicleController;
    [SerializeField] EVP.VehicleDamage _vehicleDamage;
    [SerializeField] GameObject _vehicleAudio;
    [SerializeField] EVP.VehicleAudio _vehicleAudioScript;
    [SerializeField] Rigidbody _rigidbody;
    [SerializeField] CarRestoreScript _carRestoreScript;
    [SerializeField] CarGravityController _carGravityController;
    [SerializeField] CollisionChecker _collisionChecker;

    [Header("Weapons")]
    public F3DFXController WeaponController;

    [Header("Dependent behaviours")]
    [SerializeField] MonoBehaviour[] _disableOnPuppet;
    [SerializeField] WheelCollider[] _wheelColliders;
    [SerializeField] PuppetWheelsController _puppetWheels;

    RigidbodyView _rigidbodyView;

    [Dependency]
    CarsAbilitiesSettings _abilitiesSettings;

    /// <summary>
    /// Set in Start by the car for which IsMainPlayer holds, and cleared in OnDestroy. PlayerTeam
    /// is copied at the same moment. It decides ally or enemy for bot damage scaling and
    /// invisibility rendering, and it is the team the spectator camera follows.
    /// </summary>
    public static CarScript Player;
    public static TestPlugins.DesertWars.Protobuff.Team PlayerTeam;

    /// <summary>
    /// Assigned in SpawnCar before anything reads it. SetupSpawn uses it to pick the spawn point
    /// and collision setup.
    /// </summary>
    public TestPlugins.DesertWars.Protobuff.Team Team { get; set; }

    public PhotonView PhotonView;
    public Projector ShadowProjector;

    /// <summary>
    /// Replaced in ApplyCarState by the entry in CarUpgradeDefDict. Its HitPoints value is the
    /// full-health reference for the Focus and Rage abilities.
    /// </summary>
    [NonSerialized]
    public LordaraLib.SharedLogic.Modules.CarUpgradeDef _upgradeDef = new LordaraLib.SharedLogic.Modules.CarUpgradeDef();


    /// <summary>
    /// Remain null on the local player's own car. _offscreenIndicator is also null on allies, which
    /// is why the code that touches it checks for null.
    /// </summary>
    HealthBar _healthbar;
    OffscreenIndicator _offscreenIndicator;
    bool _isBot;

    DesertWars.BodyChanger _bodyChanger;

    [Header("Effects")]
    public AuraEffect aura;
    public Transform burnPoint;
    public GameObject burnEffectPrefab;
    public GameObject healEffectPrefab;
    /// <summary>
    /// Created from their prefabs the first time they are needed, placed under burnPoint, and
    /// afterwards only toggled active or inactive.
    /// </summary>
    GameObject fire;
    GameObject heal;

    EVP.VehicleCameraController camController;
    DesertWars.CarSmokeScript _carSmoke;
    /// <summary>
    /// Searches inactive children too. The smoke object is deactivated on death and reactivated on
    /// respawn, so it must still be found while it is inactive.
    /// </summary>
    DesertWars.CarSmokeScript CarSmoke {
        get {
            if (_carSmoke == null) {
                _carSmoke = gameObject.GetComponentInChildren<DesertWars.CarSmokeScript>(includeInactive: true);
            }
            return _carSmoke;
        }
    }
    public EVP.VehicleCameraController CameraController { get { return camController; } }
    /// <summary>
    /// Reaches through the turret. Start attaches a TargetSelector only to the local player's car
    /// and to bots.
    /// </summary>
    public TargetSelector targetSelector { get { return WeaponController.TurretController.TargetSelector; } }

    int _spawnPointIndex;
    CarType _carType;

    /// <summary>
    /// Seconds left on the ExtraDamage boost. OnPickUp refills it while the boost coroutine runs,
    /// which extends the boost instead of starting a second one.
    /// </summary>
    float extraDamageTime = 0;
    // The weapon's damage factor from the upgrade, with the bots' noob scaling; boosts are added to it.
    float _baseDamageKoeff = 1;
    float invincibilityTime = 0;
    bool _isInvisible = false;
    bool wasShadowCasterEnabled = false;
    /// <summary>
    /// Seconds from death to respawn, and the length of the respawn screen. Update also uses it
    /// (10) as the ammo cap and the threshold for the coarse ammo display.
    /// </summary>
    const int ResetAfterDeathTime = 10;

    DesertWars.CarFlaresScript _carFlares;
    /// <summary>
    /// Holds only the renderers that invisibility switched off, so renderers that were already
    /// disabled stay off when the car becomes visible again.
    /// </summary>
    List<Renderer> _disabledRenderers = new List<Renderer>();
    Coroutine checkForVisibilityCoroutine;

    /// <summary>
    /// Injects dependencies and caches sibling components. The collision checker is taken from the
    /// damageable's hit box and overwrites the serialized reference. Rigidbody interpolation is
    /// turned off on iPhone builds and on elsewhere.
    /// </summary>
    void Awake() {
        ContainerHolder.Container.BuildUp(this);

        _bodyChanger = GetComponent<DesertWars.BodyChanger>();
        _rigidbodyView = GetComponent<RigidbodyView>();
        _collisionChecker = damageable.hitBox.GetComponent<CollisionChecker>();
        _rigidbody.interpolation = Application.platform != RuntimePlatform.IPhonePlayer ? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
    }

    /// <summary>
    /// These start at MinValue so the first UpdateHealthBar call pushes every value to the HUD or
    /// health bar.
    /// </summary>
    float _lastRelativeHealthValue = float.MinValue;
    float _lastBarrierValue = float.MinValue;
    int _lastHealthValue = int.MinValue;
    int _lastMaxHealth = int.MinValue;

    /// <summary>
    /// currentEffects holds every active effect, including several of one type. _abilityEffects
    /// holds those added at spawn by the car's ability, which survive death.
    /// </summary>
    public List<Effect> currentEffects = new List<Effect>();
    List<Effect> _abilityEffects = new List<Effect>();

    /// <summary>
    /// The instantiation data is read by position: [0] is the MessagePack bytes of a CarState, [1]
    /// is the team, [2] is the spawn point index and [3] is the bot flag. The array the
    /// instantiating client builds must use this same order and these same types, or the casts
    /// fail.
    /// </summary>
    public override void OnPhotonInstantiate(PhotonMessageInfo info) {
        base.OnPhotonInstantiate(info);
        Debug.LogWarning("OnPhotonInstantiate carscript");
        var instantiationData = PhotonView.instantiationData;
        var bytes = (byte[])instantiationData[0];
        var carState = MessagePackSerializer.Deserialize<CarState>(bytes);
        var team = (TestPlugins.DesertWars.Protobuff.Team)instantiationData[1];
        var spawnPointIndex = (int)instantiationData[2];
        var isBot = (bool)instantiationData[3];
        SpawnCar(carState, team, spawnPointIndex, isBot);
    }

    /// <summary>
    /// The bot flag and Team must be set before ApplyCarState, because its noob damage scaling and
    /// IsMainPlayer read them. SetupSpawn runs last, after the weapon exists, to place the car.
    /// </summary>
    public void SpawnCar(CarState carState, TestPlugins.DesertWars.Protobuff.Team team, int spawnPointIndex, bool isBot) {
        _spawnPointIndex = spawnPointIndex;
        Team = team;
        _isBot = isBot;
        if (_isBot) {
            name = "BOT_" + photonView.viewID;
        }
        _bodyChanger.ApplyCarState(carState);
        ApplyCarState(carState);
        // This depends on WeaponDef, which ApplyCarState has just assigned.
        WeaponController.IncrementPooledObjects(WeaponController.WeaponDef.WeaponType);
        SetupSpawn();
    }

    /// <summary>
    /// Used on first spawn, on respawn, before a match, and on remote cars through
    /// damageable.OnDestroyObject. Both the transform and the rigidbody get the spawn pose so
    /// neither keeps the old position. Inputs are zeroed so no throttle, brake or steering carries
    /// into the new life.
    /// </summary>
    void SetupSpawn() {
        var spawnPoint = _spawnPoints.GetSpawnPoint(Team, _spawnPointIndex);
        transform.position = spawnPoint.position;
        transform.rotation = spawnPoint.rotation;
        _rigidbody.position = spawnPoint.position;
        _rigidbody.rotation = spawnPoint.rotation;
        _rigidbodyView.Teleport();

        _vehicleController.throttleInput = 0;
        _vehicleController.brakeInput = 0;
        _vehicleController.steerInput = 0;

        _spawnPoints.SetupIgnoreCollision(this.gameObject, Team);
        LeavedFromForceField = false;
        // The MiniCooper visibility coroutine restarts on every spawn. The previous one is stopped
        // first so only one instance ever runs.
        if (_carType == CarType.MiniCooper) {
            if (checkForVisibilityCoroutine != null) {
                StopCoroutine(checkForVisibilityCoroutine);
            }
            checkForVisibilityCoroutine = StartCoroutine(CheckForVisibility());
        }
    }

    bool isOnFire = false;
    bool isHealed = false;
    
    /// <summary>
    /// Writes and reads must keep the same order: fire flag, heal flag, then the target's view id,
    /// with -1 meaning no target. A received id that matches no car in PlayersList also resolves to
    /// null.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isReading) {
            isOnFire = (bool)stream.ReceiveNext();
            isHealed = (bool)stream.ReceiveNext();
            var targetCarId = (int)stream.ReceiveNext();
            WeaponController.targetCar = targetCarId == -1 ? null : GetByViewId(targetCarId);
        } else {
            stream.SendNext(isOnFire);
            stream.SendNext(isHealed);
            stream.SendNext(WeaponController.targetCar == null ? -1 : WeaponController.targetCar.photonView.viewID);
        }
    }

    public CarType CarType { get { return _carType; } }
    /// <summary>
    /// The definitions, weapons and cars modules are resolved straight from the container here. If
    /// no upgrade id is given, the weapon's first upgrade is used. A mismatch between the upgrade
    /// and the weapon is only logged.
    /// </summary>
    public void ApplyCarState(LordaraLib.SharedLogic.Modules.CarState carState) {
        _definitions = ContainerHolder.Container.Resolve<Definitions>();
        _weaponsModule = ContainerHolder.Container.Resolve<WeaponsModule>();
        _carsModule = ContainerHolder.Container.Resolve<CarsModule>();
        var weaponDef = _definitions.WeaponDefDict[carState.MainWeaponId];
        WeaponController.WeaponDef = weaponDef;
        WeaponController.OwnerCar = this;

        var weaponUpgradeDef = !string.IsNullOrEmpty(carState.MainWeaponUpgradeId) ?
                _definitions.WeaponUpgradeDefDict[carState.MainWeaponUpgradeId] : _weaponsModule.GetFirstUpgrade(carState.MainWeaponId);

        if (weaponUpgradeDef.ItemId != weaponDef.Id) {
            Debug.LogError("WeaponUpgradeDef and WeaponDef arent't compatible! " + weaponUpgradeDef.ItemId + " " + weaponDef.Id);
        }

        WeaponController.WeaponUpgradeDef = weaponUpgradeDef;
        WeaponController.ammo = weaponUpgradeDef.Ammo;
        WeaponController.TurretController.weapon = weaponUpgradeDef;

        if (!_definitions.CarUpgradeDefDict.ContainsKey(carState.UpgradeId)) {
            Debug.LogError(this.name + " upgrade def not found " + carState.UpgradeId);
        }
        _upgradeDef = _definitions.CarUpgradeDefDict[carState.UpgradeId];


        var carDef = _definitions.CarDefDict[carState.CarId];
        WeaponController.DamageKoeff = _upgradeDef.DamageKoeff;
        // In noob mode, bot damage is scaled by 1.5 against the local player's team. A bot on that
        // team with a factor of 1.2 deals 1.8, and an enemy bot deals 0.8. The result becomes
        // _baseDamageKoeff, which the ability boosts later add to.
        if (_isBot && _experienceModule.IsNoob) {
            if (Team == PlayerTeam) {
                WeaponController.DamageKoeff *= 1.5f;
            } else {
                WeaponController.DamageKoeff /= 1.5f;
            }
        }
        _baseDamageKoeff = WeaponController.DamageKoeff;
        // Parses the CarId string by name into CarType, so CarId must exactly match the name of a
        // CarType member.
        _carType = (CarType)Enum.Parse(this.CarType.GetType(), carState.CarId);
        damageable.ApplyUpgrade(_upgradeDef);
		_vehicleController.ApplyCarState(carDef, _upgradeDef);
        // The camera speed effect's top speed is set only for the local player's car.
        if (IsMainPlayer) {
			CameraSpeedEffects.maxSpeedForward = _upgradeDef.MaxSpeedForward;
		}
		
		aura = GetComponentInChildren<AuraEffect>();
		if (aura != null) {
			aura.SetAuraEnabled(false);
		}

        // In the "Main" scene no abilities start, and Start disables the component as well.
        if (SceneManager.GetActiveScene().name == "Main") {
            return;
        }
        // Abilities run only on the owning client, which includes bots owned by this client. Other
        // clients see their results through synced state.
        if (PhotonView.isMine) {
            switch (this.CarType) {
                case CarType.Sedan:
                    StartCoroutine(IncreaseSpeedOnStart());
                    break;
                case CarType.Police: {
                    StartCoroutine(GrabBarrelFromDistance());
                    AddEffect(EffectType.Magnet);

                    aura.SetAuraEnabled(true);
                    aura.SetAuraRadius(_abilitiesSettings.MagnetRadius);

                    (aura as MagnetAuraEffect).SetPickableIsNear(false);
                    break;
                }
                case CarType.Ambulance: {
                    StartCoroutine(RegenFriends());
                    AddEffect(EffectType.FriendRegen);

                    aura.SetAuraEnabled(true);
                    aura.SetAuraRadius(_abilitiesSettings.HealerRegenRadius);
                    break;
                }
                case CarType.Ferrari:
                    StartCoroutine(IncreaseDamageOnFullHp());
                    break;
                // The Hummer's invincibility effect is added already in its cooldown state with
                // progress 1. No coroutine starts for it here.
                case CarType.Hummer: {
                    var invEffect = AddEffect(EffectType.Invincibility);
                    invEffect.isCooldown = true;
                    invEffect.progress = 1;
                    break;
                }
                case CarType.Snowmobile:
                    AddEffect(EffectType.Barrier);
                    break;
                case CarType.Destroyer: AddEffect(EffectType.Image1);
                    break;
                case CarType.Swordfish: AddEffect(EffectType.Image2);
                    break;
                case CarType.Boombox: {
                    AddEffect(EffectType.BoomBox);
                    aura.SetAuraEnabled(true);
                    aura.SetAuraRadius(_abilitiesSettings.BoomBoxRadius);
                    break;
                }
                case CarType.Armored: {
                    AddEffect(EffectType.Armor);
                    break;
                }
                case CarType.RollsRoyce: {
                    StartCoroutine(IncreaseDamageOnLowHp());
                    break;
                }
            }
            // Every owned car, of any type, watches for enemy Boombox cars. The snapshot is taken
            // after the switch, so each effect added above is kept when ResetAfterDeath clears the
            // others.
            StartCoroutine(CheckForBoomboxNear());
            _abilityEffects.AddRange(currentEffects);
        }

        // Unlike the abilities, this runs on every client, because each client decides how to show
        // this car. Stopping the old coroutine first keeps it from running twice when SetupSpawn
        // starts it again.
        if (this.CarType == CarType.MiniCooper) {
            if (checkForVisibilityCoroutine != null) {
                StopCoroutine(checkForVisibilityCoroutine);
            }
            checkForVisibilityCoroutine = StartCoroutine(CheckForVisibility());
        }
    }

    /// <summary>
    /// Returns the first active effect of the type, or null if there is none.
    /// </summary>
    public Effect GetEffect(EffectType effectType) {
        for (int i = 0; i < currentEffects.Count; i++) {
            if (currentEffects[i].type == effectType) {
                return currentEffects[i];
            }
        }
        return null;
    }

    public Effect AddEffect(EffectType effectType) {
        var effect = new Effect(effectType);
        return AddEffect(effect);
    }
    /// <summary>
    /// The same type may be added more than once. Fire and Repair also raise the flags that
    /// OnPhotonSerializeView sends to other clients.
    /// </summary>
    public Effect AddEffect(Effect effect) {
        currentEffects.Add(effect);
        if (effect.type == EffectType.Fire) {
            MasterAudio.PlaySound3DAtVector3("Fire", transform.position);
            isOnFire = true;
        } else if (effect.type == EffectType.Repair) {
            isHealed = true;
        }
        if (IsMainPlayer) {
            _hud.AddEffect(effect);
        }
        return effect;
    }
    /// <summary>
    /// A flag is cleared only when no other effect of that type remains. With two Fire effects,
    /// removing one leaves isOnFire true.
    /// </summary>
    public void RemoveEffect(Effect effect) {
        currentEffects.Remove(effect);
        if (effect.type == EffectType.Fire) {
            if (currentEffects.All(e => e.type != effect.type)) {
                isOnFire = false;
            }
        } else if (effect.type == EffectType.Repair) {
            if (currentEffects.All(e => e.type != effect.type)) {
                isHealed = false;
            }
        }
        if (IsMainPlayer) {
            _hud.RemoveEffect(effect);
        }
    }

    /// <summary>
    /// Every frame while alive, pickups closer than MagnetRadius (measured in 3D) and within 4
    /// units of height are pulled toward the car at MagnetMoveSpeed per second. The aura shows
    /// whether any pickup was pulled this frame.
    /// </summary>
    IEnumerator GrabBarrelFromDistance() {
        while (true) {
            if (!damageable.isAlive) {
                yield return null;
                continue;
            }
            var anyClosePickables = false;
            foreach (var pickableItem in PickupItem.AllPickupItems) {
                if (Vector3.Distance(transform.position, pickableItem.transform.position) < _abilitiesSettings.MagnetRadius) {
                    if (Mathf.Abs(transform.position.y - pickableItem.transform.position.y) < 4f) {
                        pickableItem.transform.position = Vector3.MoveTowards(pickableItem.transform.position, transform.position, _abilitiesSettings.MagnetMoveSpeed * Time.deltaTime);
                        anyClosePickables = true;
                    }
                }
            }
            (aura as MagnetAuraEffect).SetPickableIsNear(anyClosePickables);
            yield return null;
        }
    }

    /// <summary>
    /// The Snowmobile gains a barrier from any pickup: with 500 max hitpoints and a 0.2 share, that
    /// is 100. In GrabPoints the local score counts up, and ScoreboardStateHolderOnOnUpdateState
    /// later overwrites it. In TeamDeathmatch an ExtraDamage pickup starts the boost or refills its
    /// timer, a Heal pickup adds a barrier, and a Repair pickup restores hitpoints.
    /// </summary>
    public void OnPickUp(PickableType type) {
        MasterAudio.PlaySound3DAtVector3("PickUp", transform.position);
        if (CarType == CarType.Snowmobile) {
            damageable.RemoteAddBarrier(ViewId, Mathf.RoundToInt(damageable.maxHitpoints * _abilitiesSettings.PctHealthBarierOnPickUp));
        }
        if (GameModePicker.GameMode == GameMode.GrabPoints) {
            CurrScore++;
        } else if (GameModePicker.GameMode == GameMode.TeamDeathmatch) {
            if (type == PickableType.ExtraDamage) {
                if (GetEffect(EffectType.ExtraDamage) == null) {
                    StartCoroutine(ExtraDamage());
                } else {
                    extraDamageTime = _abilitiesSettings.ExtraDamageTime;
                }
            } else if (type == PickableType.Heal) {
                damageable.RemoteAddBarrier(ViewId, Mathf.RoundToInt(damageable.maxHitpoints * TeamDeathmatchGameMode.PickableBarrier));
            } else if (type == PickableType.Repair) {
                damageable.RemoteHeal(ViewId, ViewId, Mathf.RoundToInt(damageable.maxHitpoints * TeamDeathmatchGameMode.PickableHeal));
            }
        }
    }

    public int CurrScore;

    /// <summary>
    /// The boost adds to the base factor: a base of 1.2 with an ExtraDamageFactor of 0.5 gives 1.7.
    /// Progress climbs from 0 to 1 as the timer, which OnPickUp may refill, runs down. The base
    /// factor is restored when the timer runs out.
    /// </summary>
    IEnumerator ExtraDamage() {
        var effect = new Effect(EffectType.ExtraDamage);

        // Bonus is added to the base factor, not multiplied.
        WeaponController.DamageKoeff = (_abilitiesSettings.ExtraDamageFactor + _baseDamageKoeff);
        currentEffects.Add(effect);
		if (IsMainPlayer) {
			_hud.AddEffect(effect);
		}
        
        var totalTime = _abilitiesSettings.ExtraDamageTime;
        extraDamageTime = totalTime;
        while (extraDamageTime > 0) {
            extraDamageTime -= Time.deltaTime;
            effect.progress = 1 - extraDamageTime / totalTime;
            yield return null;
        }
        currentEffects.Remove(effect);
		if (IsMainPlayer) {
			_hud.RemoveEffect(effect);
		}
        WeaponController.DamageKoeff = _baseDamageKoeff;
    }

    /// <summary>
    /// Counts invincibilityTime down from InvincibilityTime while the effect's progress climbs from
    /// 0 to 1, then removes the effect from the list and the HUD.
    /// </summary>
    IEnumerator Invincibility() {
        var effect = new Effect(EffectType.Invincibility);
        currentEffects.Add(effect);
		if (IsMainPlayer) {
			_hud.AddEffect(effect);
		}
        var totalTime = _abilitiesSettings.InvincibilityTime;
        invincibilityTime = totalTime;
        while (invincibilityTime > 0) {
            invincibilityTime -= Time.deltaTime;
            effect.progress = 1 - invincibilityTime / totalTime;
            yield return null;
        }
        currentEffects.Remove(effect);
		if (IsMainPlayer) {
			_hud.RemoveEffect(effect);
		}
    }

    public bool IsInvisible { get { return _isInvisible; } }

    /// <summary>
    /// After a 1.5 s delay, time builds up each frame while the car is not shooting, has a
    /// scoreboard score of zero and is alive. The moment any of these fails, time drops to 0, and
    /// it is capped at InvisibilityCooldown. The owner adds the effect once half the cooldown has
    /// passed. The car turns invisible only when time reaches the cap, which the clamp makes an
    /// exact match.
    /// </summary>
    IEnumerator CheckForVisibility() {
        _isInvisible = false;

        var invisibleEffect = new Effect(EffectType.Invisible);
        invisibleEffect.isCooldown = true;

        yield return new WaitForSeconds(1.5f);

        var carInvisibilityEffect = GetComponentInChildren<CarInvisibilityEffect>();
        var time = 0f;
        while (true) {

            var setInvisible =
                !WeaponController.IsShooting &&
                _scoreboardStateHolder.GetScore(UnitIdUtils.GetUnitId(ViewId)) == 0 &&
                damageable.isAlive;
            time += setInvisible ? Time.deltaTime : -time;
            if (time > _abilitiesSettings.InvisibilityCooldown) {
                time = _abilitiesSettings.InvisibilityCooldown;
            }

            if (photonView.isMine) {
                if (setInvisible && !currentEffects.Contains(invisibleEffect) && time > _abilitiesSettings.InvisibilityCooldown / 2) {
                    AddEffect(invisibleEffect);
                }
            }

            // Maps the second half of the cooldown to 0 through 1. With a cooldown of 4 and time
            // 3, 2 × (0.75 − 0.5) gives 0.5. Anything up to half the cooldown gives 0.
            invisibleEffect.progress = Mathf.Clamp01(2f * (time / _abilitiesSettings.InvisibilityCooldown - 0.5f));

            if (setInvisible && !IsInvisible && time == _abilitiesSettings.InvisibilityCooldown) {
                MasterAudio.PlaySound3DAtVector3("Invisible", transform.position);
                // Allies, which include the owner's own view, see a see-through effect. Enemies
                // have their renderers, flares, health bar, offscreen indicator and planar shadow
                // hidden.
                if (Team == PlayerTeam) {
                    if (!carInvisibilityEffect) {
                        // With no CarInvisibilityEffect child, the coroutine ends for good on this
                        // client until SetupSpawn or ApplyCarState starts it again.
                        yield break;
                    }
                    carInvisibilityEffect.SetActive(true);
                } else {
                    var myRenderers = GetComponentsInChildren<Renderer>();
                    foreach (var renderer in myRenderers) {
                        if (!renderer.enabled) {
                            continue;
                        }
                        _disabledRenderers.Add(renderer);
                        renderer.enabled = false;
                    }
                    _carFlares.gameObject.SetActive(false);
                    _healthbar.gameObject.SetActive(false);
                    _offscreenIndicator.gameObject.SetActive(false);

                    var shadowCaster = GetComponentInChildren<PlanarShadowCaster>(true);
                    // The shadow caster's prior state is saved so it is restored as it was, rather
                    // than forced on.
                    wasShadowCasterEnabled = shadowCaster.enabled;
                    shadowCaster.enabled = false;
                }
                _isInvisible = true;
            } else if (!setInvisible && IsInvisible) {
                if (Team == PlayerTeam) {
                    if (photonView.isMine) {
                        RemoveEffect(invisibleEffect);
                    }
                    carInvisibilityEffect.SetActive(false);
                } else {
                    foreach (var renderer in _disabledRenderers) {
                        renderer.enabled = true;
                    }
                    _disabledRenderers.Clear();
                    _carFlares.gameObject.SetActive(true);
                    _healthbar.gameObject.SetActive(true);
                    _offscreenIndicator.gameObject.SetActive(true);

                    var shadowCaster = GetComponentInChildren<PlanarShadowCaster>(true);
                    shadowCaster.enabled = wasShadowCasterEnabled;
                }
                _isInvisible = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each frame, finds the first live enemy Boombox within BoomBoxRadius. If the car is faster
    /// than its max forward speed, it brakes. The speed flag and the Slow effect are switched on
    /// when a Boombox first comes close and off when none is close.
    /// </summary>
    IEnumerator CheckForBoomboxNear() {
        var slowEffect = new Effect(EffectType.Slow);
        while (true) {
            var isBoomboxClose = false;
            for (var i = 0; i < PlayersList.Count; i++) {
                var carScript = PlayersList[i];
                if (carScript != null &&
                    carScript.Team != Team &&
                    carScript.CarType == CarType.Boombox &&
                    carScript.damageable.isAlive &&
                    Vector3.Distance(transform.position, carScript.transform.position) < _abilitiesSettings.BoomBoxRadius) {
                    isBoomboxClose = true;
                    if (_vehicleController.speed > _vehicleController.MaxSpeedForward) {
                        _vehicleController.brakeInput = 1f;
                    }
                    break;
                }
            }
            if (isBoomboxClose && !currentEffects.Contains(slowEffect)) {
                _vehicleController.VehicleSpeed.BommBoxApplied = true;
                AddEffect(slowEffect);
            } else if (!isBoomboxClose && currentEffects.Contains(slowEffect)) {
                _vehicleController.VehicleSpeed.BommBoxApplied = false;
                RemoveEffect(slowEffect);
            }
            yield return null;
        }
    }

    /// <summary>
    /// When hitpoints plus barrier exceed the maximum, the barrier bar is full and health is shown
    /// as a share of the total. For example, 400 hitpoints and a 200 barrier against a 500 maximum
    /// give a total of 600, so barrier is 1 and health is 0.667. Otherwise the barrier bar shows
    /// total over maximum, so 300 plus 100 gives 0.8. The numeric maximum is barrier plus maximum
    /// (700 in the first case). Values are pushed only when they change.
    /// </summary>
    void UpdateHealthBar() {
        float relativeHealth, relativeBarrier;
        var totalHealth = damageable.hitpoints + damageable.barierPoints;
        if (totalHealth > damageable.maxHitpoints) {
            relativeBarrier = 1;
            relativeHealth = damageable.hitpoints / totalHealth;
        } else {
            relativeBarrier = totalHealth / damageable.maxHitpoints;
            relativeHealth = damageable.Health;
        }

        if (damageable.barierPoints == 0) {
            relativeBarrier = 0;
        }

        var maxHealth = (int)(damageable.barierPoints + damageable.maxHitpoints);
        var health = (int)damageable.hitpoints;

        if (IsMainPlayer) {
            if (!Mathf.Approximately(_lastRelativeHealthValue, relativeHealth)) {
                _hud.Health = relativeHealth;
                _lastRelativeHealthValue = relativeHealth;
            }

            if (!Mathf.Approximately(_lastBarrierValue, relativeBarrier)) {
                _hud.Barrier = relativeBarrier;
                _lastBarrierValue = relativeBarrier;
            }

            if (_lastMaxHealth != maxHealth) {
                _hud.SetMaxHealth(maxHealth);
                _lastMaxHealth = maxHealth;
            }

            if (health != _lastHealthValue) {
                _hud.SetCurrentHealth(health);
                _lastHealthValue = health;
            }
        } else {
            if (!Mathf.Approximately(_lastRelativeHealthValue, relativeHealth)) {
                _healthbar.Health = relativeHealth;
                _lastRelativeHealthValue = relativeHealth;
            }

            if (!Mathf.Approximately(_lastBarrierValue, relativeBarrier)) {
                _healthbar.Barrier = relativeBarrier;
                _lastBarrierValue = relativeBarrier;
            }

            if (_lastMaxHealth != maxHealth) {
                _healthbar.SetMaxHealth(maxHealth);
                _lastMaxHealth = maxHealth;
            }
        }
    }

    /// <summary>
    /// The local player's car records damage it receives. On any other car, a hit number appears
    /// only when the local player dealt the hit and that car's health bar is visible. All damage is
    /// reported with the attacker's id, truncated to an int.
    /// </summary>
    void OnDamage(int damagerViewId, float damageAmount) {
        if (IsMainPlayer) {
            _battleResultsCollector.OnDamageReceived(damageAmount);
        } else if (Player != null && Player.ViewId == damagerViewId && _healthbar && _healthbar.gameObject.activeInHierarchy) {
            _healthbar.ShowHit(Mathf.RoundToInt(damageAmount));
        }

        _battleResultsCollector.OnDamage(damagerViewId, (int)damageAmount);
    }


    /// <summary>
    /// Keeps one Repair effect per healer view id. toRemove collects the keys to drop, because the
    /// dictionary cannot change while Update enumerates it.
    /// </summary>
    private Dictionary<int, Effect> healEffects = new Dictionary<int, Effect>();
    private List<int> toRemove = new List<int>();
    /// <summary>
    /// Sets progress to -1.5 on every heal, and Update adds elapsed time to it. The icon therefore
    /// disappears 1.5 s after the last heal from that healer.
    /// </summary>
    void OnHeal(int healerViewId, float healAmount) {
        if (!healEffects.ContainsKey(healerViewId)) {
            healEffects[healerViewId] = AddEffect(EffectType.Repair);
            healEffects[healerViewId].progress = -1.5f;
        } else {
            healEffects[healerViewId].progress = -1.5f;
        }
    }

    /// <summary>
    /// The scoreboard subscription is made before the "Main" scene early return, so OnDestroy's
    /// unsubscribe always has something to match. In that scene the car stays out of PlayersList
    /// and has its audio turned off.
    /// </summary>
    void Start() {
        ContainerHolder.Container.BuildUp(this);
        
        _scoreboardStateHolder.OnUpdateState += ScoreboardStateHolderOnOnUpdateState;
        
        if (SceneManager.GetActiveScene().name == "Main") {
            enabled = false;
            _vehicleAudio.SetActive(false);
            _vehicleAudioScript.enabled = false;
            return;
        }

        PlayersList.Add(this);

        damageable.OnDamage += OnDamage;
        damageable.OnHeal += OnHeal;
        damageable.OnDeath += OnDeath;

        _carFlares = GetComponentInChildren<DesertWars.CarFlaresScript>();


        // The local player's car claims the static Player and PlayerTeam, takes over the tagged
        // camera controller, and gets input and a target selector.
        if (IsMainPlayer) {
            Player = this;
            PlayerTeam = Team;
            _hud.HealthVisible = true;
            GameObject camControllerGO = GameObject.FindGameObjectWithTag("CameraController");
            camController = camControllerGO.GetComponent<EVP.VehicleCameraController>();
            camController.target = transform;
            _hud.Health = 1f;
            _hud.AmmoPercent = 1f;
            camController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
            damageable.OnDamage += (damagerViewId, damageAmount) => {
                // Shake grows with damage as a share of max hitpoints, clamped to 2 through 6. A
                // hit of 100 against 500 gives 25 × 0.2 = 5.
                var shakeAmount = (int)Mathf.Clamp(25 * damageAmount / damageable.maxHitpoints, 2, 6);
                CameraShakeRandom.instance.Shake(shakeAmount);
            };

            if (!PlayerControlledByAI) {
                gameObject.AddComponent<EVP.VehicleStandardInput>();
                TargetSelector targetSelector = WeaponController.TurretController.gameObject.AddComponent<TargetSelector>();
                targetSelector.Owner = this;
                WeaponController.TurretController.TargetSelector = targetSelector;
            } else {
                gameObject.AddComponent<BotBrain>();
                TargetSelector targetSelector = WeaponController.TurretController.gameObject.AddComponent<TargetSelector>();
                targetSelector.Owner = this;
                WeaponController.TurretController.TargetSelector = targetSelector;
                WeaponController.IsBot = true;
            }
        } else {
            // Cars not controlled by the local player return to their spawn point when the
            // damageable destroys its object.
            damageable.OnDestroyObject += SetupSpawn;
            if (IsBot) {
                gameObject.AddComponent<BotBrain>();
                TargetSelector targetSelector = WeaponController.TurretController.gameObject.AddComponent<TargetSelector>();
                targetSelector.Owner = this;
                WeaponController.TurretController.TargetSelector = targetSelector;
                WeaponController.IsBot = true;
            } else {
                // Remote human cars are puppets. Physics-driven scripts and gravity are turned
                // off, and the wheels follow the network.
                foreach (MonoBehaviour script in _disableOnPuppet) {
                    script.enabled = false;
                }

                _puppetWheels.Init();
                _carGravityController.useGravity = false;
                ShadowProjector.enabled = false;
            }

            _healthbarSpawner.ForceSpawn();
            _healthbar = _healthbarSpawner.Widget.GetComponent<HealthBar>();
            _healthbar.owner = this;
            // Ally or enemy is decided against the local Photon player's team, not against
            // PlayerTeam.
            if (Team == PhotonNetwork.player.GetTeam()) {
                _healthbar.IsAlly = true;
            } else {
                _targetMarkerSpawner.ForceSpawn();
                _targetOffscreenIndicatorSpawner.ForceSpawn();
                _offscreenIndicator = _targetOffscreenIndicatorSpawner.Widget.GetComponent<OffscreenIndicator>();
                _healthbar.IsAlly = false;
            }
        }
        
        // A car that appears while the match is still preparing is hidden and parked like the
        // others.
        if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null && GameModePicker.instance.GameModeObject.PreparingToStart) {
            ResetBeforeMatch();
        }
    }

    /// <summary>
    /// Every client clears the wait, so the respawn countdown loops in ResetAfterDeath end on their
    /// next frame.
    /// </summary>
    public void ResetRespawnTimer() {
        this.PhotonView.RPC("ResetTimer", PhotonTargets.All);
    }

    [PunRPC]
    void ResetTimer() {
        if (!gameObject.activeInHierarchy) { return; }
        _timeUntilRespawn = 0;
    }

    float _timeUntilRespawn = 0;
    Coroutine _resetAfterDeath;
    /// <summary>
    /// The destroy effect plays for DestroyEffectTime before the countdown for the rest starts. A
    /// timer of 10 with an effect time of 2 leaves 8, so the total is 10. Calling ResetTimer during
    /// either wait cuts it short. Before a match, the local player's camera is parked at the game
    /// mode's overview point instead.
    /// </summary>
    IEnumerator ResetAfterDeath(int timer, bool beforeMatch = false) {
        if (IsMainPlayer) {
            if (beforeMatch) {
                if (GameModePicker.instance != null) {
                    var gameModeObject = GameModePicker.instance.GameModeObject;
                    camController.transform.position = gameModeObject.overviewCameraPosition.position;
                    camController.transform.rotation = gameModeObject.overviewCameraPosition.rotation;
                }
                camController.target = null;
                camController.mode = EVP.VehicleCameraController.Mode.LookAt;
                camController.enabled = false;
                camController.GetComponentInChildren<Camera>().fieldOfView = 60;

                var speedEffects = camController.GetComponentInChildren<CameraSpeedEffects>(true);
                speedEffects.enabled = false;
            }
        }
        _timeUntilRespawn = timer - Damageable.DestroyEffectTime;
		var effectTime = Damageable.DestroyEffectTime;
		while (effectTime > 0 && _timeUntilRespawn > 0) {
			effectTime -= Time.deltaTime;
			yield return null;
		}
        
        isOnFire = false;
        isHealed = false;
        // Removes through RemoveEffect one at a time so HUD entries and the fire and heal flags
        // stay in step; the ability effects added once at spawn stay.
        foreach (var effect in currentEffects.Except(_abilityEffects).ToList()) {
            RemoveEffect(effect);
        }

        WeaponController.ResetAfterDeath();
        _vehicleController.VehicleSpeed.BmwSpeedBoostApplied = false;
        _vehicleController.VehicleSpeed.BommBoxApplied = false;

        // While waiting, the local player's camera follows the first live car on PlayerTeam. If
        // there is none, it switches to mouse orbit. Before a match the camera stays at the
        // overview point and only the timer counts down.
        while (IsMainPlayer && _timeUntilRespawn > 0) {
            if (!beforeMatch) {
                var isTargetMissing = camController.target == null || camController.target == transform;
                if (!isTargetMissing) {
                    var currentTargetCar = camController.target.GetComponent<CarScript>();
                    isTargetMissing = currentTargetCar == null || !currentTargetCar.damageable.isAlive;
                }
                if (isTargetMissing) {
                    var foundNewTarget = false;
                    for (int i = 0; i < PlayersList.Count; i++) {
                        var carScript = PlayersList[i];
                        if (carScript.damageable.isAlive && carScript.Team == PlayerTeam) {
                            camController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
                            camController.target = carScript.transform;
                            foundNewTarget = true;
                            break;
                        }
                    }
                    if (!foundNewTarget) {
                        camController.target = null;
                        camController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;
                    }
                }
            }
            _timeUntilRespawn -= Time.deltaTime;
            yield return null;
        }

        while (!IsMainPlayer && _timeUntilRespawn > 0) {
            _timeUntilRespawn -= Time.deltaTime;
            yield return null;
        }

        // The car moves to its spawn point before the damageable is reset, then fades back in. The
        // local player's camera, health display, smoke and speed effects come back, or another
        // car's health bar and indicator do.
        SetupSpawn();
        damageable.ResetAfterDeath();
        _bodyChanger.FadeIn();
        _carFlares.gameObject.SetActive(true);
        _hud.UpdateAllRespawnTimers();
        if (IsMainPlayer) {
			camController.enabled = true;
            camController.target = transform;
            camController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
			_hud.HealthVisible = true;
            CarSmoke.gameObject.SetActive(true);
            camController.ResetCamera();

            var speedEffects = camController.GetComponentInChildren<CameraSpeedEffects>(true);
            speedEffects.enabled = true;
        } else {
            _healthbar.gameObject.SetActive(true);
            if (_offscreenIndicator != null) {
                _offscreenIndicator.gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Runs on every client. The local player's car opens a respawn screen lasting
    /// ResetAfterDeathTime, which tells the game mode when it completes. Other cars hide their
    /// bars. Any running respawn coroutine is stopped before a new one starts.
    /// </summary>
    public void OnDeath(int killerId) {
        _hud.OnKill(killerId, photonView.viewID);
        if (IsMainPlayer) {
            if (aura != null) {
                aura.SetAuraEnabled(false);
            }
            _hud.HealthVisible = false;
            var respawnScreen = _gui.Show<DesertWars.RespawnScreen>(GuiScreenType.Modal, withFade: false);
            respawnScreen.Setup(
                processMessage: _localizationData.Get("Respawning"),
                lastSecondMessage: _localizationData.Get("Getready"),
                duration: ResetAfterDeathTime,
                onComplete: () => {
                    _gui.Hide(respawnScreen.gameObject);
                    GameModePicker.instance.GameModeObject.OnPlayerRespawn();
                },
                showStatisticsScreen: false, 
                showPogressBar: true
            );
            respawnScreen.MoveRespawnStatusBar(onRespawn: true);
            CarSmoke.gameObject.SetActive(false);
        } else {
            _healthbar.MoveNumbersToPool();
            _healthbar.gameObject.SetActive(false);
            if (_offscreenIndicator != null) {
                _offscreenIndicator.gameObject.SetActive(false);
            }
        }
        SetOnFire();
        _bodyChanger.FadeOut();
        _carFlares.gameObject.SetActive(false);
        if (_resetAfterDeath != null) {
            StopCoroutine(_resetAfterDeath);
        }
        _resetAfterDeath = StartCoroutine(ResetAfterDeath(ResetAfterDeathTime));

        // Credits a kill made while the local player's ExtraDamage boost was active.
        if (killerId == Player.photonView.viewID && Player.GetEffect(EffectType.ExtraDamage) != null) {
            _battleResultsCollector.KillUnderBonus();
        }
    }

    /// <summary>
    /// Once a second while alive, heals every car on this team within HealerRegenRadius, including
    /// this car itself, by HealerRegenPerSec.
    /// </summary>
    IEnumerator RegenFriends() {
        while (true) {
            yield return new WaitForSeconds(1f);
            if (damageable.isAlive) {
                foreach (var carScript in PlayersList) {
                    if (carScript.Team == this.Team) {
                        if ((carScript.transform.position - transform.position).magnitude <= _abilitiesSettings.HealerRegenRadius) {
                            carScript.damageable.Heal(photonView.viewID, _abilitiesSettings.HealerRegenPerSec);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// While hitpoints are at least the upgrade's HitPoints, the factor is FocusDamageFactor plus
    /// the base; otherwise it is the base. This is recomputed every frame.
    /// </summary>
    IEnumerator IncreaseDamageOnFullHp() {
        var focusEffect = new Effect(EffectType.Focus);
        while (true) {
            var focus = damageable.hitpoints >= _upgradeDef.HitPoints;
            WeaponController.DamageKoeff = focus ? (_abilitiesSettings.FocusDamageFactor + _baseDamageKoeff) : _baseDamageKoeff;
            if (focus && !currentEffects.Contains(focusEffect)) {
                AddEffect(focusEffect);
            }
            if (!focus && currentEffects.Contains(focusEffect)) {
                RemoveEffect(focusEffect);
            }
            yield return null;
        }
    }

    /// <summary>
    /// The bonus grows with missing health. At 250 of 500 hitpoints, a RadeDamageFactor of 1 and a
    /// base of 1, 0.5 × 1 + 1 gives 1.5. At full health the factor equals the base and the Rage
    /// effect is removed.
    /// </summary>
    IEnumerator IncreaseDamageOnLowHp() {
        var rageEffect = new Effect(EffectType.Rage);
        while (true) {
            var hpPercent = damageable.hitpoints / _upgradeDef.HitPoints;
            var rage = hpPercent < 1;
            WeaponController.DamageKoeff = ((1 - hpPercent) * _abilitiesSettings.RadeDamageFactor) + _baseDamageKoeff;
            if (rage && !currentEffects.Contains(rageEffect)) {
                AddEffect(rageEffect);
            }
            if (!rage && currentEffects.Contains(rageEffect)) {
                RemoveEffect(rageEffect);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits until any wheel touches the ground, then holds the speed boost for
    /// SedanTimeIncreaseSpeedOnStart seconds. It runs once per ApplyCarState call, not once per
    /// respawn.
    /// </summary>
    IEnumerator IncreaseSpeedOnStart() {
        while (!_wheelColliders.Any(w => w.isGrounded)) {
            yield return null;
        }

        var effect = new Effect(EffectType.FastStart);
        currentEffects.Add(effect);
		if (IsMainPlayer) {
			_hud.AddEffect(effect);
		}
        _vehicleController.VehicleSpeed.BmwSpeedBoostApplied = true;
        var totalTime = _abilitiesSettings.SedanTimeIncreaseSpeedOnStart;
        var timeLeft = totalTime;
        while (timeLeft > 0) {
            timeLeft -= Time.deltaTime;
            effect.progress = 1 - timeLeft / totalTime;
            yield return null;
        }
        currentEffects.Remove(effect);
		if (IsMainPlayer) {
			_hud.RemoveEffect(effect);
		}
        _vehicleController.VehicleSpeed.BmwSpeedBoostApplied = false;
    }

    /// <summary>
    /// In GrabPoints, the score is the number of items the scoreboard lists for this car's unit id.
    /// It is copied to the health bar and indicator when they exist.
    /// </summary>
    void ScoreboardStateHolderOnOnUpdateState() {
        if (GameModePicker.GameMode == GameMode.GrabPoints) {
            var playerState =
                _scoreboardStateHolder.State.Players.FirstOrDefault(x => x.UnitId == UnitIdUtils.GetUnitId(PhotonView.viewID));
            if (playerState != null) {
                CurrScore = playerState.Items.Count;
                if (_healthbar != null) {
                    _healthbar.Score = playerState.Items.Count;
                }
                if (_offscreenIndicator != null) {
                    _offscreenIndicator.Score = playerState.Items.Count;
                }
            }
        }
    }

    public void TurnOnColliderSafely() {
        StartCoroutine(TurnOnColliderSafelyCr());
    }

    /// <summary>
    /// Keeps the hit box off until the car stops overlapping another car.
    /// </summary>
    IEnumerator TurnOnColliderSafelyCr() {
        while (_collisionChecker.CollidingWithCar()) {
            yield return null;
        }
        damageable.hitBox.enabled = true;

    }

    /// <summary>
    /// The first call creates the burn effect under burnPoint with a world rotation of identity.
    /// Later calls only reactivate it.
    /// </summary>
    void SetOnFire() {
        if (fire == null) {
            fire = Instantiate(burnEffectPrefab);
            fire.transform.SetParent(burnPoint);
            fire.transform.localPosition = Vector3.zero;
            fire.transform.rotation = Quaternion.identity;
        } else if (!fire.activeInHierarchy) {
            fire.SetActive(true);
        }
    }

    /// <summary>
    /// Nothing is updated while disconnected. A target is taken from the selector only when it has
    /// one, so the previous target stays otherwise.
    /// </summary>
    void Update() {
        if (!PhotonNetwork.connected) {
            return;
        }

        UpdateHealthBar();

        if (WeaponController.TurretController.TargetSelector) {
            CarScript newTargetCar = WeaponController.TurretController.TargetSelector.targetCar;
            if (newTargetCar != null) {
                WeaponController.targetCar = newTargetCar;
            }
        }

        if (IsMainPlayer) {
            // The ammo display is capped at 10. A weapon with fewer than 10 rounds shows the exact
            // fraction, so 3 of 5 gives 0.6.
            var ammoForTargetArea = Mathf.Clamp(WeaponController.WeaponUpgradeDef.Ammo, 0, ResetAfterDeathTime);
            if (targetSelector.enabled) {
                if (targetSelector.targetCar != null) {
                    camController.smoothFollow.secondaryTarget = targetSelector.targetCar.transform;
                } else {
                    camController.smoothFollow.secondaryTarget = null;
                }
            }
			if (TargetArea.instance == null) {
				Debug.Log("TargetArea.instance == null");
				return;
			}
            TargetArea.instance.SetMaxAmmo(ammoForTargetArea);
            TargetArea.instance.ammoBlock.SetActive(WeaponController.WeaponUpgradeDef.Ammo > 0);
            if (WeaponController.WeaponUpgradeDef.Ammo < ResetAfterDeathTime) {
                TargetArea.instance.AmmoPercent = WeaponController.ammo * 1.0f / WeaponController.WeaponUpgradeDef.Ammo;
            } else {
                // Coarse display for ten or more rounds, in tenths rounded up: 30 max and 15 left
                // gives 0.5, 14 left 0.5, none 0.
                TargetArea.instance.AmmoPercent = Mathf.CeilToInt(WeaponController.ammo * 10f / WeaponController.WeaponUpgradeDef.Ammo) / 10f;
            }
            TargetArea.instance.ReloadPercent = WeaponController.reloadTimer / WeaponController.WeaponUpgradeDef.ReloadTime;
        }
        
        if (isOnFire) {
            SetOnFire();
        } else if (fire != null && fire.activeInHierarchy) {
            fire.SetActive(false);
        }

        if (isHealed) {
            if (heal == null) {
                heal = Instantiate(healEffectPrefab);
                heal.transform.SetParent(burnPoint);
                heal.transform.localPosition = Vector3.zero;
                heal.transform.localRotation = Quaternion.identity;

                // Each particle shape's scale is set to the body bounds' height, its width and 1,
                // in that order.
                var bounds = _bodyChanger.GetBoundingBox();
                foreach (var ps in heal.GetComponentsInChildren<ParticleSystem>()) {
                    var shapeModule = ps.shape;
                    shapeModule.scale = new Vector3(bounds.size.y, bounds.size.x, 1);
                }
            } else if (!heal.activeInHierarchy) {
                heal.SetActive(true);
            }
        } else if (heal != null && heal.activeInHierarchy) {
            heal.SetActive(false);
        }

        foreach (var healEffect in healEffects) {
            healEffect.Value.progress += Time.deltaTime;
            if (healEffect.Value.progress >= 0) {
                toRemove.Add(healEffect.Key);
                RemoveEffect(healEffect.Value);
            }
        }
        for (var i = 0; i < toRemove.Count; i++) {
            var key = toRemove[i];
            healEffects.Remove(key);
        }
        toRemove.Clear();
    }

    /// <summary>
    /// Raises the static event, clears this car's HUD effects, leaves PlayersList, destroys the
    /// spawned widgets, gives up the Player slot if this car holds it, and unsubscribes from the
    /// scoreboard.
    /// </summary>
    void OnDestroy() {
        OnCarScriptDestroyed(this);
        if (IsMainPlayer) {
            foreach (var effect in currentEffects) {
                _hud.RemoveEffect(effect);
            }
        }
        PlayersList.Remove(this);
        _healthbarSpawner.ForceDestroy();
        _targetMarkerSpawner.ForceDestroy();
        _targetOffscreenIndicatorSpawner.ForceDestroy();
        if (IsMainPlayer && Player == this) {
            Player = null;
        }
        if (_scoreboardStateHolder != null) {
            _scoreboardStateHolder.OnUpdateState -= ScoreboardStateHolderOnOnUpdateState;
        }
    }

    /// <summary>
    /// Acts only on the local player's own car.
    /// </summary>
    public static void ResetVehicle() {
        if (Player != null && Player.IsMainPlayer) {
            Player.ResetThisVehicle();
        }
    }

    public void ResetThisVehicle() {
        if (!photonView.isMine) { return; }
        _carRestoreScript.ResetCar();
        _vehicleDamage.Repair();
    }

    /// <summary>
    /// Linear search of PlayersList. Returns null if no car has that view id.
    /// </summary>
    public static CarScript GetByViewId(int viewId) {
        for (var i = 0; i < PlayersList.Count; i++) {
            var carScript = PlayersList[i];
            if (carScript.ViewId == viewId) {
                return carScript;
            }
        }
        return null;
    }

    /// <summary>
    /// Bots are matched by view id and human cars by owner actor number. Null entries are skipped.
    /// </summary>
    public static CarScript GetByUnitId(int unitId) {
        for (var i = 0; i < PlayersList.Count; i++) {
            var carScript = PlayersList[i];
            if (carScript == null) {
                continue;
            }

            if (carScript.IsBot) {
                if (carScript.ViewId == unitId) {
                    return carScript;
                }
            } else if (carScript.photonView.OwnerActorNr == unitId) {
                return carScript;
            }
        }
        return null;
    }

    public int ViewId { get { return this.PhotonView.viewID; } }

    /// <summary>
    /// These are deferred queries, so they reflect PlayersList at the time they are enumerated.
    /// </summary>
    public IEnumerable<CarScript> Enemies {
        get {
            return PlayersList.Where(x => x.Team != this.Team);
        }
    }

    public IEnumerable<CarScript> Teammates {
        get {
            return PlayersList.Where(x => x.Team == this.Team);
        }
    }

    /// <summary>
    /// True only for the owned, non-bot car. Bots owned by this client are excluded.
    /// </summary>
    public bool IsMainPlayer { get { return this.PhotonView.isMine && !_isBot; } }
    public bool IsBot { get { return _isBot; } set {_isBot = value; } }
    public void DestroyCar() {
        if (!this.PhotonView.isMine) { return; }
        PhotonNetwork.Destroy(PhotonView);
    }

    /// <summary>
    /// Stops any respawn in progress, fades the body out at once and stops all motion. It then
    /// starts a 1000 s respawn wait in before-match mode, which ResetRespawnTimer ends. SetupSpawn
    /// returns the car to its spawn point.
    /// </summary>
    public void ResetBeforeMatch() {
        var carInvisibilityEffect = GetComponentInChildren<CarInvisibilityEffect>();
        if (carInvisibilityEffect) {
            carInvisibilityEffect.Disable();
        }
        if (IsMainPlayer) {
            if (aura != null) {
                aura.SetAuraEnabled(false);
            }
            _hud.HealthVisible = false;
            CarSmoke.gameObject.SetActive(true);
            camController.mode = EVP.VehicleCameraController.Mode.LookAt;
        }
        damageable._rigidbody.velocity = Vector3.zero;
        damageable._rigidbody.angularVelocity = Vector3.zero;
        _bodyChanger.FadeOut(0);
        if (_resetAfterDeath != null) {
            StopCoroutine(_resetAfterDeath);
        }
        _carFlares.gameObject.SetActive(false);
        _resetAfterDeath = StartCoroutine(ResetAfterDeath(1000, true));
        SetupSpawn();
    }

    public CollisionChecker CollisionChecker { get { return _collisionChecker; } }

    /// <summary>
    /// After a master client switch, the owning client re-enables its vehicle controller.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
        if (photonView.isMine) {
            _vehicleController.enabled = true;
        }
    }
}
