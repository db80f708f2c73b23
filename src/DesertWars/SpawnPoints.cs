/*
 * Groups the child spawn points by team and spawns the local car when the server assigns it a
 * spawn point. Awake injects dependencies before it subscribes to server messages, because the
 * subscription uses the injected server interface. A SpawnPlayer message for the local player
 * destroys its current car and network-instantiates a new one.
 */
using System.Linq;
using MessagePack;
using LordaraLib.SharedLogic.Modules;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	public class SpawnPoints : InitableMonoBehaviour
	{
		[Dependency]
		private CarsModule _carsModule;

		[Dependency]
		private PhotonServerInterface _photonServerInterface;

		private bool _isWaitingForSpawnPoint;

		private SpawnPoint[] Points;

		public SpawnForceField[] ForceFields;

		private readonly System.Collections.Generic.Dictionary<Team, SpawnPoint[]> TeamPoints = new System.Collections.Generic.Dictionary<Team, SpawnPoint[]>();

		void Awake()
		{
			SafeStart();
			ContainerHolder.Container.BuildUp(this);
			// Passing true includes inactive children, so disabled points still count.
			Points = GetComponentsInChildren<SpawnPoint>(true);
			// Points whose team is neither Alpha nor Beta go into neither array.
			TeamPoints[Team.Alpha] = Points.Where(x => x.Team == Team.Alpha).ToArray();
			TeamPoints[Team.Beta] = Points.Where(x => x.Team == Team.Beta).ToArray();
			_photonServerInterface.OnServerMessage += OnServerMessage;
		}

		private void OnServerMessage(DesertWarsServerMessage message)
		{
			if (message.SpawnPlayer != null) {
				var spawnPlayer = message.SpawnPlayer;
				OnSpawnPointChose(spawnPlayer.PlayerId, (byte)spawnPlayer.Team, spawnPlayer.SpawnPointIndex);
			}
		}

		private void OnDestroy()
		{
			_photonServerInterface.OnServerMessage -= OnServerMessage;
		}

		public void OnSpawnPointChose(int playerId, byte teamByte, int spawnPointIndex)
		{
			if (playerId == PhotonNetwork.player.ID) {
				_isWaitingForSpawnPoint = false;
				if (CarScript.Player != null) {
					CarScript.Player.DestroyCar();
				}
				// The instantiation data order is read by position: serialized car, team byte,
				// spawn index, bot flag false, player name.
				PhotonNetwork.Instantiate("Car", Vector3.zero, Quaternion.identity, 0, new object[]{MessagePackSerializer.Serialize(_carsModule.ActiveCarClone), teamByte, spawnPointIndex, false, PhotonNetwork.playerName});
			}
		}

		public Transform GetSpawnPoint(Team team, int index)
		{
			// The index counts within one team's array in child order, not within Points.
			return TeamPoints[team][index].transform;
		}

		public void SetupIgnoreCollision(GameObject carGo, Team team)
		{
			var carColliders = carGo.GetComponentsInChildren<Collider>();
			// First needs a force field configured for the team; the car then ignores collisions
			// with that collider.
			var forceField = ForceFields.First(x => x.Team == team);
			foreach (var carCollider in carColliders) {
				Physics.IgnoreCollision(carCollider, forceField.ForceField);
			}
		}
	}
}
