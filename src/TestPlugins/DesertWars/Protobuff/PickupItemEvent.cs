/*
 * Carries three int ids and a PickableType, with field names as keys.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class PickupItemEvent
	{
		public int ItemId;
		public int PickupSpawnpointId;
		public int PlayerPhotonViewId;
		public PickableType PickableType;
	}
}
