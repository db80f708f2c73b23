using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// A place in the level where pickups of one type appear.
	/// </summary>
	public class CubeSpawnPoint : MonoBehaviour
	{
		public PickableType type;
	}
}
