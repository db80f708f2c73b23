using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The grab-points game mode (the main menu's Play): the teams collect the crates the server spawns. The crates a
	/// team's cars carry are its score (ScoreboardStateHolder.GetTeamScore), and a car that dies drops what it carries
	/// (PickupDropOnDestroy). The server decides the winner.
	/// </summary>
	public class GrabPointsGameMode : GameModeBase
	{
		public override bool IsDropItemsAllowed
		{
			get { return true; }
		}

		public override GameMode Mode
		{
			get { return GameMode.GrabPoints; }
		}

		public override void OnPlayerDeath()
		{
		}

		public override void OnPlayerRespawn()
		{
		}

		/// <summary>
		/// The master client spawns the crates, as scene objects, on every point of the type (id -1) or on the one point.
		/// </summary>
		protected override void StateSpawnPickable(SpawnPickable spawnPickable)
		{
			if (!PhotonNetwork.isMasterClient || !IsSpawnPickupsAllowed())
				return;
			var points = spawnPickable.PickupSpawnpointId == -1
				? _cubeSpawnPoints.Where(p => p.type == spawnPickable.Type).ToArray()
				: new[] { _cubeSpawnPoints[spawnPickable.PickupSpawnpointId] };
			foreach (var point in points)
			{
				var go = PhotonNetwork.InstantiateSceneObject(GetPickupPrefabName(point.type), point.transform.position, Quaternion.identity, 0, null);
				var pickup = go.GetComponent<PickupItem>();
				pickup.spawnPointId = System.Array.IndexOf(_cubeSpawnPoints, point);
				pickup.Drop(point.transform.position, false, true, false);
				_spawnPointAvailability[point] = false;
			}
		}
	}
}
