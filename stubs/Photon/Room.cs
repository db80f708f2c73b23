// Stand-in for Room (Photon PUN classic): a room of this process, with its players, custom properties and, online,
// the plug-ins the host registered under the names in its RoomOptions.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room
{
	internal readonly List<PhotonPlayer> m_Players = new List<PhotonPlayer>();
	internal readonly List<PhotonRoomPlugin> m_Plugins = new List<PhotonRoomPlugin>();
	internal readonly string[] m_LobbyProperties;
	internal readonly string m_AppVersion;
	internal PhotonPlayer m_Master;
	internal int m_LastActorNr;

	internal Room(string name, RoomOptions options, string appVersion)
	{
		Name = name;
		IsOpen = true;
		MaxPlayers = options == null ? 0 : options.MaxPlayers;
		CustomProperties = new Hashtable();
		if (options != null) CustomProperties.MergeStringKeys(options.CustomRoomProperties);
		m_LobbyProperties = options == null || options.CustomRoomPropertiesForLobby == null ? new string[0] : options.CustomRoomPropertiesForLobby;
		m_AppVersion = appVersion;
	}

	public string Name { get; private set; }
	public bool IsOpen { get; set; }
	/// 0: no limit.
	public int MaxPlayers { get; set; }
	public int PlayerCount { get { return m_Players.Count; } }
	public Hashtable CustomProperties { get; private set; }

	/// Merges the string keys into CustomProperties; a null value removes its key.
	public void SetCustomProperties(Hashtable propertiesToSet) { CustomProperties.MergeStringKeys(propertiesToSet); }

	internal bool IsFull { get { return MaxPlayers > 0 && m_Players.Count >= MaxPlayers; } }

	public override string ToString() { return string.Format("Room: '{0}' {1} {2}/{3} players.", Name, IsOpen ? "open" : "closed", PlayerCount, MaxPlayers); }
}
