using System.Collections.Generic;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class ScoreboardPlayerState
	{
		/// <summary>The Photon player id for a human player.</summary>
		public int UnitId;
		public Team Team;
		public int Kills;
		public int Deaths;
		/// <summary>View ids of the items the player carries.</summary>
		public List<int> Items = new List<int>();
	}
}
