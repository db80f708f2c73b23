  /*
   * Drives the client side of one multiplayer match. It turns server messages into HUD, dialog,
   * statistics and scene changes, and each concrete mode overrides the virtual State handlers it
   * needs. Awake injects dependencies and prepares a hidden HUD. SafeStart subscribes to
   * scoreboard, server and pickup events, and OnDestroy removes those subscriptions. A match
   * normally runs Skirmish, then PrepareToStart, then StartMatch, then FinishMatch, then
   * MatchEndSequence, and ends in GoToResults. Update refreshes scores every frame and disconnects
   * a player who stays inactive too long. MatchStarted, PreparingToStart and MatchStartTime are
   * set by the handlers and read by movement checks, Update and the abandon statistics.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using UnityEngine;
  using DarkTonic.MasterAudio;
  
  using LordaraLib;
  using LordaraLib.SharedLogic.Modules;
  using LordaraLib.UI;
  using LordaraLib.Localization;
  using EVP;
  using UnityDI;
  using TestPlugins.DesertWars.Protobuff;
  
  namespace DesertWars
  {
      /// <summary>
      /// Base class for every game mode object. GameModePicker keeps several of these in one scene
      /// and switches between them, so each handler first checks that its Mode is the active one.
      /// </summary>
      public abstract class GameModeBase : InitableMonoBehaviour
      {
          private const int WarmingDuration = 30;
  
          [SerializeField]
          public Transform overviewCameraPosition;
          [SerializeField]
          protected Widget3dSpawner _hudPositionIndicator;
          [SerializeField]
          protected CubeSpawnPoint[] _cubeSpawnPoints;
          [SerializeField]
          protected string _pickablePrefabName = "pickable_barrel";
          [SerializeField]
          protected string _pickableHealPrefabName = "pickable_heal";
          [SerializeField]
          protected string _pickableDamagePrefabName = "pickable_damage";
          [SerializeField]
          protected string _pickableGodmodePrefabName = "pickable_godmode";
          [SerializeField]
          protected string _pickableBarrierPrefabName = "pickable_barrier";
  
          [Dependency]
          protected TutorialModule _tutorialModule;
          [Dependency]
          protected BattleResultsCollector _battleResultsCollector;
  
          [Dependency]
          protected Gui _gui;
          [Dependency]
          protected SpawnPoints _spawnPoints;
          [Dependency]
          protected ScoreboardStateHolder _scoreboardStateHolder;
          [Dependency]
          protected PhotonServerInterface _photonServerInterface;
  
          [Dependency]
          protected LocalizationData _localizationData;
  
          [Dependency]
          protected MusicController _musicController;
          [Dependency]
          protected DesertWarsPurchaser _purchaser;
          [Dependency]
          protected CarsModule _carsModule;
          [Dependency]
          private DesertWarsConfig _config;
          [Dependency]
          protected SessionStatistics _sessionStatistics;
          [Dependency]
          private GameStatisticsModule _gameStatisticsModule;
          [Dependency]
          protected ExperienceModule _expModule;
  
          protected HUD _hud;
          protected RespawnScreen _startingMatchScreen;
  
          /// <summary>
          /// Both delegates start with an empty handler, so invoking them is valid even when
          /// nothing has subscribed.
          /// </summary>
          public System.Action OnCountdownStart = delegate { };
          public System.Action GameEnded = delegate { };
  
          protected int BotCount;
          protected DateTime MatchStartTime;
          public bool PreparingToStart;
          public bool MatchStarted;
          protected string MatchGuid = string.Empty;
          /// <summary>
          /// Seconds shown on the "Getready" countdown between PrepareToStart and StartMatch;
          /// StateSkirmish also adds it to the warmup time.
          /// </summary>
          protected float MatchStartDelay = 3f;
          /// <summary>
          /// A single cached WaitForSeconds is reused for every one-second wait in
          /// WaitAndRemoveBigText, so no new instance is created on each tick.
          /// </summary>
          protected WaitForSeconds OneSecond = new WaitForSeconds(1);
  
          /// <summary>
          /// Makes StateSkirmish build the waiting-for-players screen only on its first call, even
          /// if several Skirmish messages arrive.
          /// </summary>
          private bool didSetupStartingMatchScreen;
  
          /// <summary>
          /// Keyed by spawn point object. SafeStart fills it with true for every entry of
          /// _cubeSpawnPoints, and SetSpawnAvailability changes entries by index.
          /// </summary>
          protected Dictionary<CubeSpawnPoint, bool> _spawnPointAvailability = new Dictionary<CubeSpawnPoint, bool>();
          private CountdownTick lastTick;
  
          public abstract bool IsDropItemsAllowed { get; }
          public abstract GameMode Mode { get; }
  
          public abstract void OnPlayerDeath();
          public abstract void OnPlayerRespawn();
  
          /// <summary>
          /// Translates an index into _cubeSpawnPoints into that point's dictionary entry.
          /// </summary>
          public void SetSpawnAvailability(int id, bool isAvailable)
          {
              // An id equal to or above the array length throws here with a readable message. A
              // negative id fails at the array access below instead.
              if (_cubeSpawnPoints.Length <= id)
                  throw new Exception("ID is out of range (" + id + " out of " + _cubeSpawnPoints.Length + ")");
              _spawnPointAvailability[_cubeSpawnPoints[id]] = isAvailable;
          }
  
          void Awake()
          {
              // Dependencies have to be injected before _gui and the other injected fields below
              // can be used.
              ContainerHolder.Container.BuildUp(this);
  
              // The HUD is created and reset now but hidden right away. This gives Update,
              // StateSkirmish and the countdown handlers a valid _hud before the match has made
              // the HUD visible.
              _hud = _gui.Show<HUD>(GuiScreenType.Overlay, false);
              _hud.SetBigText(string.Empty);
              _hud.SetTime(0);
              _hud.SetCountdownTick(string.Empty);
              _hud.HealthVisible = false;
              _hud.ClearHud();
              _hud.SetPoints(Team.Alpha, 0);
              _hud.SetPoints(Team.Bravo, 0);
              _gui.Hide(_hud.gameObject, false);
          }
  
          /// <summary>
          /// Returns false. As a result IsMovingAllowed depends only on MatchStarted, and the
          /// warmup screen branches in StateInitPlayer and StateSkirmish always run.
          /// </summary>
          public bool IsSkirmishEnabled()
          {
              return false;
          }
  
          public virtual bool IsSpawnPickupsAllowed()
          {
              return MatchStarted;   
          }
  
          /// <summary>
          /// While skirmish is off, cars can move only once StartMatch has set MatchStarted.
          /// </summary>
          public virtual bool IsMovingAllowed()
          {
              if (!IsSkirmishEnabled())
                  return MatchStarted;
              return !PreparingToStart;
          }
  
          protected int AvailablePlayers
          {
              get { return _scoreboardStateHolder.PlayersCount; }
          }
  
          /// <summary>
          /// Subscriptions made here are removed in OnDestroy.
          /// </summary>
          protected override void SafeStart()
          {
              base.SafeStart();
  
              _scoreboardStateHolder.OnUpdateState += OnScoreboardStateUpdatedInt;
              _photonServerInterface.OnServerMessage += OnServerMessage;
  
              PickupItem.PickedUp += OnPickedUp;
  
              // Dictionary.Add throws if the same spawn point appears twice in _cubeSpawnPoints,
              // or if this runs a second time without the dictionary being cleared.
              for (var i = 0; i < _cubeSpawnPoints.Length; i++)
              {
                  _spawnPointAvailability.Add(_cubeSpawnPoints[i], true);
              }
  
              // BotStatistics is attached only when running inside the Unity editor.
              if (Application.isEditor)
                  gameObject.AddComponent<BotStatistics>();
          }
  
          /// <summary>
          /// Called through the static PickupItem.PickedUp event. It frees the spawn point so a new
          /// pickup can appear there.
          /// </summary>
          private void OnPickedUp(int spawnPointId)
          {
              SetSpawnAvailability(spawnPointId, true);
          }
  
          /// <summary>
          /// Filters scoreboard updates so that only the active mode's OnScoreboardStateUpdated
          /// runs.
          /// </summary>
          void OnScoreboardStateUpdatedInt()
          {
              if (GameModePicker.GameMode != Mode)
                  return;
              OnScoreboardStateUpdated();
          }
          protected virtual void OnScoreboardStateUpdated()
          {
          }
  
          protected void ResetAllCars()
          {
              foreach (var car in CarScript.PlayersList)
              {
                  car.ResetBeforeMatch();
              }
          }
  
          /// <summary>
          /// Dispatches on the first non-null field, in the order written, so a message carrying
          /// several fields reaches only one handler. The two mode-specific initialize messages are
          /// accepted here and left to subclass overrides. Any message that sets none of the listed
          /// fields throws NotSupportedException.
          /// </summary>
          protected virtual void OnServerMessage(DesertWarsServerMessage message)
          {
              if (GameModePicker.GameMode != Mode)
                  return;
  
              if (message.InitPlayer != null)
                  StateInitPlayer(message.InitPlayer);
              else if (message.SpawnPlayer != null)
                  StateSpawnPlayer(message.SpawnPlayer);
              else if (message.Skirmish != null)
                  StateSkirmish(message.Skirmish);
              else if (message.PrepareToStart != null)
                  StatePrepareToStart(message.PrepareToStart);
              else if (message.StartMatch != null)
                  StateStartMatch(message.StartMatch);
              else if (message.CountdownStart != null)
                  StateCountdownStart(message.CountdownStart);
              else if (message.CountdownCancel != null)
                  StateCountdownCancel(message.CountdownCancel);
              else if (message.CountdownTick != null)
                  StateCountdownTick(message.CountdownTick);
              else if (message.SuddenDeath != null)
                  StateSuddenDeath(message.SuddenDeath);
              else if (message.FinishMatch != null)
                  StateFinishMatch(message.FinishMatch);
              else if (message.ShowStats != null)
                  StateShowStats(message.ShowStats);
              else if (message.Cleanup != null)
                  StateCleanup(message.Cleanup);
              else if (message.SpawnPickable != null)
                  StateSpawnPickable(message.SpawnPickable);
              else if (message.ScoreboardState != null)
                  StateScoreboardState(message.ScoreboardState);
              else if (message.BeforeStartCountodountStarted != null)
                  StateBeforeStartCountdownStarted(message.BeforeStartCountodountStarted);
              else if (message.TeamDeathmatchInitialize != null || message.GrabPointsInitialize != null)
              {
                  //Ignore in abstract class!
              }
              else
                  throw new NotSupportedException();
          }
  
          /// <summary>
          /// The player's car may not exist yet when InitPlayer arrives, so it is reset from a
          /// coroutine.
          /// </summary>
          protected virtual void StateInitPlayer(InitPlayer initPlayer)
          {
              if (!IsSkirmishEnabled())
              {
                  _gui.Hide<HUD>();
                  // A player with zero matches won gets no RespawnScreen at this point.
                  if (_expModule.MatchesWon != 0)
                  {
                      _startingMatchScreen = _gui.Show<RespawnScreen>(GuiScreenType.Dialog, false);
                  }
                  StartCoroutine(WaitForPlayerCar());
              }
              _battleResultsCollector.OnNewBattleStarted();
          }
  
          /// <summary>
          /// Polls once per frame until CarScript.Player is set, then resets that car for the new
          /// match.
          /// </summary>
          private IEnumerator WaitForPlayerCar()
          {
              while (null == CarScript.Player)
              {
                  yield return null;
              }
              CarScript.Player.ResetBeforeMatch();
          }
  
          protected virtual void StateSpawnPlayer(SpawnPlayer spawnPlayer)
          {
          }
  
          /// <summary>
          /// Only the master client reopens the room, so new players can join during warmup.
          /// </summary>
          protected virtual void StateSkirmish(Skirmish skirmish)
          {
              if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null)
                  PhotonNetwork.room.IsOpen = true;
              if (PhotonNetwork.room != null)
              {
                  _hud.SetSkirmishPlayers(AvailablePlayers, PhotonNetwork.room.MaxPlayers);
                  _hud.SetStatusText(string.Empty);
              }
              _hud.StartWarmingTimer(skirmish.WarmupDuration);
              if (!IsSkirmishEnabled() && !didSetupStartingMatchScreen)
              {
                  // Example: with WarmupDuration 10 and MatchStartDelay 3, the screen counts 13
                  // seconds. It waits 10 for opponents and then the 3-second start countdown
                  // follows.
                  if (skirmish.WarmupDuration > 0)
                  {
                      // Reuses the screen StateInitPlayer may already have opened, so a second
                      // dialog is not stacked on top.
                      if (null == _startingMatchScreen)
                      {
                          _startingMatchScreen = _gui.Show<RespawnScreen>(GuiScreenType.Dialog, false);
                      }
                      _startingMatchScreen.Setup(_localizationData.Get("WaitingForPlayers"), _localizationData.Get("Getready"),
                          skirmish.WarmupDuration + MatchStartDelay, () => { });
                      didSetupStartingMatchScreen = true;
                      _startingMatchScreen.StartWaitingForOpponents(skirmish.WarmupDuration);
                  }
              }
          }
  
          /// <summary>
          /// Closes the room on the master client, so nobody joins once the start countdown begins.
          /// </summary>
          protected virtual void StatePrepareToStart(PrepareToStart prepareToStart)
          {
              _musicController.PlayRandomBattleMusic();
              if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null)
                  PhotonNetwork.room.IsOpen = false;
              // Bots are counted before ResetAllCars. StateStartMatch then passes this count to
              // the battle-start statistics.
              BotCount = CarScript.PlayersList.Count(c => c.IsBot);
              ResetAllCars();
              _gui.Hide<LoadingScreen>();
              _gui.Hide<HUD>();
              _startingMatchScreen = _gui.Show<RespawnScreen>(GuiScreenType.Dialog, false);
              _startingMatchScreen.Setup(_localizationData.Get("Getready"), _localizationData.Get("Getready"), MatchStartDelay,
                  () => { });
              // The cast truncates, so the default 3f gives a 3-second countdown, and a value such
              // as 3.5f would show 3.
              _startingMatchScreen.BeginStartingMatchCountdown((int)MatchStartDelay);
              PreparingToStart = true;
          }
  
          /// <summary>
          /// Replaces the hidden Awake HUD with a visible one and resets its scores. It also sets
          /// MatchStarted, which switches Update from player counts to team scores and allows
          /// movement.
          /// </summary>
          protected virtual void StateStartMatch(StartMatch startMatch)
          {
              _battleResultsCollector.OnNewBattleStarted();
              if (_startingMatchScreen != null)
                _gui.Hide(_startingMatchScreen.gameObject);
              _hud = _gui.Show<HUD>(GuiScreenType.Overlay, false);
              _hud.SetPoints(Team.Alpha, 0);
              _hud.SetPoints(Team.Bravo, 0);
              _hud.Respawning = false;
              _hud.ClearHud();
              
              _hud.SetBigText(string.Empty);
              _hud.SetCountdownTick(string.Empty);
              _hud._barrelCounter.SetActive(true);
              MatchStarted = true;
              PreparingToStart = false;
              // Resets the travelled distance; StateFinishMatch later adds it to the game
              // statistics.
              CarRestoreScript.TotalDistancePlayer = 0;
              // Start of the match duration used by StateFinishMatch and OnLeaveBatte.
              MatchStartTime = DateTime.UtcNow;
  
              // The tutorial statistic step is sent only when no tutorial step is active.
              if (_tutorialModule.CurrentStep == TutorialStep.NONE)
              {
                  GameStatistics.OnTutorialStatStep("Battle_Started");
              }
  
              var car = _carsModule.ActiveCarClone;
              GameStatistics.OnBattleStarted(car.CarId, car.MainWeaponId, _carsModule.CurrentCarUpgrade.Level, 
                  _carsModule.CurrentWeaponUpgrade.Level, GameModePicker.GameMode.ToString(), BotCount, 
                  _gameStatisticsModule.GetStartedMatches(), _gameStatisticsModule.GetTotalSessions());
  
              foreach (var player in CarScript.PlayersList)
              {
                  // Each car's respawn timer is restarted, so timers from warmup do not carry into
                  // the match.
                  player.ResetRespawnTimer();
              }
  
          }
  
          protected virtual void StateCountdownStart(CountdownStart countdownStart)
          {
              OnCountdownStart();
          }
  
          protected virtual void StateCountdownCancel(CountdownCancel countdownCancel)
          {
              _hud.SetBigText(string.Empty);
              _hud.SetCountdownTick(string.Empty);
          }
  
          protected virtual void StateCountdownTick(CountdownTick countdownTick)
          {
              _hud.SetBigText(string.Empty);
              // Shows one less than the received time, never below zero. For example a Time of 5
              // shows "4", and 0 or 1 both show "0". The second argument marks whether the tick
              // belongs to the local player's team.
              _hud.SetCountdownTick(Mathf.Max(countdownTick.Time - 1, 0).ToString(CultureInfo.InvariantCulture), countdownTick.Team == CarScript.PlayerTeam);
              // Stores the most recent tick message in lastTick.
              lastTick = countdownTick;
          }
  
          protected virtual void StateSpawnPickable(SpawnPickable spawnPickable)
          {
  
          }
  
          protected virtual void StateScoreboardState(ScoreboardState scoreboardState)
          {
          }
  
          protected virtual void StateSuddenDeath(SuddenDeath suddenDeath)
          {
          }
  
          /// <summary>
          /// Divides the delay by 1000 before restarting the HUD warming timer; for example 5000
          /// gives 5.
          /// </summary>
          protected virtual void StateBeforeStartCountdownStarted(BeforeStartCountodountStarted beforeStartCountodountStarted)
          {
              var beforeStartDelay = beforeStartCountodountStarted.BeforeStartDelay / 1000;
              // Returns early when the HUD object is missing or already destroyed. The Unity
              // object bool check covers both cases.
              if (!_hud)
                  return;
              _hud.StopWarmingTimer(false);
              _hud.StartWarmingTimer(beforeStartDelay, true);
          }
  
          protected virtual void StateFinishMatch(FinishMatch finishMatch)
          {
              // Closes only the topmost dialog before the end-of-match sequence takes over the
              // screen.
              if (_gui.AnyVisibleDialog)
              {
                  _gui.Close(_gui.TopDialog.gameObject);
              }
  
              GameEnded();
              
              // The match is a victory when the winning team equals the local player's Photon
              // team.
              var isVictory = finishMatch.Winner == PhotonNetwork.player.GetTeam();
              var playerId = PhotonNetwork.player.ID;
              
              _battleResultsCollector.SetMostKills(_scoreboardStateHolder.IsMostFrags(playerId));
              // Awards are mode-specific: MVP is checked only in TeamDeathmatch, and most pickups
              // only in GrabPoints.
              if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
                  _battleResultsCollector.CheckForMVP();
              if (GameModePicker.GameMode == GameMode.GrabPoints)
                  _battleResultsCollector.SetMostPickups(_scoreboardStateHolder.IsMostPickups(playerId));
              _battleResultsCollector.BattleResult.Collected = _scoreboardStateHolder.GetScore(playerId);
              _battleResultsCollector.OnBattleEnd(isVictory);
  
              // The result is registered together with whether any subscription is active.
              LordaraLib.SharedLogicClient.SharedLogicCommand.BattleResultsModule.RegisterResult(_battleResultsCollector.BattleResult, _purchaser.IsAnySubscriptionActive());
  
              LordaraLib.SharedLogicClient.SharedLogicCommand.GameStatisticsModule.AddTravelledDistance((int)CarRestoreScript.TotalDistancePlayer);
              // The coroutine runs over the following frames while the statistics calls below
              // finish in this frame.
              StartCoroutine(MatchEndSequence(isVictory));
  
              if (_tutorialModule.CurrentStep == TutorialStep.NONE)
              {
                  GameStatistics.OnTutorialStatStep("Battle_Ended");
              }
              
              var car = _carsModule.ActiveCarClone;
              // Duration is whole seconds since StateStartMatch. A finish 270.8 seconds after
              // MatchStartTime reports 270.
              GameStatistics.OnBattleEnded(car.CarId, 
                  car.MainWeaponId, 
                  GameModePicker.GameMode.ToString(), 
                  isVictory, 
                  (int)(DateTime.UtcNow - MatchStartTime).TotalSeconds, 
                  _scoreboardStateHolder.GetScore(playerId), 
                  _scoreboardStateHolder.GetFrags(playerId), 
                  _scoreboardStateHolder.GetDeaths(playerId), 
                  _gameStatisticsModule.GetStartedMatches());
  
              GameStatistics.OnBattleEndedExt(_battleResultsCollector.BattleResult.Damage, 
                  _battleResultsCollector.firstEncounterTime, 
                  _battleResultsCollector.encounterCounter, 
                  _battleResultsCollector.averageFps, 
                  _battleResultsCollector.lowestFps, 
                  _battleResultsCollector.criticalFpsCount, 
                  _gameStatisticsModule.GetStartedMatches());
              LordaraLib.SharedLogicClient.SharedLogicCommand.GameStatisticsModule.AddPlayedGames();

              // SessionStatistics is skipped when it was not injected.
              if (_sessionStatistics != null)
              {
                  _sessionStatistics.OnMatchFinished(isVictory);
              }
          }
  
          protected virtual void StateShowStats(ShowStats showStats)
          {
          }
  
          /// <summary>
          /// Clears the scene and leaves for the menu immediately, without waiting for
          /// MatchEndSequence.
          /// </summary>
          protected virtual void StateCleanup(Cleanup cleanup)
          {
              DestroyAllCars();
              DestroyAllPickups();
              _gui.Close<MatchStatisticScreen>();
              GoToResults();
          }
  
          /// <summary>
          /// Only the master client removes pickups from the network. Every client then empties
          /// both static pickup lists so no stale entries stay behind.
          /// </summary>
          private static void DestroyAllPickups()
          {
              if (PhotonNetwork.isMasterClient)
              {
                  foreach (var pickupItem in PickupItem.AllPickupItems)
                  {
                      PhotonNetwork.Destroy(pickupItem.gameObject);
                  }
              }
  
              PickupItem.DisabledPickupItems.Clear();
              PickupItem.AllPickupItems.Clear();
          }
  
          /// <summary>
          /// RemainingHealth is not a prefab of its own. It is replaced by Damage or GodMode first.
          /// </summary>
          protected string GetPickupPrefabName(PickableType pickupType)
          {
              if (pickupType == PickableType.RemainingHealth)
              {
                  // The integer Random.Range excludes its upper bound, so it returns 2 or 3. That
                  // gives Damage and GodMode equal odds.
                  pickupType = UnityEngine.Random.Range(2, 4) == 2 ? PickableType.Damage : PickableType.GodMode;
              }
  
              switch (pickupType)
              {
                  case PickableType.Barrel:
                      return _pickablePrefabName;
                  case PickableType.Health:
                      return _pickableHealPrefabName;
                  case PickableType.Damage:
                      return _pickableDamagePrefabName;
                  case PickableType.Barrier:
                      return _pickableBarrierPrefabName;
                  case PickableType.GodMode:
                      return _pickableGodmodePrefabName;
                  // Barrel, Health, Damage, Barrier and GodMode map to the serialized prefab
                  // names. Any other type throws.
                  default:
                      throw new NotSupportedException(pickupType.ToString());
              }
          }
  
          /// <summary>
          /// Expects _startingMatchScreen to have been set by an earlier state handler, and expects
          /// the HUD to carry a CanvasGroup.
          /// </summary>
          protected IEnumerator MatchEndSequence(bool victory)
          {
              _gui.Hide<MatchStatisticScreen>();
              _startingMatchScreen.Close();
              var hudCanvasGroup = _gui.Get<HUD>().GetComponent<CanvasGroup>();
              // Unscaled time is used because scaled delta time shrinks as timeScale falls. At 1.5
              // per real second, timeScale drops from 1 to 0.25 in about 0.5 seconds. The HUD
              // alpha drops 5 per second, so the HUD fades out in about 0.2 seconds.
              while (Time.timeScale > 0.25f)
              {
                  float currentTimescale = Time.timeScale;
                  currentTimescale -= Time.unscaledDeltaTime * 1.5f;
                  Time.timeScale = Mathf.Clamp(currentTimescale, 0f, 1f);
                  hudCanvasGroup.alpha -= Time.unscaledDeltaTime * 5f;
                  yield return null;  
              }
              Animator anim = null;
              MasterAudio.PlaySound(!victory ? "Defeat" : "Victory");
              if (victory)
              {
                  var victoryScreen = _gui.Show<VictoryScreen>(GuiScreenType.Overlay, false);
                  anim = victoryScreen.GetComponent<Animator>();
              }
              else
              {
                  var defeatScreen = _gui.Show<DefeatScreen>(GuiScreenType.Overlay, false);
                  anim = defeatScreen.GetComponent<Animator>();
              }
              
              // Waits until layer 0 of the victory or defeat animation is 99% through its
              // normalized time.
              AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
              while (state.normalizedTime < 0.99f)
              {
                  state = anim.GetCurrentAnimatorStateInfo(0);
                  yield return null;
              }
              _gui.Hide<VictoryScreen>();
              _gui.Hide<DefeatScreen>();
              // Normal time is restored before the cars are destroyed and the menu is loaded.
              Time.timeScale = 1f;
              DestroyAllCars();
              GoToResults();
          }
  
          /// <summary>
          /// Iterates over a copy of PlayersList, so the loop does not depend on the list staying
          /// unchanged while cars are destroyed.
          /// </summary>
          void DestroyAllCars()
          {
              var players = CarScript.PlayersList.ToArray();
              foreach (var player in players)
              {
                  player.DestroyCar();
              }
          }
  
          protected virtual void OnDestroy()
          {
              _scoreboardStateHolder.OnUpdateState -= OnScoreboardStateUpdatedInt;
              _photonServerInterface.OnServerMessage -= OnServerMessage;
              PickupItem.PickedUp -= OnPickedUp;
              _hud.ClearHud();
          }

          Coroutine _clearBigTextRoutine;
          /// <summary>
          /// Stops any clear that is still waiting, so the most recent call sets the delay. Earlier
          /// big text therefore does not vanish early.
          /// </summary>
          protected void ClearBigText(int delay = 3)
          {
              if (_clearBigTextRoutine != null)
                  StopCoroutine(_clearBigTextRoutine);
              _clearBigTextRoutine = StartCoroutine(WaitAndRemoveBigText(delay));
          }
  
          /// <summary>
          /// Waits delay seconds in scaled time. With a delay of 0 the loop is skipped and the text
          /// clears at once, inside StartCoroutine.
          /// </summary>
          IEnumerator WaitAndRemoveBigText(int delay = 3)
          {
              for (int i = 0; i < delay; i++)
              {
                  yield return OneSecond;
              }
              _hud.SetBigText(string.Empty);
          }
  
          /// <summary>
          /// Runs every frame. It does nothing without a room, a connection and a HUD.
          /// </summary>
          private void Update()
          {
              if (PhotonNetwork.room == null ||!PhotonNetwork.connected || _hud == null)
                  return;
              if (!MatchStarted)
              {
                  _hud.SetSkirmishPlayers(AvailablePlayers, PhotonNetwork.room.MaxPlayers);
              }
              else
              {
                  _hud.SetPoints(Team.Alpha, _scoreboardStateHolder.GetTeamScore(Team.Alpha));
                  _hud.SetPoints(Team.Bravo, _scoreboardStateHolder.GetTeamScore(Team.Bravo));
              }
  
              // AFK checks apply only to players with more than two won matches. Above 15 seconds
              // of inactivity a warning is shown, and above 20 the client disconnects and offers a
              // return to the main menu.
              if (MatchStarted && _expModule.MatchesWon > 2)
              {
                  if (CarScript.Player.GetComponent<VehicleStandardInput>().InactivityTimer > 15)
                  {
                      _hud.ShowAFKWarning();
                  }
                  else
                  {
                      _hud.HideAFKWarning();
                  }
                  if (CarScript.Player.GetComponent<VehicleStandardInput>().InactivityTimer > 20)
                  {
                      PhotonNetwork.Disconnect();
                      GenericMessageBoxDef messageBox = new GenericMessageBoxDef();
                      messageBox.Icon = "message_box_important";
                      messageBox.Caption = _localizationData.Get("ConnectionLost");
                      messageBox.Description = _localizationData.Get("afk_disconnect");
                      messageBox.ButtonALabel = _localizationData.Get("ReturnToMenu");
                      messageBox.ButtonAAction = () =>
                      {
                          var menu = ContainerHolder.Container.Resolve<MenuInitializer>();
                          menu.GotoMainMenu(false);
                      };
                      GenericMessageBoxScreen.Show(messageBox);
                  }
              }
          }
  
          /// <summary>
          /// Disconnects and loads the main menu. The flag passed is true when the tutorial is
          /// disabled in config or the player has won more than one match.
          /// </summary>
          void GoToResults()
          {
              PhotonNetwork.Disconnect();
              var menu = ContainerHolder.Container.Resolve<MenuInitializer>();
              menu.GotoMainMenu(_config.DisableTutorial || _expModule.MatchesWon > 1);
          }
  
          /// <summary>
          /// Back-button handlers are subscribed only while this mode object is enabled.
          /// GameModePicker enables and disables these objects when it switches modes.
          /// </summary>
          private void OnEnable()
          {
              BackButtonHandler.OnExitToMenu += OnExitToMenu;
              BackButtonHandler.OnExitGame += OnExitGame;
          }
  
          private void OnDisable()
          {
              BackButtonHandler.OnExitToMenu -= OnExitToMenu;
              BackButtonHandler.OnExitGame -= OnExitGame;
          }
  
          /// <summary>
          /// Sending the game to the background is reported as the same abandon type as exiting the
          /// game.
          /// </summary>
          private void OnApplicationPause(bool paused)
          {
              if (paused)
              {
                  OnLeaveBatte("ExitGame");
              }
          }
  
          void OnExitToMenu()
          {
              OnLeaveBatte("ExitToMenu");
          }
  
          void OnExitGame()
          {
              OnLeaveBatte("ExitGame");
          }
  
          /// <summary>
          /// Sends abandon statistics using MatchStartTime. If the match never started, the
          /// duration is 0.
          /// </summary>
          public void OnLeaveBatte(string abandonType)
          {
              var car = _carsModule.ActiveCarClone;
              var playerId = PhotonNetwork.player.ID;
              GameStatistics.OnBattleAbandoned(MatchStarted ? (int)(DateTime.UtcNow - MatchStartTime).TotalSeconds : 0, 
                  abandonType,
                  _scoreboardStateHolder.GetFrags(playerId), 
                  _scoreboardStateHolder.GetDeaths(playerId), 
                  _scoreboardStateHolder.GetScore(playerId), 
                  car.CarId, car.MainWeaponId, _gameStatisticsModule.GetStartedMatches());
  
              // Sends the same extended fields as StateFinishMatch, filled with whatever the
              // collector had gathered up to the moment the player left.
              GameStatistics.OnBattleEndedExt(_battleResultsCollector.BattleResult.Damage, 
                  _battleResultsCollector.firstEncounterTime, 
                  _battleResultsCollector.encounterCounter, 
                  _battleResultsCollector.averageFps, 
                  _battleResultsCollector.lowestFps, 
                  _battleResultsCollector.criticalFpsCount, 
                  _gameStatisticsModule.GetStartedMatches());
          }
      }
  }
