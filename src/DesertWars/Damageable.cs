/*
 * Tracks a car's hitpoints and barrier and synchronises them over Photon, turning hits into
 * deaths, respawns and statistics. Local hits pile up in ApplyDamage and the timer in Update, and
 * TrySendDamage sends the total in one RemoteApplyDamage RPC. That RPC scales the damage for newer
 * players, takes it from the barrier first and then from hitpoints, and broadcasts RegisterDeath
 * when hitpoints reach zero. Only the owning client ticks damage-over-time effects and starts
 * regeneration. The main player's car also keeps damagerInfos, the direction and recent damage of
 * each enemy, sorted so that the heaviest recent attacker comes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogic.Settings;
using LordaraLib.SharedLogicClient;
using Pathfinding;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using Random = UnityEngine.Random;
using Scoreboard = TestPlugins.DesertWars.Protobuff.HudScoreboardMessage;
using Object = UnityEngine.Object;


namespace DesertWars
{
    public class Damageable : Photon.PunBehaviour
    {
        [Dependency] private BattleResultsCollector _battleResultsCollector;
        [Dependency] private LordaraLib.SharedLogic.Modules.ExperienceModule _expModule;
        [Dependency] private CarsAbilitiesSettings _abilitiesSettings;
        [Dependency] private HUD _hud;
        [Dependency] private ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private GameStatisticsModule _gameStatisticsModule;
        public BoxCollider hitBox;
        [SerializeField] public Rigidbody _rigidbody;
        [SerializeField] private MonoBehaviour[] _componentsToDestroy;
        [SerializeField] private MonoBehaviour[] _componentsToDisable;
        [SerializeField] private ParticleSystem _deathEffect;
        [SerializeField] private AudioSource _explosionSound;
        [SerializeField] private PhotonView _photonView;
        [SerializeField] private CarGravityController _carGravityController;
        public DestroyerBomb DestroyerBomb;

        /// <summary>
        /// OnDeath receives the view id of the killer.
        /// </summary>
        public Action<int> OnDeath = i => { };
        public Action OnBirth = () => { };
        public Action OnDestroyObject = () => { };
        public Action<int, float> OnDamage = (int damagerViewId, float damageAmount) => { };

        public Action OnRegenerate = () => { };
        public Action<int, float> OnHeal = (int healerViewId, float healValue) => { };

        [NonSerialized] public bool isAlive = true;

        [SerializeField] public float hitpoints = 100;
        public float maxHitpoints = 100;
        public float maxBarrier = 100;

        /// <summary>
        /// Holds damage applied locally but not yet sent; TrySendDamage sends it once it reaches
        /// _minDamageToSend.
        /// </summary>
        private float _accumulatedDamage;
        private float _minDamageToSend = 6;

        /// <summary>
        /// Hitpoints are regained in steps of _regenPerSecond, one step per second, after a delay
        /// of _regenCooldown seconds without damage.
        /// </summary>
        private float _regenPerSecond = 5;
        private float _regenCooldown = 2;


        public float barierPoints;

        private Coroutine _regenCoroutine;
        private CarScript _owner;
        private Rigidbody _rb;
        private DateTime _spawnTime;
        /// <summary>
        /// Holds the fraction of maxHitpoints built up toward the next regeneration step, for
        /// display, and goes back to zero after each step.
        /// </summary>
        public float HealthRegenAmount;
        private DamagerInfoComparer diComparer = new DamagerInfoComparer();

        /// <summary>
        /// Holds one entry per enemy car, and is filled and updated only on the main player's car.
        /// </summary>
        public List<DamagerInfo> damagerInfos = new List<DamagerInfo>(3);

        private CarUpgradeDef _upgradeDef;

        [SerializeField] private ForceMode _forceMode = ForceMode.Impulse;
        [SerializeField] private float koefOfForce = 250;

        /// <summary>
        /// Health is the ratio of hitpoints to maxHitpoints clamped to 0..1; the damage rules for
        /// newer players in RemoteApplyDamage compare it against 0.2.
        /// </summary>
        public float Health => Mathf.Clamp01(hitpoints / maxHitpoints);

        public static Action OnSomebodyDied = () => { };

        /// <summary>
        /// Counts seconds while damage is waiting to be sent; TrySendDamage waits for at least 0.05
        /// seconds of it.
        /// </summary>
        private float _damageAgrigatorTimer;
        private int _lastDamagerViewId;

        public static bool noDamageAll = false;
        private const float GlobalDamageScale = 1;

        public Action OnDebugDeath = () => { };

        public const float DestroyEffectTime = 2.4f;

        private class DOTInfo
        {
            /// <summary>
            /// DmgTime is the seconds left and DmgDuration the full length, so their ratio drives
            /// the effect's progress from 1 down to 0.
            /// </summary>
            public int DamagerViewId;
            public float DmgPerSec;
            public float DmgTime;
            public float DmgDuration;
            public Effect effect;
        }

        private List<DOTInfo> _dotsInfo = new List<DOTInfo>();

        public bool noDamage;

        private void Awake()
        {
            // Injects the [Dependency] fields, which ApplyUpgrade and the damage and death code
            // read.
            ContainerHolder.Container.BuildUp(this);
            _rb = GetComponent<Rigidbody>();
            _owner = GetComponent<CarScript>();
        }

        private void Start()
        {
            // Only the owning client starts regeneration, because its hitpoints are the ones sent
            // to other clients by OnPhotonSerializeView.
            if (photonView.isMine)
            {
                ResetRegeneration();
            }

            _spawnTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Resets hitpoints to the upgrade's full value. The barrier cap is a fraction of
        /// hitpoints, raised for snowmobiles; for example, 200 hitpoints and a fraction of 0.25
        /// give maxBarrier 50.
        /// </summary>
        public void ApplyUpgrade(CarUpgradeDef upgradeDef)
        {
            _upgradeDef = upgradeDef;
            hitpoints = upgradeDef.HitPoints;
            maxHitpoints = upgradeDef.HitPoints;
            _regenPerSecond = upgradeDef.RegenPerSecond;
            _regenCooldown = upgradeDef.RegenCooldown;

            float barrierPoints = _abilitiesSettings.BasePctHealthMaxBarrier;
            if (_owner.CarType == CarType.Snowmobile)
            {
                barrierPoints += _abilitiesSettings.ExtraPctHealthMaxBarrier;
            }

            maxBarrier = Mathf.RoundToInt(maxHitpoints * barrierPoints);
        }

        public void ResetAfterDeath()
        {
            // Pending damage-over-time is dropped first, so a respawned car takes no burn from
            // before its death. ApplyUpgrade then restores full hitpoints, which needs an earlier
            // ApplyUpgrade call to have stored _upgradeDef.
            _dotsInfo.Clear();
            ApplyUpgrade(_upgradeDef);

            isAlive = true;

            // Setting isAlive before this matters: if the car respawns within DestroyEffectTime,
            // DestroyWithEffect no longer freezes it.
            _deathEffect.Stop();
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            _spawnTime = DateTime.UtcNow;
            OnBirth.Invoke();
        }

        private void ResetRegeneration()
        {
            // Stopping the running coroutine restarts the cooldown, so each hit delays
            // regeneration again.
            if (_regenCoroutine != null)
            {
                StopCoroutine(_regenCoroutine);
            }

            _regenCoroutine = StartCoroutine(Regenerate());
        }

        private IEnumerator Regenerate()
        {
            HealthRegenAmount = 0f;
            yield return new WaitForSeconds(_regenCooldown);
            var timer = 0f;
            // timer-- keeps the part beyond one second, so the steps stay one second apart. For
            // example, with 5 per second and 100 maxHitpoints, HealthRegenAmount reaches 0.05 just
            // before each step of 5 hitpoints.
            while (hitpoints < maxHitpoints)
            {
                timer += Time.deltaTime;
                HealthRegenAmount += _regenPerSecond * Time.deltaTime / maxHitpoints;
                if (timer >= 1f)
                {
                    timer--;
                    HealthRegenAmount = 0f;
                    hitpoints = Mathf.Clamp(hitpoints + _regenPerSecond, 0f, maxHitpoints);
                    OnRegenerate();
                }

                yield return null;
            }

            HealthRegenAmount = 0f;
        }

        /// <summary>
        /// An invincible car ignores damage completely. A single hit above 5% of maxHitpoints
        /// (above 5 for 100) asks to be sent right away, but TrySendDamage still requires its
        /// minimum amount and delay.
        /// </summary>
        public void ApplyDamage(int damagerViewId, float damageAmount)
        {
            if (_owner.GetEffect(EffectType.Invincibility) != null)
                return;

            _accumulatedDamage += damageAmount;
            _lastDamagerViewId = damagerViewId;
            if (damageAmount > maxHitpoints * 0.05f)
            {
                TrySendDamage();
            }
        }

        [PunRPC]
        public void RemoteApplyDamage(int damagerViewId, int targetViewId, float damageAmount)
        {
            // Runs on every client, but only the target's own view changes hitpoints and barrier.
            damageAmount *= GlobalDamageScale;

            if (photonView.viewID == targetViewId)
            {
                // For a player with no wins, a hit from anyone but the local player that would be
                // lethal is spared, so hitpoints and barrier stay the same.
                bool isLethalHitSpared = _expModule.MatchesWon == 0 && (CarScript.Player.ViewId != damagerViewId && damageAmount > hitpoints);

                if (!isLethalHitSpared)
                {
                    if (_expModule.MatchesWon == 0 && CarScript.Player.ViewId != damagerViewId)
                    {
                        // Damage is scaled by the health ratio, so 30 damage at half health
                        // becomes 15, and nothing gets through below 20% health.
                        damageAmount *= Health;
                        if (Health < 0.2f)
                        {
                            damageAmount = 0;
                        }
                    }

                    //temporal procedures until backend balance
                    if (_expModule.MatchesWon <= 2 && CarScript.Player.ViewId != damagerViewId)
                    {
                        // With two wins or fewer, damage from others is halved. It drops to zero
                        // below 20% health for allies when the allied lead is under 2 points, and
                        // for enemies when the lead is 2 or more. When the lead is 2 or more,
                        // damage to allies is doubled after the halving.
                        damageAmount /= 2;

                        int enemyTeamScore = _scoreboardStateHolder.GetTeamScore(TestPlugins.DesertWars.Protobuff.Team.Enemy);
                        int teamScore = _scoreboardStateHolder.GetTeamScore(CarScript.PlayerTeam);

                        if (Health < 0.2f && _owner.Team == TestPlugins.DesertWars.Protobuff.Team.Allies && (teamScore - enemyTeamScore) < 2)
                        {
                            damageAmount = 0;
                        }

                        if (Health < 0.2f && _owner.Team == TestPlugins.DesertWars.Protobuff.Team.Enemy && (teamScore - enemyTeamScore) >= 2)
                        {
                            damageAmount = 0;
                        }

                        if (_owner.Team == TestPlugins.DesertWars.Protobuff.Team.Allies && (teamScore - enemyTeamScore) >= 2)
                        {
                            damageAmount *= 2f;
                        }
                    }

                    if (_expModule.MatchesWon > 2 && _expModule.MatchesWon < 6 && CarScript.Player.ViewId != damagerViewId)
                    {
                        damageAmount /= 2;
                    }

                    // The barrier absorbs damage first; for example, 30 damage against 20 barrier
                    // leaves 10 for the hitpoints and empties the barrier.
                    if (barierPoints > damageAmount)
                    {
                        barierPoints -= damageAmount;
                        // Reported as the part that reached the hitpoints, as when the barrier breaks.
                        damageAmount = 0;
                    }
                    else
                    {
                        damageAmount -= barierPoints;
                        barierPoints = 0;
                        hitpoints -= damageAmount;

                        if (hitpoints < 0)
                        {
                            hitpoints = 0;
                        }
                    }
                }

                ResetRegeneration();
                OnDamage(damagerViewId, damageAmount);

                // Only the owner announces the death, and only while the car is still alive.
                // Pending damage-over-time is cleared so it cannot carry into the respawn.
                if (hitpoints == 0 && isAlive && _photonView.isMine)
                {
                    _dotsInfo.Clear();
                    _photonView.RPC("RegisterDeath", PhotonTargets.All, damagerViewId, targetViewId);
                }
            }

            if (_owner.IsMainPlayer)
            {
                // On the main player's car, the direction to the attacker is stored in local XZ
                // space. Recent damage grows by ten times the share of maxHitpoints dealt, so 5 of
                // 100 adds 0.5, and is capped at 1. The 2-second timer holds it before Update lets
                // it fade.
                for (int i = 0; i < damagerInfos.Count; i++)
                {
                    var damageInfo = damagerInfos[i];
                    if (damageInfo.damagerViewId == damagerViewId)
                    {
                        var damager = CarScript.GetByViewId(damagerViewId);
                        if (damager != null)
                        {
                            Vector3 dir = damager.transform.position - transform.position;
                            dir.y = 0;
                            dir = transform.InverseTransformDirection(dir);
                            Vector2 dirN = new Vector2(dir.x, dir.z);
                            damageInfo.dir = dirN.normalized;
                            damageInfo.recentDamage += (damageAmount / maxHitpoints * 10);

                            damageInfo.recentDamage = Mathf.Clamp01(damageInfo.recentDamage);
                            damageInfo.timer = 2;
                            damagerInfos[i] = damageInfo;
                            break;
                        }
                    }
                }

                // Sorting with DamagerInfoComparer puts the heaviest recent attacker first.
                damagerInfos.Sort(diComparer);
            }
        }

        IEnumerator DebugDestroy()
        {
            ShowDeathEffect();
            yield return new WaitForSeconds(DestroyEffectTime);
            Destroy(gameObject);
            OnDebugDeath();
        }

        [PunRPC]
        public void RegisterDeath(int damagerViewId, int targetViewId)
        {
            isAlive = false;

            if (CarScript.Player != null && CarScript.Player.ViewId == damagerViewId)
            {
                SharedLogicCommand.GameStatisticsModule.AddKill();
                _battleResultsCollector.OnKill();
            }

            if (photonView.viewID == targetViewId)
            {
                if (photonView.isMine)
                {
                    if (_owner.IsMainPlayer)
                    {
                        GameModePicker.instance.GameModeObject.OnPlayerDeath();
                        SharedLogicCommand.GameStatisticsModule.AddDeath();
                        _battleResultsCollector.OnDeath();
                    }

                    PhotonServerInterface.SendMessageToServer(new DesertWarsClientMessage
                    {
                        RegisterDeath = new TestPlugins.DesertWars.Protobuff.RegisterDeath
                        {
                            KillerId = damagerViewId,
                            VictimId = targetViewId,
                        }
                    });
                }
            }

            // A dying Destroyer drops a counting-down bomb whose damage is a fraction of its own
            // maxHitpoints.
            if (_owner.CarType == CarType.Destroyer)
            {
                var bombInstance = Instantiate(DestroyerBomb, transform.position + Vector3.up, Quaternion.identity);
                var destroyerBomb = bombInstance.GetComponent<DestroyerBomb>();
                destroyerBomb.StartCountDown(_owner);

                destroyerBomb.Damage = maxHitpoints * _abilitiesSettings.PctHealthBombDamage;
            }

            _dotsInfo.Clear();

            OnDeath(damagerViewId);
            OnSomebodyDied();
            StartCoroutine(DestroyWithEffect());

            // Kill statistics use the killer's car, weapon and levels, the distance to the victim
            // and the victim's item.
            if (CarScript.Player != null && CarScript.Player.photonView.viewID == damagerViewId)
            {
                float distance = (transform.position - CarScript.Player.transform.position).magnitude;
                
                GameStatistics.OnKill(
                    CarScript.Player.damageable._upgradeDef.ItemId,
                    CarScript.Player.WeaponController.WeaponDef.Id,
                    CarScript.Player.damageable._upgradeDef.Level,
                    CarScript.Player.WeaponController.WeaponUpgradeDef.Level,
                    GameModePicker.GameMode.ToString(),
                    distance,
                    _owner._upgradeDef.ItemId,
                    _gameStatisticsModule.GetStartedMatches());
            }
            
            if (CarScript.Player != null && CarScript.Player.photonView.viewID == targetViewId)
            {
                // The scoreboard key is the Photon player id for a human and the view id for a
                // bot.
                int playerId = 0;
                if (!_owner.IsBot)
                {
                    playerId = PhotonNetwork.player.ID;
                }
                else
                {
                    playerId = _photonView.viewID;
                }
                
                GameStatistics.OnDeath(
                    _upgradeDef.ItemId,
                    _owner.WeaponController.WeaponDef.Id,
                    (int)(DateTime.UtcNow - _spawnTime).TotalSeconds,
                    _scoreboardStateHolder.GetScore(playerId),
                    _gameStatisticsModule.GetStartedMatches());
            }
        }

        IEnumerator DestroyWithEffect()
        {
            ShowDeathEffect();
            yield return new WaitForSeconds(DestroyEffectTime);
            StopCoroutine(StopRotation());
            // Freezing the car only if it is still dead keeps a car that respawned during the
            // effect from being stopped.
            if (!isAlive)
            {
                _rigidbody.velocity = Vector3.zero;
                _rigidbody.angularVelocity = Vector3.zero;
                GetComponent<CarGravityController>().useGravity = false;
            }
            
            if (photonView.isMine)
            {
                OnDestroyObject();
            }
        }

        [ContextMenu("DeathEffect")]
        private void ShowDeathEffect()
        {
            MasterAudio.PlaySound3DAtVector3("CarExplosion", transform.position);
            _rigidbody.useGravity = true;
            // Gravity is turned on and the car gets an upward kick of 9; StopRotation then
            // replaces its spin with a random one.
            _rigidbody.velocity += Vector3.up * 9;
            StartCoroutine(StopRotation());
            _deathEffect.Play();
        }

        private IEnumerator StopRotation()
        {
            // Waiting one frame lets the physics step apply the upward kick before the spin is
            // reset.
            yield return null;
            _rigidbody.angularVelocity = Vector2.zero;
            // The new spin is a random direction with size 2.5, added straight to angular
            // velocity.
            _rigidbody.AddTorque(Random.onUnitSphere * 2.5f, ForceMode.VelocityChange);
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The order of values, barrier then hitpoints, must be the same for sending and
            // reading.
            if (stream.isReading)
            {
                barierPoints = (float)stream.ReceiveNext();
                hitpoints = (float)stream.ReceiveNext();
            }
            else
            {
                stream.SendNext(barierPoints);
                stream.SendNext(hitpoints);
            }
        }

        [PunRPC]
        public void RemoteAddForceAtPosition(int targetID, Vector3 force, Vector3 hitPosition)
        {
            if (_photonView.viewID == targetID)
            {
                // The force is multiplied by koefOfForce and applied with the configured force
                // mode.
                _rb.AddForceAtPosition(force * koefOfForce, hitPosition, _forceMode);
            }
        }

        [PunRPC]
        public void RemoteHeal(int healerViewId, int targetId, float healValue)
        {
            if (hitpoints < maxHitpoints)
            {
                // New hitpoints are capped at the upgrade's HitPoints, and OnHeal reports the real
                // gain; for example, 90 hitpoints healed by 20 with a cap of 100 reports 10.
                float newHitpoints = Mathf.Clamp(hitpoints + healValue, healValue, _upgradeDef.HitPoints);
                var lastHp = hitpoints;
                hitpoints = newHitpoints;

                OnHeal(healerViewId, newHitpoints - lastHp);
            }
        }

        [PunRPC]
        public void RemoteAddBarrier(int targetId, float amount)
        {
            // The barrier is kept within 0..maxBarrier, but OnHeal reports the amount asked for,
            // with targetId in the healer's place.
            barierPoints += amount;
            barierPoints = Mathf.Clamp(barierPoints, 0, maxBarrier);
            OnHeal(targetId, amount);
        }

        public void Heal(int healerViewId, float healValue)
        {
            _photonView.RPC("RemoteHeal", PhotonTargets.All, healerViewId, _photonView.viewID, healValue);
        }

        [PunRPC]
        public void RemoteAddExplosionForce(int targetID, float force, Vector3 position, float radius)
        {
            if (_photonView.viewID == targetID)
            {
                _rb.AddExplosionForce(force, position, radius, 2f, ForceMode.Impulse);
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 hitPosition)
        {
            _photonView.RPC("RemoteAddForceAtPosition", PhotonTargets.All, _photonView.viewID, force, hitPosition);
        }

        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            _photonView.RPC("RemoteAddExplosionForce", PhotonTargets.All, _photonView.viewID, force, position, radius);
        }

        public void ApplyDOT(int damagerViewId, float dmgPerSec, float dmgTime)
        {
            _photonView.RPC("RemoteApplyDot", PhotonTargets.All, damagerViewId, _photonView.viewID, dmgPerSec, dmgTime);
        }

        [PunRPC]
        private void RemoteApplyDot(int damagerViewId, int targetViewId, float dmgPerSec, float dmgTime)
        {
            //apply dot
            if (_photonView.isMine && _photonView.viewID == targetViewId)
            {
                bool isDotRefreshed = false;
                for (int i = 0; i < _dotsInfo.Count; i++)
                {
                    var dot = _dotsInfo[i];
                    // A new hit from the same attacker restarts the burn with the new rate and
                    // duration and keeps its effect, so burns from one attacker never stack.
                    if (dot.DamagerViewId == damagerViewId)
                    {
                        dot.DmgPerSec = dmgPerSec;
                        dot.DmgTime = dmgTime;
                        dot.DmgDuration = dmgTime;
                        isDotRefreshed = true;
                        break;
                    }
                }

                if (isDotRefreshed == false)
                {
                    var effect = _owner.AddEffect(EffectType.NapalmDOT);
                    _dotsInfo.Add(new DOTInfo
                    {
                        DamagerViewId = damagerViewId,
                        DmgPerSec = dmgPerSec,
                        DmgTime = dmgTime,
                        DmgDuration = dmgTime,
                        effect = effect,
                    });
                }
            }
        }

        public void TrySendDamage()
        {
            // Sending needs at least 6 damage and 0.05 seconds of waiting, which groups small hits
            // into fewer RPCs. Both values reset after a send.
            if (_accumulatedDamage >= _minDamageToSend && _damageAgrigatorTimer >= 0.05f)
            {
                _photonView.RPC("RemoteApplyDamage", PhotonTargets.All, _lastDamagerViewId, _photonView.viewID,
                    _accumulatedDamage);
                _accumulatedDamage = 0;
                _damageAgrigatorTimer = 0;
            }
        }

        public void Update()
        {
            if (photonView.isMine)
            {
                for (int i = 0; i < _dotsInfo.Count; i++)
                {
                    var dotInfo = _dotsInfo[i];
                    // Each frame adds dmgPerSec times the frame time to the damage that is waiting
                    // to be sent.
                    ApplyDamage(dotInfo.DamagerViewId, dotInfo.DmgPerSec * Time.deltaTime);
                    _dotsInfo[i].DmgTime -= Time.deltaTime;
                    _dotsInfo[i].effect.progress = _dotsInfo[i].DmgTime / _dotsInfo[i].DmgDuration;

                    if (dotInfo.DmgTime <= 0.0f)
                    {
                        _owner.RemoveEffect(_dotsInfo[i].effect);
                        _dotsInfo.RemoveAt(i);
                        // Stepping i back after RemoveAt keeps the next entry from being skipped.
                        i--;
                    }
                }
            }

            TrySendDamage();

            // The waiting timer runs only while damage is pending and goes back to zero on each
            // send.
            if (_accumulatedDamage > 0)
                _damageAgrigatorTimer += Time.deltaTime;

            if (_owner.IsMainPlayer)
            {
                // An entry is added for each car not on the player's team that has none yet;
                // entries are never removed here.
                for (int i = 0; i < CarScript.PlayersList.Count; i++)
                {
                    var playerCar = CarScript.PlayersList[i];
                    if (playerCar.Team == CarScript.PlayerTeam)
                        continue;

                    bool isDamagerInfoMissing = true;
                    foreach (var info in damagerInfos)
                    {
                        if (info.damagerViewId == playerCar.photonView.viewID)
                        {
                            isDamagerInfoMissing = false;
                            break;
                        }
                    }

                    if (!isDamagerInfoMissing)
                        continue;

                    DamagerInfo newInfo = new DamagerInfo();
                    newInfo.damagerViewId = playerCar.PhotonView.viewID;
                    damagerInfos.Add(newInfo);
                }

                for (int i = 0; i < damagerInfos.Count; i++)
                {
                    var damageInfo = damagerInfos[i];
                    if (damageInfo.timer > 0)
                    {
                        damageInfo.timer -= Time.deltaTime;
                    }
                    else
                    {
                        // After the hold timer runs out, recent damage fades toward zero by the
                        // frame time and drops to zero once it falls to 0.1.
                        if (damageInfo.recentDamage > 0.1f)
                        {
                            damageInfo.recentDamage = Mathf.Lerp(damageInfo.recentDamage, 0, Time.deltaTime);
                        }
                        else
                        {
                            damageInfo.recentDamage = 0;
                        }
                    }

                    var damager = CarScript.GetByViewId(damageInfo.damagerViewId);
                    if (damager != null)
                    {
                        Vector3 dir = damager.transform.position - transform.position;
                        dir.y = 0;
                        dir = transform.InverseTransformDirection(dir);
                        Vector2 dirN = new Vector2(dir.x, dir.z);
                        damageInfo.dir = dirN.normalized;
                    }

                    damagerInfos[i] = damageInfo;
                }
            }
        }
    }
}
