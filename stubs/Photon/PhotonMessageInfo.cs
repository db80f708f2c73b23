// Stand-in for PhotonMessageInfo (Photon PUN classic): who sent an RPC, instantiation or serialization, and when.
public struct PhotonMessageInfo
{
	readonly int m_TimeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
	{
		sender = player;
		m_TimeInt = timestamp;
		photonView = view;
	}

	/// Server time of sending, in seconds (as PhotonNetwork.time).
	public double timestamp { get { return (uint)m_TimeInt / 1000.0; } }
}
