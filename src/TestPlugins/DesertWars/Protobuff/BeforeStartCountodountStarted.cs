/*
 * Carries one int, BeforeStartDelay, as a MessagePack map keyed by field name.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class BeforeStartCountodountStarted
	{
		/// <summary>Milliseconds.</summary>
		public int BeforeStartDelay;
	}
}
