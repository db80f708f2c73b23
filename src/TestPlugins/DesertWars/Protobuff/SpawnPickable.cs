using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class SpawnPickable
	{
		/// <summary>-1 spawns at every point of this Type.</summary>
		public int PickupSpawnpointId;
		public PickableType Type;
	}
}
