/*
 * Carries two ints, KillerId and VictimId, each keyed by its name.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class RegisterDeath
	{
		/// <summary>View ids.</summary>
		public int KillerId;
		public int VictimId;
	}
}
