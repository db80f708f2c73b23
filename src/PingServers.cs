using System;
using UnityEngine;

/// <summary>
/// The Photon server the matches connect to (PhotonNetwork.ConnectToMaster), as the settings name it.
/// </summary>
public class PingServers : MonoBehaviour
{
	[Serializable]
	public class ServerDescription
	{
		public string Uri;
		public int Port;
	}

	[SerializeField] private ServerDescription _photonServer;

	/// <summary>The Photon server of the shipped settings (src/Resources/PingServers.json).</summary>
	public static ServerDescription PhotonServerDescription
	{
		get { return Resources.Load<PingServers>("PingServers")._photonServer; }
	}
}
