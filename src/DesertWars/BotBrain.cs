/*
 * Drives one AI car through an FSMBot state machine. Entering a state runs OnChangeState, which
 * makes one-off decisions, while Update calls UpdateFSM each frame to check exit conditions and
 * move _targetDummy, the object VehiclePath steers toward. Target choice rates enemy cars and
 * pickups by distance with mode-specific weights, takes the lowest rank, and fires attack or
 * collect itself. Damage, respawn and countdown-start callbacks also feed events into the machine.
 * The static Bots list lets each bot see what teammates are chasing, so they spread over different
 * targets.
 */
using TestPlugins.DesertWars.Protobuff;
using LordaraLib.SharedLogic.Modules;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
namespace DesertWars
{
    public class BotBrain : MonoBehaviour
    {
        private void Start()
        {
            // Fills the UnityDI.Dependency fields _expModule and _scoreboard, which target choice
            // and state updates read.
            UnityDI.ContainerHolder.Container.BuildUp(this);
            _carScript = GetComponent<CarScript>();
            _damageable = GetComponent<Damageable>();
            _damageable.OnBirth += OnRespawn;
            _damageable.OnDamage += OnDamage;
            if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null)
            {
                GameModePicker.instance.GameModeObject.OnCountdownStart += OnCountdownStarted;
            }
            // CarScript and Damageable must already be on this object; the input, seeker and path
            // modifier components are added here at runtime.
            _vehicleBotInput = gameObject.AddComponent<VehicleBotInput>();
            Seeker seeker = gameObject.AddComponent<Seeker>();
            seeker.detailedGizmos = true;
            var smooth = gameObject.AddComponent<Pathfinding.SimpleSmoothModifier>();
            smooth.smoothType = Pathfinding.SimpleSmoothModifier.SmoothType.OffsetSimple;
            smooth.offset = 2.0f;
            gameObject.AddComponent<Pathfinding.FunnelModifier>().unwrap = false;
            _vehiclePath = gameObject.AddComponent<VehiclePath>();
            _vehiclePath.TargetSelector = _carScript.targetSelector;
            // A separate root object serves as the path target. Every state steers by moving it,
            // and OnDestroy deletes it because it is not a child of the bot.
            GameObject dummy = new GameObject("car_path_target");
            dummy.AddComponent<BotTarget>();
            _targetDummy = dummy.transform;
            _vehiclePath.target = _targetDummy;
            Bots.Add(this);
            CurrenTargetType = TargetType.RandomPoint;
            // The static counter hands out patrol points round-robin: with three points, bots get
            // indices 0, 1, 2, 0 in start order. At least one enabled BotRandomPoint is needed
            // here.
            _randomPoint = BotRandomPoint.BotRandomPoints[randomPointId++ % BotRandomPoint.BotRandomPoints.Count].transform;
            // Subscribed before OnRespawn, so states reached through the respawn event already run
            // their entry logic.
            _fsm.OnEnterState += OnChangeState;
            OnRespawn();
            Damageable.OnSomebodyDied += OnSomebodyDied;
        }
        void OnSomebodyDied()
        {
        }
        public CarScript TargetCar => _targetCar;
        /// <summary>
        /// Entry actions for states that decide something at once and answer the machine with an
        /// event.
        /// </summary>
        void OnChangeState(FSMBot.FsmState state)
        {
            switch (state)
            {
                case FSMBot.FsmState.CheckPickables:
                    {
                        // Only checks whether any pickup is registered, not whether it is active.
                        if (PickupItem.AllPickupItems.Count == 0)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.pickable_not_found);
                        }
                        else
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.pickable_found);
                        }
                    }
                    break;
                case FSMBot.FsmState.ChooseTarget:
                    {
                        // GetPriorityTarget fires attack or collect itself when it finds
                        // something, so only an empty result needs an event here.
                        if (GetPriorityTarget() == null)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_not_found);
                        }
                    }
                    break;
                case FSMBot.FsmState.MoveCloserToPlayer:
                    {
                        // _randomPoint is reused to hold the nearest human car found so far and
                        // bots are skipped. With no human listed it stays null, and
                        // CurrPriorityTransform keeps its previous value.
                        _randomPoint = null;
                        for (int i = 0; i < CarScript.PlayersList.Count; i++)
                        {
                            CarScript player = CarScript.PlayersList[i];
                            if (player.IsBot)
                            {
                                continue;
                            }
                            if (_randomPoint == null)
                            {
                                _randomPoint = player.transform;
                                CurrPriorityTransform = player.transform;
                                CurrenTargetType = TargetType.Car;
                                _targetDummy.position = CurrPriorityTransform.position;
                            }
                            else
                            {
                                // Squared distances are enough because only their order matters.
                                float nearestSqrDist = (_carScript.transform.position - _randomPoint.position).sqrMagnitude;
                                float playerSqrDist = (_carScript.transform.position - player.transform.position).sqrMagnitude;
                                if (playerSqrDist < nearestSqrDist)
                                {
                                    _randomPoint = player.transform;
                                    CurrPriorityTransform = player.transform;
                                    CurrenTargetType = TargetType.Car;
                                    _targetDummy.position = CurrPriorityTransform.position;
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Per-frame checks for the current state: each case decides whether to fire an exit event,
        /// then moves the path target to what the bot is chasing.
        /// </summary>
        void UpdateFSM()
        {
            FSMBot.FsmState state = _fsm.state;
            switch (state)
            {
                case FSMBot.FsmState.AttackTarget:
                    {
                        // The attack ends when the target is gone or dead. It also ends when the
                        // target is the human player counted as a novice whose health is at or
                        // below TargetSelector.LowPlayerHealth.
                        if (_targetCar == null || _targetCar.damageable == null || !_targetCar.damageable.isAlive ||
                            (_targetCar == CarScript.Player && _expModule.IsNoob && _targetCar.damageable.Health <= TargetSelector.LowPlayerHealth))
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_dead);
                            if (_targetCar != null)
                            {
                                // The target's owned pickups are remembered so GetPriorityTargetGP
                                // can rank the first unpicked one at 0.
                                var dropper = _targetCar.GetComponent<PickupDropOnDestroy>();
                                _highPriorityPickupItems = dropper.OwnedPickupItems;
                            }
                        }
                        // A fight between bots is dropped once no human car is within 150 units of
                        // this bot.
                        if(_targetCar != null && _targetCar.IsBot)
                        {
                            bool tooFar = IsTooFarFromPlayer();
                            if(tooFar)
                            {
                                _fsm.ProcessEvent(FSMBot.FsmEvent.too_far_from_real_player);
                            }
                        }
                        if (_targetCar != null)
                        {
                            _targetDummy.position = _targetCar.transform.position;
                        }
                    }
                    break;
                case FSMBot.FsmState.Patrol:
                    {
                        // Within 10 units (100 squared), the patrol point counts as reached; a
                        // null point ends patrol at once.
                        if (_randomPoint == null || (transform.position - _randomPoint.position).sqrMagnitude < 100)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                        }
                        if (_randomPoint != null)
                        {
                            _targetDummy.position = _randomPoint.position;
                        }
                        // Bots on a team other than the human's break patrol when the human has
                        // left its force field and no bot on this team is already chasing it.
                        if (Team != CarScript.Player.Team && CarScript.Player.LeavedFromForceField && !AnyBotHasThisTarget(CarScript.Player.transform))
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.timeout);
                        }
                    }
                    break;
                case FSMBot.FsmState.MoveCloserToPlayer:
                    {
                        // Entering MoveCloserToPlayer with no human players keeps an older value or
                        // leaves it null; with none (or its car gone) the bot chooses again.
                        if (CurrPriorityTransform == null)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                            break;
                        }
                        // Compared as squared values, so the approach ends inside 75 units.
                        float dist = (transform.position - CurrPriorityTransform.position).sqrMagnitude;
                        _targetDummy.position = CurrPriorityTransform.position;
                        if (dist < closeEnoughDist)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                        }
                    }
                    break;
                case FSMBot.FsmState.CollectBarrel:
                    {
                        // Collection ends once the pickup is destroyed or already taken by anyone.
                        if (_targetBarrel == null || _targetBarrel.transform == null || _targetBarrel.isPickedUp)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.collected);
                        }
                        else
                        {
                            _targetDummy.position = _targetBarrel.transform.position;
                        }
                    }
                    break;
                    
            }
        }
        /// <summary>
        /// Both thresholds are squared distances, 75 and 150 units, for comparison with
        /// sqrMagnitude.
        /// </summary>
        int closeEnoughDist = 75 * 75;
        int tooFarDist = 150 * 150;
        /// <summary>
        /// Returns true when no human car is within 150 units, which includes having no human cars
        /// at all.
        /// </summary>
        bool IsTooFarFromPlayer()
        {
            for (int i = 0; i < CarScript.PlayersList.Count; i++)
            {
                CarScript player = CarScript.PlayersList[i];
                if (player.IsBot)
                {
                    continue;
                }
                else
                {
                    var dist = (_carScript.transform.position - player.transform.position).sqrMagnitude;
                    if(dist < tooFarDist)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        void OnRespawn()
        {
            _fsm.ProcessEvent(FSMBot.FsmEvent.respawn);
        }
        void OnCountdownStarted()
        {
            _fsm.ProcessEvent(FSMBot.FsmEvent.timeout);
        }
        /// <summary>
        /// Switches the bot onto a human attacker from another team. It keeps its target when the
        /// damager already is that target, or when it is attacking a target whose CurrScore is 3 or
        /// more.
        /// </summary>
        void OnDamage(int damagerViewId, float damageAmount)
        {
            CarScript damagerCar = CarScript.GetByViewId(damagerViewId);
            if (damagerCar.Team == _carScript.Team)
            {
                return;
            }
            if (_targetCar != damagerCar)
            {
                if(_targetCar != null)
                {
                    if (_fsm.state == FSMBot.FsmState.AttackTarget)
                    {
                        if (_targetCar.CurrScore >= 3)
                        {
                            return;
                        }
                    }
                    
                }
                if (damagerCar.IsBot)
                {
                    return;
                }
                _targetCar = damagerCar;
                CurrenTargetType = TargetType.Car;
                _attackTargetTimestamp = Time.time;
                _fsm.ProcessEvent(FSMBot.FsmEvent.on_damage);
            }
        }
        public Team Team => _carScript.Team;
        /// <summary>
        /// Picks a target in this order: an explicit OverrideTransform; then, in the editor, an
        /// object tagged BotDebugTarget, stored as _randomPoint and reported with target_not_found;
        /// then the rules of the game mode. Every mode except GrabPoints uses the deathmatch rules.
        /// </summary>
        Transform GetPriorityTarget()
        {
            if (OverrideTransform != null)
            {
                CurrPriorityTransform = OverrideTransform;
                return OverrideTransform;
            }
            if(Application.isEditor)
            {
                GameObject dbgTarget = GameObject.FindGameObjectWithTag("BotDebugTarget");
                if(dbgTarget != null)
                {
                    BotTestTarget botTestTarget = dbgTarget.GetComponent<BotTestTarget>();
                    botTestTarget.Bot = transform;
                    CurrPriorityTransform = dbgTarget.transform;
                    _randomPoint = dbgTarget.transform;
                    CurrenTargetType = TargetType.RandomPoint;
                    _fsm.ProcessEvent(FSMBot.FsmEvent.target_not_found);
                    return dbgTarget.transform;
                }
            }
            if (GameModePicker.GameMode == GameMode.GrabPoints)
            {
                return GetPriorityTargetGP();
            }
            else if(GameModePicker.GameMode == GameMode.TeamDeathmatch)
            {
                return GetPriorityTargetTDM();
            }
            return GetPriorityTargetTDM();
        }
        const int MaxBarrels = 10;
        /// <summary>
        /// A candidate and its score. A lower rank means more wanted, and the minimum wins.
        /// </summary>
        public struct RatedTarget
        {
            public Transform target;
            public float rank;
        }
        float _barrelSelectPriority = 20;
        float _playerTeamBarrelSelectPriority = 0.2f;
        float _maxAttackTargetDuration = 25;
        [UnityEngine.SerializeField]
        List<PickupItem> _highPriorityPickupItems = new List<PickupItem>();
        /// <summary>
        /// Grab-points rules: ranks enemy cars that are alive, visible and out of their force
        /// field, plus pickups, then commits to the lowest rank and fires attack or collect.
        /// </summary>
        Transform GetPriorityTargetGP()
        {
            Team enemiTeam = Team == Team.Red ? Team.Blue : Team.Red;
            // A team with MaxBarrels (10) or more counts as winning. While the enemy team is
            // winning, enemies with score 0 are ignored; while either team is, pickups are not
            // rated.
            bool enemiTeamWinning = _scoreboard.GetTeamScore(enemiTeam) >= MaxBarrels;
            bool myTeamWinning = _scoreboard.GetTeamScore(Team) >= MaxBarrels;
            ratedTagets.Clear();
            for (int i = 0; i < CarScript.PlayersList.Count; i++)
            {
                CarScript player = CarScript.PlayersList[i];
                if(player.Team == Team)
                {
                    continue;
                }
                if(!player.damageable.isAlive)
                {
                    continue;
                }
                if(player.IsInvisible)
                {
                    continue;
                }
                if(!player.LeavedFromForceField)
                {
                    continue;
                }
                if(enemiTeamWinning && player.CurrScore == 0)
                {
                    continue;
                }
                int playerScore = _scoreboard.GetScore(UnitIdUtils.GetUnitId(player.ViewId));
                float priority = 0;
                var myTeam = Team == Team.Red ? Team.Red : Team.Blue;
                int myScore = _scoreboard.GetTeamScore(myTeam);
                float playerTeamModifier = _playerTeamBarrelSelectPriority;
                // Cars on the human's team rank at five times their distance, because dividing by
                // 0.2 multiplies by 5. Cars on other teams also add 30 for each barrel they lack
                // below MaxBarrels. Example: a car 40 units away with score 2 ranks 200 + 8 × 30 =
                // 440, while a free pickup 100 units away ranks 100.
                if (player.Team == CarScript.PlayerTeam)
                {
                    priority = GetPriorityValue(player.transform.position)  / playerTeamModifier;
                }
                else
                {
                    priority = GetPriorityValue(player.transform.position) / playerTeamModifier
                        + (MaxBarrels - playerScore) * 30;
                }
                ratedTagets.Add(new RatedTarget()
                {
                    target = player.transform,
                    rank = priority
                });

            }
            if (!enemiTeamWinning && !myTeamWinning)
            {
                // Walks backwards so RemoveAt does not shift items not yet visited.
                for (int i = _highPriorityPickupItems.Count - 1; i >= 0; i--)
                {
                    PickupItem item = _highPriorityPickupItems[i];
                    if (item.isPickedUp)
                    {
                        _highPriorityPickupItems.RemoveAt(i);
                    }
                }
                if (_highPriorityPickupItems.Count > 0)
                {
                    // Rank 0 puts the first remembered drop ahead of every positive rank.
                    ratedTagets.Add(new RatedTarget()
                    {
                        target = _highPriorityPickupItems[0].transform,
                        rank = 0
                    });
                }
                foreach (PickupItem pickable in PickupItem.AllPickupItems)
                {
                    if (pickable.gameObject.activeSelf == false)
                    {
                        continue;
                    }
                    // Skips a pickup already chosen by a bot on this team. Bots includes this bot,
                    // so its own current pickup counts as taken.
                    if (AnyBotHasThisTarget(pickable.transform))
                    {
                        continue;
                    }
                    float priority = GetPriorityValue(pickable.transform.position);
                    // On the human's team, a bot already carrying more than 2 ranks pickups four
                    // times further away.
                    if (Team == CarScript.PlayerTeam && _carScript.CurrScore > 2)
                    {
                        priority *= 4;
                    }
                    ratedTagets.Add(new RatedTarget()
                    {
                        target = pickable.transform,
                        rank = priority
                    });
                }
            }
            if (ratedTagets.Count == 0)
            {
                return null;
            }
            // The starting rank lies above any normal rank. The strict less-than keeps the
            // earliest entry on ties.
            RatedTarget bestRated = new RatedTarget()
            {
                rank = int.MaxValue
            };
            for (int i = 0; i < ratedTagets.Count; i++)
            {
                RatedTarget rating = ratedTagets[i];
                if (rating.rank < bestRated.rank)
                {
                    bestRated = ratedTagets[i];
                }
            }
            CurrPriorityTransform = bestRated.target;
            // A car target starts an attack; the pickup check below then also runs on the same
            // transform.
            var car = CurrPriorityTransform.GetComponent<CarScript>();
            if (car != null)
            {
                CurrenTargetType = TargetType.Car;
                _targetCar = car;
                _attackTargetTimestamp = Time.time;
                _fsm.ProcessEvent(FSMBot.FsmEvent.attack);
            }
            {
                PickupItem pickupItem = CurrPriorityTransform.GetComponent<PickupItem>();
                if (pickupItem != null)
                {
                    CurrenTargetType = TargetType.Barrel;
                    _targetBarrel = pickupItem;
                    _fsm.ProcessEvent(FSMBot.FsmEvent.collect);
                }
            }
            return CurrPriorityTransform;
        }
        /// <summary>
        /// Deathmatch rules: enemy cars rank by distance times their health, so near and weakened
        /// cars come first. Pickups are added only when MatchesWon is over three.
        /// </summary>
        Transform GetPriorityTargetTDM()
        {
            ratedTagets.Clear();
            for (int i = 0; i < CarScript.PlayersList.Count; i++)
            {
                CarScript player = CarScript.PlayersList[i];
                if (player.Team == Team)
                {
                    continue;
                }
                if (!player.damageable.isAlive)
                {
                    continue;
                }
                if (player.IsInvisible)
                {
                    continue;
                }
                if (!player.LeavedFromForceField)
                {
                    continue;
                }
                float priority = GetPriorityValue(player.transform.position) 
                    * player.damageable.Health;
                // While MatchesWon is below 4, the human car ranks 0 when no bot on this team
                // (this one included) targets it, and 1000 times higher when one does. Example: at
                // 50 units and 100 health, that is 0 or 5,000,000 instead of 5000.
                if(player == CarScript.Player && _expModule.MatchesWon < 4)
                {
                    if (!AnyBotHasThisTarget(player.transform))
                    {
                        priority = 0;
                    }
                    else
                    {
                        priority *= 1000;
                    }
                }
                ratedTagets.Add(new RatedTarget()
                {
                    target = player.transform,
                    rank = priority
                });
            }
            if(_expModule.MatchesWon > 3)
            {
                foreach (PickupItem pickable in PickupItem.AllPickupItems)
                {
                    if (pickable.gameObject.activeSelf == false)
                    {
                        continue;
                    }
                    if(AnyBotHasThisTarget(pickable.transform))
                    {
                        continue;
                    }
                    float priority = GetPriorityValue(pickable.transform.position);
                    // A repair rank grows with twice the bot's own health, so a damaged bot
                    // prefers it. Force field and damage pickups are made two and four times more
                    // attractive.
                    if (pickable._pickableType == PickableType.Repair)
                    {
                        priority *= 2 * _carScript.damageable.Health;
                    }
                    if (pickable._pickableType == PickableType.Forcefield)
                    {
                        priority /= 2;
                    }
                    if (pickable._pickableType == PickableType.Damage)
                    {
                        priority /= 4;
                    }
                    ratedTagets.Add(new RatedTarget()
                    {
                        target = pickable.transform,
                        rank = priority
                    });
                }
            }
            if (ratedTagets.Count == 0)
            {
                return null;
            }
            RatedTarget bestRated = new RatedTarget()
            {
                rank = int.MaxValue
            };
            for (int i = 0; i < ratedTagets.Count; i++)
            {
                RatedTarget rating = ratedTagets[i];
                if (rating.rank < bestRated.rank)
                {
                    bestRated = ratedTagets[i];
                }
            }
            CurrPriorityTransform = bestRated.target;
            var car = CurrPriorityTransform.GetComponent<CarScript>();
            if (car != null)
            {
                CurrenTargetType = TargetType.Car;
                _targetCar = car;
                _attackTargetTimestamp = Time.time;
                _fsm.ProcessEvent(FSMBot.FsmEvent.attack);
            }
            {
                PickupItem pickupItem = CurrPriorityTransform.GetComponent<PickupItem>();
                if (pickupItem != null)
                {
                    CurrenTargetType = TargetType.Barrel;
                    _targetBarrel = pickupItem;
                    _fsm.ProcessEvent(FSMBot.FsmEvent.collect);
                }
            }
            return CurrPriorityTransform;
        }
        /// <summary>
        /// Every started bot, used by AnyBotHasThisTarget to compare teammates' targets; OnDestroy
        /// removes each entry.
        /// </summary>
        public static List<BotBrain> Bots = new List<BotBrain>();


        [UnityDI.Dependency]
        private ExperienceModule _expModule;
        [UnityDI.Dependency]
        ScoreboardStateHolder _scoreboard;
        private CarScript _carScript;
        private Damageable _damageable;
        private VehiclePath _vehiclePath;

        private Transform _targetDummy;
        public static bool MoveRoundMode = false;
        private VehicleBotInput _vehicleBotInput;
        private CarScript _targetCar;
        private PickupItem _targetBarrel;
        private Transform _randomPoint;
        private float _attackTargetTimestamp;
        public Transform OverrideTransform;
        /// <summary>
        /// Teammates read this through AnyBotHasThisTarget, so changing it changes their choices.
        /// </summary>
        public Transform CurrPriorityTransform;
        public enum TargetType
        {
            Undefined,
            Car,
            Barrel,
            RandomPoint
        }
        public TargetType CurrenTargetType;
        FSMBot _fsm = new FSMBot();
        static int randomPointId = 0;
        /// <summary>
        /// A reused buffer, cleared at the start of each rating pass.
        /// </summary>
        List<RatedTarget> ratedTagets = new List<RatedTarget>(MaxBarrels);

        /// <summary>
        /// Undoes the subscriptions made in Start, including the static ones that would otherwise
        /// keep calling this destroyed bot.
        /// </summary>
        private void OnDestroy()
        {
            Bots.Remove(this);
            _damageable.OnBirth -= OnRespawn;
            _damageable.OnDamage -= OnDamage;
            _fsm.OnEnterState -= OnChangeState;
            Damageable.OnSomebodyDied -= OnSomebodyDied;
            if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null)
            {
                GameModePicker.instance.GameModeObject.OnCountdownStart -= OnCountdownStarted;
            }
            if (_targetDummy != null && _targetDummy.gameObject != null)
            {
                GameObject.Destroy(_targetDummy.gameObject);
            }
        }
        /// <summary>
        /// Returns true when any bot on this team, this one included, has tr as its
        /// CurrPriorityTransform.
        /// </summary>
        bool AnyBotHasThisTarget(Transform tr)
        {
            for (int i = 0; i < Bots.Count; i++)
            {
                var bot = Bots[i];
                if(bot.Team == Team)
                {
                    if(bot.CurrPriorityTransform == tr)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Straight-line distance from this bot; every rank is built on it.
        /// </summary>
        float GetPriorityValue(Vector3 position)
        {
            return Vector3.Distance(transform.position, position);
        }

        /// <summary>
        /// Only the owning client runs the brain, and only for a live car that has left its force
        /// field. Before that, the path target is parked at the world origin.
        /// </summary>
        private void Update()
        {
            if(GameModePicker.GameMode == GameMode.None)
            {
                return;
            }
            if (!_carScript.photonView.isMine)
            {
                return;
            }
            if(!_carScript.damageable.isAlive)
            {
                return;
            }
            if(!_carScript.LeavedFromForceField)
            {
                _targetDummy.position = new Vector3(0,0,0);
                return;
            }
            UpdateFSM();
        }
    }
}
