/*
 * Carries an int Time and a Team, with field names as keys.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class CountdownTick
	{
		/// <summary>Seconds left.</summary>
		public int Time;
		public Team Team;
	}
}
