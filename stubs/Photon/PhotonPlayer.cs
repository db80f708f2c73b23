// Stand-in for PhotonPlayer (Photon PUN classic): a client in a room, with its actor number and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	readonly bool m_IsLocal;

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		m_IsLocal = isLocal;
		ID = actorID;
		NickName = name;
		CustomProperties = new Hashtable();
	}

	/// The actor number in the room; -1 outside a room.
	public int ID { get; internal set; }
	public string NickName { get; set; }
	public bool IsLocal { get { return m_IsLocal; } }
	public Hashtable CustomProperties { get; internal set; }

	/// Merges the string keys into CustomProperties; a null value removes its key.
	public void SetCustomProperties(Hashtable propertiesToSet) { CustomProperties.MergeStringKeys(propertiesToSet); }

	public override string ToString() { return string.Format("#{0:00} '{1}'", ID, NickName); }
}
