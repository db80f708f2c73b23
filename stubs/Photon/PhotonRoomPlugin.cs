// Stand-in only (no PUN counterpart): the server-side plug-in of a room, as the room's server would run it. The host
// registers a factory by name (PhotonNetwork.RegisterRoomPlugin); CreateRoom attaches a new one to the room for each
// name in RoomOptions.Plugins found by the full name or by its part before ':'. Calls come on the frame the client's
// operation reaches the server: OnCreateGame, then OnJoin for every player entering (the creator too), OnRaiseEvent
// for each event a client raises, OnLeave, and OnFrame every frame while the room exists.
using UnityEngine;

public abstract class PhotonRoomPlugin
{
	public Room Room { get; internal set; }

	public virtual void OnCreateGame() { }
	public virtual void OnJoin(PhotonPlayer player) { }
	public virtual void OnLeave(PhotonPlayer player) { }
	public virtual void OnRaiseEvent(PhotonPlayer sender, byte eventCode, object content) { }
	/// Real (unscaled) seconds since the previous frame.
	public virtual void OnFrame(float deltaTime) { }

	/// Sends an event to every client in the room: their PhotonNetwork.OnEventCall gets it on a later frame, senderId 0.
	protected void BroadcastEvent(byte eventCode, object content) { PhotonNetwork.SendToRoom(Room, eventCode, content, 0); }

	/// Makes a room object (no owner) with the view id the server gives it, as the server's instantiation reaches the
	/// client: its OnPhotonInstantiate sees that id.
	protected GameObject InstantiateRoomObject(string prefabName, int viewId, object[] data)
	{
		return PhotonNetwork.Spawn(prefabName, Vector3.zero, Quaternion.identity, data, 0, viewId);
	}
}
