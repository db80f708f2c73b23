using LordaraLib.SharedLogic.Modules;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>One message to the match server: exactly one member is set.</summary>
	[MessagePackObject(true)]
	public class DesertWarsClientMessage
	{
		public CarState[] BotStates;
		public RegisterDeath RegisterDeath;
		public PickupItemEvent OnPickupItem;
		public PickupItemEvent OnDropItem;
	}
}
