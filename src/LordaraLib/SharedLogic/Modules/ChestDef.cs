using System;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// A chest. Name is a localization key (with a Name + "_description" key beside it);
	/// ChestRarity is also its ChestType. Its rewards are the pool list whose Id is the chest's Tag.
	/// </summary>
	[Serializable]
	public class ChestDef
	{
		public string Id;
		public string Tag;
		public string Name;
		public int ChestRarity;
		public int OpenTimeSeconds;
		public int ImmediatelyOpenCost;
	}

	/// <summary>
	/// One entry of a reward pool: the rows sharing an Id form the pool, one reward is drawn from
	/// it by Weight.
	/// </summary>
	[Serializable]
	public class ChestsRewardPoolDef
	{
		public string Id;
		public string RewardId;
		public int Weight;
	}

	/// <summary>
	/// One draw of a chest: the rows sharing an Id (a chest tag) each draw one reward from the
	/// pool PoolId.
	/// </summary>
	[Serializable]
	public class ChestsRewardPoolListDef
	{
		public string Id;
		public string PoolId;
	}
}
