// Stand-in for PhotonNetwork (Photon PUN classic): one local client and no network. Connecting, joining and creating
// answer on a later frame with the PUN callbacks, sent to every script of the loaded scenes that has a method of
// that name (with the argument, or without one). Rooms exist in this process only; an online room runs the
// plug-ins (PhotonRoomPlugin) the host registered under the names in its RoomOptions. Instantiate builds the
// Resources prefab here; RPCs and events to this client run here; views that are mine are serialized at
// sendRateOnSerialize. Offline mode makes a local room without connecting.
using System;
using IEnumerator = System.Collections.IEnumerator;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Internal;

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, ConnectedToMaster, Joining, Joined, Disconnecting }

	public delegate void EventCallback(byte eventCode, object content, int senderId);

	public static readonly int MAX_VIEW_IDS = 1000;

	/// Receives the events raised in the room: by this client (per the receivers) and by the room's plug-ins (sender 0).
	public static EventCallback OnEventCall;
	public static bool autoJoinLobby = true;
	public static int sendRateOnSerialize = 10;
	public static AuthenticationValues AuthValues { get; set; }

	static readonly Dictionary<string, Func<PhotonRoomPlugin>> s_PluginFactories = new Dictionary<string, Func<PhotonRoomPlugin>>();
	static readonly Dictionary<string, Room> s_Rooms = new Dictionary<string, Room>();
	static readonly Dictionary<int, PhotonView> s_Views = new Dictionary<int, PhotonView>();
	static readonly Dictionary<Type, MethodInfo[]> s_RpcMethods = new Dictionary<Type, MethodInfo[]>();
	static readonly List<KeyValuePair<int, Action>> s_Queue = new List<KeyValuePair<int, Action>>();
	static readonly Dictionary<int, int> s_LastSubId = new Dictionary<int, int>();
	static readonly HashSet<int> s_Allocated = new HashSet<int>();

	static State s_State;
	static bool s_Offline;
	static bool s_HasConnected;
	static string s_AppVersion;
	static Room s_Room;
	static PhotonPlayer s_Player = new PhotonPlayer(true, -1, "");
	static PhotonHandler s_Handler;
	static float s_SerializeTimer;
	static bool s_Instantiating;
	static object[] s_InstantiationData;
	static int s_Session;

	/// Stand-in only: registers the factory of a room plug-in (the match server) under a name RoomOptions.Plugins can give.
	public static void RegisterRoomPlugin(string name, Func<PhotonRoomPlugin> create) { s_PluginFactories[name] = create; }

	public static PhotonPlayer player { get { return s_Player; } }
	public static string playerName { get { return s_Player.NickName; } set { s_Player.NickName = value; } }
	public static Room room { get { return s_Room; } }
	public static PhotonPlayer masterClient { get { return s_Room == null ? null : s_Room.m_Master; } }
	public static bool isMasterClient { get { return s_Offline || (s_Room != null && s_Room.m_Master == s_Player); } }
	public static bool connected
	{
		get { return s_Offline || s_State == State.ConnectedToMaster || s_State == State.Joining || s_State == State.Joined; }
	}

	/// Server time in seconds; it runs with the frame loop.
	public static double time { get { return (uint)ServerTimestamp / 1000.0; } }
	/// <summary>
	/// In PUN the timestamp follows the Photon server's clock, which every client in the room
	/// shares. Here it is Time.realtimeSinceStartup in milliseconds, so time starts near zero when
	/// the app launches.
	/// </summary>
	static int ServerTimestamp { get { return (int)(Time.realtimeSinceStartup * 1000); } }

	public static bool offlineMode
	{
		get { return s_Offline; }
		set
		{
			if (value == s_Offline) return;
			if (value && s_State != State.Disconnected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			if (!value) { ResetState(); return; }
			s_Offline = true;
			s_State = State.ConnectedToMaster;
			Schedule(() => SendCallback("OnConnectedToMaster"));
		}
	}

	// ---- connection ----

	public static bool ConnectUsingSettings(string gameVersion) { return ConnectToMaster("", 0, "", gameVersion); }

	/// <summary>
	/// ConnectUsingSettings arrives here with an empty address and app id, where PUN would read
	/// them from its server settings asset. The address and port are never read here; only appID
	/// and gameVersion are kept, for matching rooms.
	/// </summary>
	public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
	{
		if (s_Offline) { Debug.LogWarning("ConnectToMaster() disabled the offline mode. No longer offline."); ResetState(); }
		if (s_State != State.Disconnected) { Debug.LogWarning("ConnectToMaster() was called while being connected or connecting."); return false; }
		s_HasConnected = true;
		s_AppVersion = appID + "_" + gameVersion;
		Connect();
		return true;
	}

	public static bool Reconnect()
	{
		if (!s_HasConnected) { Debug.LogWarning("Reconnect() failed. It seems the client wasn't connected before?!"); return false; }
		if (s_State != State.Disconnected) { Debug.LogWarning("Reconnect() failed. Client is not disconnected."); return false; }
		Connect();
		return true;
	}

	static void Connect()
	{
		s_State = State.Connecting;
		Schedule(() =>
		{
			if (s_State != State.Connecting) return;
			s_State = State.ConnectedToMaster;
			SendCallback("OnConnectedToPhoton");
			SendCallback(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
		});
	}

	/// Leaves the room (OnLeftRoom) and disconnects (OnDisconnectedFromPhoton) on a later frame; no longer connected now.
	public static void Disconnect()
	{
		if (s_State == State.Disconnected || s_State == State.Disconnecting) return;
		s_State = State.Disconnecting;
		s_Offline = false;
		Schedule(() =>
		{
			if (s_Room != null)
			{
				LeaveRoom(s_Room);
				SendCallback("OnLeftRoom");
			}
			ResetState();
			SendCallback("OnDisconnectedFromPhoton");
		});
	}

	static void ResetState()
	{
		s_State = State.Disconnected;
		s_Offline = false;
		s_Room = null;
		s_Player = new PhotonPlayer(true, -1, s_Player.NickName);
		s_Queue.Clear();
		s_LastSubId.Clear();
		s_Allocated.Clear();
		s_Session++;
	}

	// ---- rooms ----

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!ReadyForRoom("JoinRandomRoom")) return false;
		var expected = expectedCustomRoomProperties ?? new Hashtable();
		Schedule(() =>
		{
			if (s_State != State.Joining) return;
			if (s_Offline) { EnterRoom(new Room("offline room", null, null), true); return; }
			var found = s_Rooms.Values.FirstOrDefault(r => r.IsOpen && !r.IsFull && r.m_AppVersion == s_AppVersion
				&& (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
				&& expected.All(e => r.m_LobbyProperties.Contains(e.Key as string) && Equals(r.CustomProperties[e.Key], e.Value)));
			if (found != null) EnterRoom(found, false);
			else Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!ReadyForRoom("JoinRoom")) return false;
		Schedule(() =>
		{
			if (s_State != State.Joining) return;
			if (s_Offline) { EnterRoom(new Room(roomName, null, null), true); return; }
			Room found;
			if (!s_Rooms.TryGetValue(roomName ?? "", out found) || found.m_AppVersion != s_AppVersion) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
			else if (!found.IsOpen) Fail("OnPhotonJoinRoomFailed", 32764, "Game closed");
			else if (found.IsFull) Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
			else EnterRoom(found, false);
		});
		return true;
	}

	/// Makes the room (a new name if roomName is null) with the plug-ins named in the options: OnCreatedRoom, OnJoinedRoom.
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// typedLobby is never read. In PUN it names the lobby that lists the room and within which
		// JoinRandomRoom searches.
		if (!ReadyForRoom("CreateRoom")) return false;
		Schedule(() =>
		{
			if (s_State != State.Joining) return;
			string name = roomName ?? Guid.NewGuid().ToString();
			if (s_Offline) { EnterRoom(new Room(name, roomOptions, null), true); return; }
			if (s_Rooms.ContainsKey(name)) { Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist."); return; }
			var created = new Room(name, roomOptions, s_AppVersion);
			s_Rooms[name] = created;
			foreach (var pluginName in roomOptions == null || roomOptions.Plugins == null ? new string[0] : roomOptions.Plugins)
			{
				Func<PhotonRoomPlugin> create;
				if (s_PluginFactories.TryGetValue(pluginName, out create) || s_PluginFactories.TryGetValue(pluginName.Split(':')[0], out create))
				{
					var plugin = create();
					plugin.Room = created;
					created.m_Plugins.Add(plugin);
				}
				else Debug.LogWarning("No room plug-in is registered as \"" + pluginName + "\"; room " + name + " runs without it.");
			}
			foreach (var plugin in created.m_Plugins.ToArray()) Guard(plugin.OnCreateGame);
			EnterRoom(created, true);
		});
		return true;
	}

	static bool ReadyForRoom(string operation)
	{
		if (s_State == State.ConnectedToMaster)
		{
			s_State = State.Joining;
			return true;
		}
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	static void Fail(string callback, short code, string message)
	{
		s_State = State.ConnectedToMaster;
		SendCallback(callback, new object[] { new object[] { code, message } });
	}

	static void EnterRoom(Room target, bool created)
	{
		s_Player.ID = ++target.m_LastActorNr;
		target.m_Players.Add(s_Player);
		if (target.m_Master == null) target.m_Master = s_Player;
		s_Room = target;
		s_State = State.Joined;
		foreach (var plugin in target.m_Plugins.ToArray()) Guard(() => plugin.OnJoin(s_Player));
		if (created) SendCallback("OnCreatedRoom");
		SendCallback("OnJoinedRoom");
	}

	/// The local player leaves: the room's plug-ins hear of it, an empty room closes, and what was instantiated goes.
	static void LeaveRoom(Room left)
	{
		var leaving = s_Player;
		left.m_Players.Remove(leaving);
		if (left.m_Master == leaving) left.m_Master = left.m_Players.FirstOrDefault();
		foreach (var plugin in left.m_Plugins.ToArray()) Guard(() => plugin.OnLeave(leaving));
		Room listed;
		if (left.m_Players.Count == 0 && s_Rooms.TryGetValue(left.Name, out listed) && listed == left) s_Rooms.Remove(left.Name);
		foreach (var view in s_Views.Values.ToArray())
			if (view != null && view.m_RuntimeInstantiated) UnityEngine.Object.Destroy(view.gameObject);
		s_Room = null;
	}

	internal static PhotonPlayer FindPlayer(int id)
	{
		return s_Room == null ? null : s_Room.m_Players.FirstOrDefault(p => p.ID == id);
	}

	// ---- events ----

	/// Sends an event to the room: its plug-ins get it, and so does OnEventCall here if the receivers include this client.
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (s_Room == null || eventCode >= 200)
		{
			Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
			return false;
		}
		// sendReliable is never read, and no RaiseEventOptions other than Receivers and
		// TargetActors are used. Caching and interest groups therefore do nothing here, unlike in
		// PUN.
		options = options ?? RaiseEventOptions.Default;
		var target = s_Room;
		var sender = s_Player;
		var content = Copy(eventContent);
		foreach (var plugin in target.m_Plugins.ToArray())
			Schedule(() => { if (target.m_Players.Contains(sender)) Guard(() => plugin.OnRaiseEvent(sender, eventCode, content)); });
		bool toMe = options.TargetActors != null
			? options.TargetActors.Contains(sender.ID)
			: options.Receivers == ReceiverGroup.All || (options.Receivers == ReceiverGroup.MasterClient && isMasterClient);
		if (toMe) SendToRoom(target, eventCode, content, sender.ID);
		return true;
	}

	/// Delivers an event to this client's OnEventCall on a later frame, if it is still in that room.
	internal static void SendToRoom(Room target, byte eventCode, object content, int senderId)
	{
		var copy = Copy(content);
		Schedule(() =>
		{
			if (s_Room != target || OnEventCall == null) return;
			foreach (EventCallback listener in OnEventCall.GetInvocationList())
				Guard(() => listener(eventCode, copy, senderId));
		});
	}

	static object Copy(object content)
	{
		// Only a byte[] is cloned. Any other content, a Hashtable or object[] among them, reaches
		// plug-ins and listeners as the same instance the sender holds. PUN instead serializes the
		// event, so each receiver gets its own copy.
		var bytes = content as byte[];
		return bytes == null ? content : bytes.Clone();
	}

	// ---- objects ----

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (s_Room == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		// The group byte is dropped in both Instantiate overloads and in InstantiateSceneObject.
		// PUN uses it to pick an interest group and also sends the instantiation to the other
		// clients.
		return Spawn(prefabName, position, rotation, data, s_Player.ID);
	}

	/// A room-owned object (no owner); only the master client may make one, and it is the master client's.
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (s_Room == null) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room."); return null; }
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		return Spawn(prefabName, position, rotation, data, 0);
	}

	internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId, int viewId = 0)
	{
		var prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
		if (prefab.GetComponent<PhotonView>() == null) { Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component."); return null; }
		bool wasInstantiating = s_Instantiating;
		var previousData = s_InstantiationData;
		s_Instantiating = true;
		s_InstantiationData = data;
		GameObject go;
		try { go = UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { s_Instantiating = wasInstantiating; s_InstantiationData = previousData; }
		foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
		{
			view.instantiationData = data;
			view.m_RuntimeInstantiated = true;
			view.viewID = viewId != 0 && view.gameObject == go ? viewId : AllocateViewID(ownerId);
			s_Allocated.Add(view.viewID);
		}
		var info = new PhotonMessageInfo(s_Player, ServerTimestamp, null);
		foreach (var script in go.GetComponents<UnityEngine.MonoBehaviour>())
			if (script != null) SendMessage(script, "OnPhotonInstantiate", new object[] { info });
		return go;
	}

	/// A view awakes: one being built by Instantiate has its instantiation data already.
	internal static void OnViewAwake(PhotonView view)
	{
		if (s_Instantiating) view.instantiationData = s_InstantiationData;
	}

	/// Destroys the GameObject of the view; in a room only if the view is mine.
	public static void Destroy(PhotonView targetView)
	{
		if (targetView == null) { Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null."); return; }
		Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) { Debug.LogError("Failed to 'network-remove' GameObject because it's null."); return; }
		var view = targetGo.GetComponentInChildren<PhotonView>(true);
		if (view == null) { Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo); return; }
		if (s_Room != null && !view.isMine) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view); return; }
		UnityEngine.Object.Destroy(targetGo);
	}

	/// A view id of the local player's: player.ID * MAX_VIEW_IDS + n.
	public static int AllocateViewID()
	{
		int id = AllocateViewID(s_Player.ID);
		s_Allocated.Add(id);
		return id;
	}

	static int AllocateViewID(int ownerId)
	{
		int last;
		s_LastSubId.TryGetValue(ownerId, out last);
		for (int i = 1; i < MAX_VIEW_IDS; i++)
		{
			last = last % (MAX_VIEW_IDS - 1) + 1;
			int id = ownerId * MAX_VIEW_IDS + last;
			if (s_Views.ContainsKey(id) || s_Allocated.Contains(id)) continue;
			s_LastSubId[ownerId] = last;
			return id;
		}
		throw new Exception(string.Format("AllocateViewID() failed. User {0} is out of subIds, as all viewIDs are used.", ownerId));
	}

	internal static void RegisterView(PhotonView view)
	{
		if (view.viewID != 0) s_Views[view.viewID] = view;
	}

	internal static void UnregisterView(PhotonView view)
	{
		PhotonView registered;
		if (s_Views.TryGetValue(view.viewID, out registered) && ReferenceEquals(registered, view)) s_Views.Remove(view.viewID);
		s_Allocated.Remove(view.viewID);
	}

	// ---- RPCs ----

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
		if (s_Room == null) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
		var args = parameters ?? new object[0];
		var info = new PhotonMessageInfo(s_Player, ServerTimestamp, view);
		// Every target but AllViaServer runs the method on this client at once, Others included.
		// In PUN an Others RPC runs only on the other clients, and buffered targets are replayed
		// for players who join later; nothing here keeps them.
		if (target == PhotonTargets.AllViaServer)
		{
			var sentIn = s_Room;
			Schedule(() => { if (s_Room == sentIn) ExecuteRpc(view, methodName, args, info); });
		}
		else ExecuteRpc(view, methodName, args, info);
	}

	/// Runs the [PunRPC] method of that name, arguments and optional PhotonMessageInfo last, on each script of the view's GameObject.
	static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonMessageInfo info)
	{
		if (view == null) return;
		bool found = false;
		foreach (var script in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			foreach (var method in RpcMethods(script.GetType()))
			{
				if (method.Name != methodName) continue;
				var ps = method.GetParameters();
				object[] call;
				if (ps.Length == args.Length && Accepts(ps, args)) call = args;
				else if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) && Accepts(ps, args))
					call = args.Concat(new object[] { info }).ToArray();
				else continue;
				found = true;
				try
				{
					var routine = method.Invoke(script, call) as IEnumerator;
					if (routine != null) script.StartCoroutine(routine);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: "
				+ string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
	}

	static MethodInfo[] RpcMethods(Type type)
	{
		MethodInfo[] methods;
		if (s_RpcMethods.TryGetValue(type, out methods)) return methods;
		var list = new List<MethodInfo>();
		for (var t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(m => m.IsDefined(typeof(PunRPC), true)));
		methods = list.ToArray();
		s_RpcMethods[type] = methods;
		return methods;
	}

	/// The first args.Length parameters take the arguments.
	static bool Accepts(ParameterInfo[] ps, object[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			var type = ps[i].ParameterType;
			if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}

	// ---- callbacks and the frame ----

	/// A PUN callback: every script of the loaded scenes with a method of that name gets it, with the arguments or without.
	static void SendCallback(string name, params object[] args)
	{
		foreach (var script in Lifecycle.s_Behaviours.ToArray())
			if (!script.m_Destroyed && script.m_GameObject != null && script.m_GameObject.activeInHierarchy) SendMessage(script, name, args);
	}

	static void SendMessage(UnityEngine.MonoBehaviour script, string name, object[] args)
	{
		var method = Lifecycle.FindMethod(script.GetType(), name, args.Length);
		if (method != null && Accepts(method.GetParameters(), args)) Lifecycle.InvokeMessage(script, name, args);
		else if (args.Length > 0 && Lifecycle.FindMethod(script.GetType(), name, 0) != null) Lifecycle.InvokeMessage(script, name);
	}

	/// Runs the action on a later frame, unless the session ends first.
	static void Schedule(Action action)
	{
		EnsureHandler();
		s_Queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	static void EnsureHandler()
	{
		if (s_Handler != null && (!s_Handler.m_Awoken || Lifecycle.s_Behaviours.Contains(s_Handler))) return;
		var go = new GameObject("PhotonMono");
		UnityEngine.Object.DontDestroyOnLoad(go);
		s_Handler = go.AddComponent<PhotonHandler>();
	}

	static void Guard(Action action)
	{
		try { action(); }
		catch (Exception e) { Debug.LogException(e); }
	}

	/// The handler's frame: what was queued on an earlier frame, the plug-ins' OnFrame, then serialization of my views.
	internal static void RunFrame()
	{
		int session = s_Session;
		var due = s_Queue.Where(e => e.Key < Time.frameCount).ToArray();
		s_Queue.RemoveAll(e => e.Key < Time.frameCount);
		foreach (var entry in due)
		{
			if (s_Session != session) break;
			Guard(entry.Value);
		}
		foreach (var open in s_Rooms.Values.ToArray())
			foreach (var plugin in open.m_Plugins.ToArray())
				Guard(() => plugin.OnFrame(Time.unscaledDeltaTime));
		if (s_Room == null || sendRateOnSerialize <= 0) return;
		s_SerializeTimer += Time.unscaledDeltaTime;
		if (s_SerializeTimer < 1f / sendRateOnSerialize) return;
		s_SerializeTimer = 0f;
		foreach (var view in s_Views.Values.ToArray())
			if (view != null && view.isMine && view.gameObject.activeInHierarchy) Serialize(view);
	}

	static void Serialize(PhotonView view)
	{
		if (view.ObservedComponents == null) return;
		// The observed components fill this stream, and it is then dropped. PUN would send it to
		// the other clients, whose views read it back with isWriting false.
		var stream = new PhotonStream(true, null);
		var info = new PhotonMessageInfo(s_Player, ServerTimestamp, view);
		foreach (var component in view.ObservedComponents.ToArray())
		{
			var observable = component as IPunObservable;
			if (observable != null) Guard(() => observable.OnPhotonSerializeView(stream, info));
			else if (component is UnityEngine.MonoBehaviour && component != null) Lifecycle.InvokeMessage(component, "OnPhotonSerializeView", stream, info);
		}
	}

	/// The handler is gone (Engine.Reset): the session ends without callbacks, as when the player quits.
	internal static void OnHandlerDestroyed(PhotonHandler handler)
	{
		if (!ReferenceEquals(handler, s_Handler)) return;
		s_Handler = null;
		if (s_Room != null) LeaveRoom(s_Room);
		ResetState();
	}
}
