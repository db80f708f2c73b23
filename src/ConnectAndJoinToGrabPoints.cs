/*
 * Matchmakes a player into a GrabPoints or TeamDeathmatch Photon room and tracks progress in
 * PunState. The first Update connects to the master server. OnConnectedToMaster then does one of
 * three things: hosts and new players create a room, a player with a RoomId joins that room, and
 * everyone else asks for a random room whose lobby properties match their version, tier, noob
 * flag, level and mode. Creating a room attaches the server plugin for the current mode and
 * per-room settings (target score, skirmish and match length) that grow with the player's won
 * matches; the creator then sends generated bots to the server. Failures and pauses show a message
 * box whose button reconnects, reloads the tutorial level or returns to the main menu.
 */
using System;
using System.Linq;
using DesertWars;
using DesertWars.Menu;
using DesertWars.Plugins.MainMenu.Protobuff;
using DesertWars.UI;
using Facebook.Unity;
using Pathfinding;
using LordaraLib.Serialization;
using LordaraLib.SharedLogic.Api;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using Stores;
using UnityDI;
using LordaraLib.Localization;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Avatar = LordaraLib.SharedLogic.Modules.Avatar;

public class ConnectAndJoinToGrabPoints : Photon.PunBehaviour
{
    /// <summary>
    /// Progress of the connect-and-join sequence. Update sets Connecting and the master callback
    /// sets RoomJoining. RoomCreating is set when a room is requested, and RoomCreated or
    /// RoomJoined come from the room callbacks. Any connection error sets Fail, and
    /// ProcessDisconnect sets None.
    /// </summary>
    public enum State
    {
        None,
        Connecting,
        RoomJoining,
        RoomJoined,
        RoomCreating,
        RoomCreated,
        Fail,
    }

    /// <summary>
    /// Other code can read this, but only this class's own methods write it.
    /// </summary>
    public State PunState { get; private set; }

    #region Dependencies

    [Dependency]
    private DesertWarsConfig _config;
    [Dependency]
    private ExperienceModule _expModule;
    [Dependency]
    private CarsModule _carsModule;
    [Dependency]
    private LocalizationData _localizationData;
    [Dependency]
    private TutorialModule _tutorialModule;
    [Dependency]
    private PlayerIdentity _playerIdentity;

    #endregion

    #region Settings

    //в туториале всегда коротко (ноубам так интереснее) и до трех побед
    private int[] _targetScores = new int[] { 3, 5, 5, 5, 7, 7, 7, 10 };
    /// <summary>
    /// Indexed by matches won like the target scores: 0 wins gives 0, 1 or 2 wins give 5, and 3 or
    /// more give 15.
    /// </summary>
    private int[] _skirmishDurations = new int[] { 0, 5, 5, 15 };
    /// <summary>
    /// 0 wins gives 90; any later match gives 150.
    /// </summary>
    private int[] _matchDurations = new int[] { 90, 150 };

    #endregion

    #region settings
    /// <summary>
    /// When set, the skirmish duration becomes 99999 whatever the tutorial state or win count.
    /// </summary>
    public bool LongSkirmish;
    #endregion

    /// <summary>
    /// Cap for created rooms and the expected room size for random joins. A room creator also
    /// requests MaxPlayers - 1 = 5 bots.
    /// </summary>
    private int MaxPlayers = 6;
    private bool ConnectInUpdate = true;
    /// <summary>
    /// A host never tries to join and always creates the room itself.
    /// </summary>
    public bool IsHost;

    private BotGenerator _botGenerator;
    public bool AutoConnect = true;
    /// <summary>
    /// Name used both to join a specific room and to name a created one. When it is null, the
    /// created room gets a server-assigned name and a fresh GUID in its Guid property.
    /// </summary>
    public string RoomId;

    /// <summary>
    /// First part of the app version string built in Update.
    /// </summary>
    public byte Version = 1;

    /// <summary>
    /// Appended after a colon to the plugin name requested at room creation.
    /// </summary>
    private string pluginVersion = "v0.23.3";

    public virtual void Start()
    {
        // Dependencies are injected here in Start, so they are available from Start on but not in
        // Awake.
        ContainerHolder.Container.BuildUp(this);

        PhotonNetwork.autoJoinLobby = false;
        // The seed is the frame number at the moment Start runs.
        UnityEngine.Random.seed = Time.frameCount;
        string randomUserId = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
        PhotonNetwork.AuthValues = new AuthenticationValues(randomUserId);
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.F10))
        {
            // F10 runs the connection-failure path by hand, showing the same box and reporting the
            // same statistic as a real disconnect.
            OnConnectionFail(DisconnectCause.DisconnectByServerLogic);
        }
        if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected)
        {
            Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");
            ConnectInUpdate = false;
            PunState = State.Connecting;
            // The app version joins Version and the active scene's build index; for example,
            // Version 1 in the scene at build index 3 gives "1.3".
            PhotonNetwork.ConnectToMaster(PingServers.PhotonServerDescription.Uri, PingServers.PhotonServerDescription.Port, "DesertWars", Version + "." + SceneManagerHelper.ActiveSceneBuildIndex);

        }
    }

    /// <summary>
    /// Filter for random joins, built from five of the keys in NewRoomProperties. All those keys
    /// are lobby-visible on created rooms, so a room matches only when version, tier, noob flag,
    /// level and mode are equal. A new table is built on each read.
    /// </summary>
    private ExitGames.Client.Photon.Hashtable ExpectedCustomRoomProperties {
        get {
            return new ExitGames.Client.Photon.Hashtable
            {
		        {"version", _config.PhotonServerVersion},
                { "Tier", _tier},
                { "Noob", _isNoob ? 1 : 0},
                { "Level", SceneManagerExtensions.CurrentSceneName },
                { "Mode", GetPhotonPropertiesMode() }
            };
        }
    }

    private int GetTargetScore()
    {
        if (GameModePicker.GameMode == GameMode.GrabPoints)
        {
            // GrabPoints always plays to 7, before the tutorial switch or win count is checked.
            return 7;
        }
        // With the tutorial disabled, the last entry of each table is used whatever the player's
        // wins.
        if (_config.DisableTutorial)
        {
            return _targetScores[_targetScores.Length - 1];
        }
        // Clamping to the last index keeps the lookup in range: 0 wins gives 3, 2 wins gives 5, 6
        // wins gives 7, and 7 or more give 10.
        int scoreIndex = Mathf.Min(_expModule.MatchesWon, _targetScores.Length - 1);
        return _targetScores[scoreIndex];
    }

    private int GetSkirmishDuration()
    {
        if (LongSkirmish)
        {
            return 99999;
        }
        if (_config.DisableTutorial)
        {
            return _skirmishDurations[_skirmishDurations.Length - 1];
        }
        int durationIndex = Mathf.Min(_expModule.MatchesWon, _skirmishDurations.Length - 1);
        return _skirmishDurations[durationIndex];
    }

    private int GetMatchDuration()
    {
        if (_config.DisableTutorial)
        {
            return _matchDurations[_matchDurations.Length - 1];
        }
        int durationIndex = Mathf.Min(_expModule.MatchesWon, _matchDurations.Length - 1);
        return _matchDurations[durationIndex];
    }

    private ExitGames.Client.Photon.Hashtable NewRoomProperties
    {
        get
        {
            // Built anew on each read, so the fallback GUID differs between reads, and the Tier
            // getter logs again each time.
            return new ExitGames.Client.Photon.Hashtable
            {
                { "version", _config.PhotonServerVersion },
                { "Tier", _tier},
                { "Noob", _isNoob ? 1 : 0},
                { "TargetScore", GetTargetScore() },
                { "SkirmishDuration", GetSkirmishDuration() },
                { "MatchDuration", GetMatchDuration() },
                { "Guid", RoomId ?? Guid.NewGuid().ToString()},
                { "Level", SceneManagerExtensions.CurrentSceneName },
                { "Mode", GetPhotonPropertiesMode() }
            };
        }
    }

    private string GetPhotonPropertiesMode()
    {
        switch (GameModePicker.GameMode)
        {
            case GameMode.GrabPoints:
                return "GrabPoints";
            case GameMode.TeamDeathmatch:
                return "TeamDeathmatch";
            default:
                // Any other mode is advertised as "undef" in both property tables.
                return "undef";
        }
    }

    public override void OnCreatedRoom()
    {
        PunState = State.RoomCreated;
        // The generator is created once and reused for later room creations by this object.
        if (_botGenerator == null)
        {
            _botGenerator = new BotGenerator();
        }

        try
        {
            // One slot is left for the creating player, so 6 - 1 = 5 bots fill the rest.
            var bots = _botGenerator.GenerateBots(this.MaxPlayers - 1);
            var msg = new DesertWarsClientMessage()
            {
                BotStates = bots
            };
            PhotonServerInterface.SendMessageToServer(msg);
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so the created room is kept and the failure only
            // shows in the log.
            Debug.LogError("Bot generation failed. " + e);
        }
    }

    public override void OnConnectedToMaster()
    {
        PunState = State.RoomJoining;
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room.");
        // Without an injected PlayerIdentity, the nickname falls back to a fixed debug name.
        PhotonNetwork.player.NickName = _playerIdentity == null ? "DebugPlayerName" : _playerIdentity.PlayerName;
        if (IsHost)
        {
            Debug.Log("Im a host, proceeding to the room creation");
            // Calls the creation handler directly, which moves PunState on to RoomCreating.
            OnPhotonRandomJoinFailed();
            return;
        }
        if (_isNoob)
        {
            // for noobs - create a new room for him
            OnPhotonRandomJoinFailed();
        }
        else if (!string.IsNullOrEmpty(RoomId) && PhotonNetwork.JoinRoom(RoomId))
        {
            // Reached only when RoomId is non-empty and JoinRoom returned true; a false return
            // falls through to the random join below.
            Debug.Log("Calling: PhotonNetwork.Join(" + RoomId + ");");
        }
        else
        {
            Debug.Log("Calling: PhotonNetwork.JoinRandomRoom();");
            // The random join asks for rooms matching ExpectedCustomRoomProperties with a max of 6
            // players, the same cap that created rooms carry.
            PhotonNetwork.JoinRandomRoom(ExpectedCustomRoomProperties, (byte)this.MaxPlayers);
        }
    }

    /// <summary>
    /// By operator precedence this reads: module missing, or (IsNoob and tutorial enabled). Without
    /// an ExperienceModule the player counts as a noob even when the tutorial is disabled.
    /// </summary>
    private bool _isNoob { get { return _expModule == null || _expModule.IsNoob && !_config.DisableTutorial; } }
    private int _tier
    {
        get
        {
            // The tutorial switch and a missing module both put the player in tier 0.
            if (_config.DisableTutorial)
            {
                return 0;
            }
            if (_expModule == null)
            {
                return 0;
            }
            // Logs matchmaking details on every read, including a call to CalcBestCarPower; each
            // property table build reads this once.
            Debug.Log("MATCHMAKING TIER: " + _expModule.Tier + " Total Car Power: " + (_expModule.CurrentCarPower + _expModule.CarPowerMod) + " (CarPower: " + _expModule.CurrentCarPower + " BestCarPower: " + _carsModule.CalcBestCarPower() + " CarPowerMod: " + _expModule.CarPowerMod + ")");
            return _expModule.Tier;
        }
    }
    /// <summary>
    /// Falls back to 2 wins when no ExperienceModule was injected.
    /// </summary>
    private int _matchesWon { get { return _expModule == null ? 2 : _expModule.MatchesWon; } }

    public virtual void OnPhotonRandomJoinFailed()
    {
        PunState = State.RoomCreating;
        Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(" + RoomId + ", new RoomOptions() {maxPlayers = 4}, null);");

        string[] plugins;
        // Only TeamDeathmatch picks its own plugin. Every other mode gets the GrabPoints plugin,
        // e.g. "GrabPointsPlugin:v0.23.3".
        if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
        {
            plugins = new[] { "TeamDeathmatchPlugin:"+ pluginVersion };
        }
        else
        {
            plugins = new[] { "GrabPointsPlugin:"+ pluginVersion };
        }

        // RoomId may be null, which leaves the name to the server. NewRoomProperties is read
        // twice, once for the lobby key names and once for the values. Both builds have the same
        // keys, so every custom property is lobby-visible and can be matched by random joins.
        PhotonNetwork.CreateRoom(RoomId, new RoomOptions
        {
            MaxPlayers = (byte)MaxPlayers,
            Plugins = plugins,
            CustomRoomPropertiesForLobby = this.NewRoomProperties.Keys.Select(c => c.ToString()).ToArray(),
            CustomRoomProperties = NewRoomProperties
        }, null);
    }

    #region photon disconnection

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        PunState = State.Fail;
        GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();
        messageBoxDef.Icon = "message_box_important";
        messageBoxDef.Caption = _localizationData.Get("ConnectionLost");
        messageBoxDef.Description = string.Format(_localizationData.Get("CheckConnection"), cause);
        // The button reads ReturnToMenu, but during tutorial step 0 with the tutorial enabled it
        // reconnects instead.
        messageBoxDef.ButtonALabel = _localizationData.Get("ReturnToMenu");
        messageBoxDef.ButtonAAction = () => {
            // Same tutorial condition as ProcessDisconnect, but here a reconnect takes the place
            // of the level reload.
            if (!_config.DisableTutorial && _tutorialModule.CurrentStep == TutorialStep.Step0)
            {
                PhotonNetwork.Reconnect();
            }
            else
            {
                var menu = ContainerHolder.Container.Resolve<MenuInitializer>();
                menu.GotoMainMenu(false);
            }
        };
        GenericMessageBoxScreen.Show(messageBoxDef);
        GameStatistics.OnUnableToConnect(cause.ToString());
    }

    public void ProcessDisconnect()
    {
        // Resets the state and leaves the match: tutorial step 0 with the tutorial enabled reloads
        // Desert_Cosmodrome, and anything else goes to the main menu.
        PunState = State.None;
        if (!_config.DisableTutorial && _tutorialModule.CurrentStep == TutorialStep.Step0)
        {
            var level = ContainerHolder.Container.Resolve<LevelInitializer>();
            level.ReloadLevel("Desert_Cosmodrome");
        }
        else
        {
            var menu = ContainerHolder.Container.Resolve<MenuInitializer>();
            menu.GotoMainMenu(false);
        }
    }

    #endregion

    public override void OnJoinedRoom()
    {
        PunState = State.RoomJoined;
        // Guid comes from the room's custom properties, set by whichever client created the room.
        Debug.Log("OnJoinedRoom(): Match guid: " + PhotonNetwork.room.CustomProperties["Guid"]);
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && Application.platform != RuntimePlatform.WebGLPlayer)
        {
            // A pause outside WebGL disconnects at once but leaves PunState unchanged until the
            // player presses the button and ProcessDisconnect runs.
            PhotonNetwork.Disconnect();
            GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();
            messageBoxDef.Icon = "message_box_important";
            messageBoxDef.Caption = _localizationData.Get("ConnectionLost");
            messageBoxDef.Description = string.Format(_localizationData.Get("CheckConnection"), string.Empty);
            messageBoxDef.ButtonALabel = _localizationData.Get("common_ok");
            messageBoxDef.ButtonAAction = () => {
                ProcessDisconnect();
            };
            GenericMessageBoxScreen.Show(messageBoxDef);
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        // The state is marked Fail after the base handler and before the message box is shown.
        PunState = State.Fail;
        GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();
        messageBoxDef.Icon = "message_box_important";
        messageBoxDef.Caption = _localizationData.Get("ConnectionLost");
        messageBoxDef.Description = string.Format(_localizationData.Get("CheckConnection"), cause);
        messageBoxDef.ButtonALabel = _localizationData.Get("ReturnToMenu");
        messageBoxDef.ButtonAAction = () => {
            ProcessDisconnect();
        };
        GenericMessageBoxScreen.Show(messageBoxDef);
        GameStatistics.OnDisconneect(cause.ToString());

        // bugfix for AFK player button hanging
        if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null)
        {
            // The game mode object is told the player left, with "Disconnect" as the reason, only
            // when it exists.
            GameModePicker.instance.GameModeObject.OnLeaveBatte("Disconnect");
        }
    }

}
