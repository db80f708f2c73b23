using System;
using UnityEngine;

/// <summary>
/// The Photon server the matches connect to (PhotonNetwork.ConnectToMaster). There is one server, the local one.
/// </summary>
public class PingServers : MonoBehaviour
{
	[Serializable]
	public class ServerDescription
	{
		public string Uri;
		public int Port;
	}

	public static ServerDescription PhotonServerDescription = new ServerDescription { Uri = "127.0.0.1", Port = 5055 };
}
