using DesertWars;
using UnityEngine;

public class Player : Photon.PunBehaviour
{
	private void Start()
	{ 
		// Spawns this client's car over the network at the origin with no instantiation data;
		// group 0 is the default group.
		PhotonNetwork.Instantiate("Car", Vector3.zero, Quaternion.identity, 0);
	}
}
