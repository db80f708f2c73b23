/*
 * Connects a single client to a Photon master server as soon as the scene starts updating, then
 * puts it in a one-player room of its own. Start gives the client a random user id. The first
 * Update with AutoConnect set starts the connection, and the master-connected callback asks for a
 * random room capped at one player; the join-failure handler creates such a room. Connection
 * failures and application pauses each raise a localized message box whose button either
 * reconnects or reloads the Desert_Cosmodrome level, and failures are also reported to
 * GameStatistics.
 */
using System;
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
using UnityEngine;

public class ConnectAndJoinDebugScene : Photon.PunBehaviour {

    /// <summary>
    /// Latch that lets Update start the connection once. It is cleared before connecting, so later
    /// frames without a connection do not retry, and recovery goes through the message-box buttons
    /// instead.
    /// </summary>
    private bool ConnectInUpdate = true;

    [Dependency]
    private DesertWarsConfig _config;

    [Dependency]
    private CarsModule _carsModule;

    [Dependency]
    private LocalizationData _localizationData;
    
    /// <summary>
    /// Clearing this stops Update from connecting. While it is off, ConnectInUpdate stays true, so
    /// the connection starts on the first frame after it is set again.
    /// </summary>
    public bool AutoConnect = true;
    /// <summary>
    /// Set on the first OnJoinedRoom and never reset here, so it stays true for the rest of this
    /// object's life.
    /// </summary>
    public bool started = false;

    private void Awake() {
        // Fills the [Dependency] fields from the shared container in Awake, before Start and
        // Update run, so the localization data is ready for any message box.
        ContainerHolder.Container.BuildUp(this);
    }

    /// <summary>
    /// A random number taken as the user id gives each launch its own identity; seeding from
    /// the tick count makes the value differ between launches.
    /// </summary>
    public virtual void Start() {
        PhotonNetwork.autoJoinLobby = false;
        UnityEngine.Random.seed = Environment.TickCount;
        // Unity's integer Range excludes its upper bound, so the id can be any int except
        // int.MaxValue, turned into text.
        string randomUserId = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
        PhotonNetwork.AuthValues = new AuthenticationValues(randomUserId);
    }

    public virtual void Update()
    {
        // All three must hold: the latch is still set, auto-connect is on, and there is no live
        // connection.
        if (this.ConnectInUpdate && this.AutoConnect && !PhotonNetwork.connected)
        {
            Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");
            this.ConnectInUpdate = false;
            // Connects straight to the address and port from PingServers rather than using stored
            // settings, under the fixed app version "tutorial".
            PhotonNetwork.ConnectToMaster(PingServers.PhotonServerDescription.Uri, PingServers.PhotonServerDescription.Port, "DesertWars", "tutorial");
        }
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
        // No property filter and an expected max of one player, so it can only match rooms built
        // like the ones the failure handler creates.
        PhotonNetwork.JoinRandomRoom(null, 1);
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");
        // A cap of one keeps every created room to its creator alone; the null name lets the
        // server pick the room name.
        var options = new RoomOptions {MaxPlayers = 1};
        PhotonNetwork.CreateRoom(null, options, null);
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause) {
        GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();
        messageBoxDef.Icon = "message_box_important";
        messageBoxDef.Caption = _localizationData.Get("ConnectionLost");
        // The localized CheckConnection text receives the disconnect cause as its format argument.
        messageBoxDef.Description = string.Format(_localizationData.Get("CheckConnection"), cause);
        messageBoxDef.ButtonALabel = _localizationData.Get("common_ok");
        messageBoxDef.ButtonAAction = () => {
            // Retries the connection in place rather than reloading the level.
            PhotonNetwork.Reconnect();
        };
        GenericMessageBoxScreen.Show(messageBoxDef);
        GameStatistics.OnUnableToConnect(cause.ToString());
    }

    private void OnApplicationPause(bool paused) {
        // Pausing on any platform except WebGL drops the connection at once and warns the player;
        // on WebGL a pause does nothing here.
        if (paused && Application.platform != RuntimePlatform.WebGLPlayer) {
            PhotonNetwork.Disconnect();
            GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();
            messageBoxDef.Icon = "message_box_important";
            messageBoxDef.Caption = _localizationData.Get("ConnectionLost");
            // No cause is known here, so an empty string fills the format slot.
            messageBoxDef.Description = string.Format(_localizationData.Get("CheckConnection"), string.Empty);
            messageBoxDef.ButtonALabel = _localizationData.Get("common_ok");
            messageBoxDef.ButtonAAction = () => {
                var level = ContainerHolder.Container.Resolve<LevelInitializer>();
                // Unlike the failed-to-connect box, this button reloads the level instead of
                // reconnecting.
                level.ReloadLevel("Desert_Cosmodrome");
            };
            GenericMessageBoxScreen.Show(messageBoxDef);
        }
    }
    
    public override void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room. From here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        if (!started) {
            started = true;
        }
    }

    #region photon disconnection

    public override void OnConnectionFail(DisconnectCause cause)
    {
        // The base handler runs first, then the player is shown the lost-connection box.
        base.OnConnectionFail(cause);
        GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();
        messageBoxDef.Icon = "message_box_important";
        messageBoxDef.Caption = _localizationData.Get("ConnectionLost");
        messageBoxDef.Description = string.Format(_localizationData.Get("CheckConnection"), cause);
        messageBoxDef.ButtonALabel = _localizationData.Get("common_ok");
        messageBoxDef.ButtonAAction = () => {
            var level = ContainerHolder.Container.Resolve<LevelInitializer>();
            level.ReloadLevel("Desert_Cosmodrome");
        };
        GenericMessageBoxScreen.Show(messageBoxDef);
        // Reported as a disconnect, whereas a failure to connect goes to OnUnableToConnect.
        GameStatistics.OnDisconneect(cause.ToString());
    }

    #endregion
    
}
