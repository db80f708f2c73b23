/*
 * Carries per-player scoreboard entries and two team scores; Players starts as an empty list, not
 * null.
 */
using System.Collections.Generic;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(true)]
	public class ScoreboardState
	{
		public List<ScoreboardPlayerState> Players = new List<ScoreboardPlayerState>();
		public int AlphaScore;
		public int BetaScore;
	}
}
