using System;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// A player level (the list is indexed by Level); NextLevelExp is the experience it takes to
	/// reach the next one.
	/// </summary>
	[Serializable]
	public class ExperienceDef
	{
		public string Id;
		public int Level;
		public int NextLevelExp;
	}

	/// <summary>
	/// What a battle gives at a player level (the list is indexed by Level).
	/// </summary>
	[Serializable]
	public class BattleRevenueDef
	{
		public int Level;
		public int VictoryExp;
		public int DefeatExp;
		public int VictoryIngame;
		public int DefeatIngame;
		public int VictoryReal;
		public int DefeatReal;
		public int VictoryChestMoney;
		public int DefeatChestMoney;
	}

	/// <summary>
	/// A money reward: soft (Ingame) and hard (Real).
	/// </summary>
	[Serializable]
	public class RevenueDef
	{
		public string Id;
		public int Ingame;
		public int Real;
	}

	/// <summary>
	/// A league, reached at HonorPoints; Name is a localization key, RevenueId a RevenueDef id.
	/// </summary>
	[Serializable]
	public class LeaderboardLeague
	{
		public string Id;
		public string Name;
		public string RevenueId;
		public int HonorPoints;
	}
}
