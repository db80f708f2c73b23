// Stand-in for RoomOptions (Photon PUN classic): the settings of a room CreateRoom makes.
using ExitGames.Client.Photon;

public class RoomOptions
{
	/// 0: no limit.
	public byte MaxPlayers;
	/// The room's server plug-ins by name; the stand-in attaches those the host registered (PhotonNetwork.RegisterRoomPlugin).
	public string[] Plugins;
	/// The keys of CustomRoomProperties that JoinRandomRoom can match against.
	public string[] CustomRoomPropertiesForLobby;
	public Hashtable CustomRoomProperties;
}
