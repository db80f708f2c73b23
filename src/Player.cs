using DesertWars;
using LordaraLib.SharedLogic.Modules;
using MessagePack;
using UnityDI;
using UnityEngine;

public class Player : Photon.PunBehaviour
{
	[Dependency] private CarsModule _carsModule;

	private void Start()
	{ 
		ContainerHolder.Container.BuildUp(this);
		// Spawns this client's car over the network at the origin with the data CarScript reads (the active car, the
		// team, spawn index 0, not a bot, the name); group 0 is the default group.
		PhotonNetwork.Instantiate("Car", Vector3.zero, Quaternion.identity, 0, new object[] { MessagePackSerializer.Serialize(_carsModule.ActiveCarClone), (byte)PhotonNetwork.player.GetTeam(), 0, false, PhotonNetwork.playerName });
	}
}
