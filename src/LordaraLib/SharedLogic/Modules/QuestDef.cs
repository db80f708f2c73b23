using System;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// A quest. Name, Description and Param are localization keys; QuestClass "Regular" or
	/// "Career"; RevenueId and RevenueId2 (optional) are ChestsRewardDef ids; CooldownTime in
	/// seconds.
	/// </summary>
	[Serializable]
	public class QuestDef
	{
		public string Id;
		public string Name;
		public string Description;
		public string Param;
		public string QuestClass;
		public string QuestType;
		public int Amount;
		public int AmountOffset;
		public int CooldownTime;
		public string RevenueId;
		public string RevenueId2;
	}

	/// <summary>
	/// A career step: up to three quests, and the ChestsRewardDef ids given when it is done.
	/// </summary>
	[Serializable]
	public class CareerStepDef
	{
		public string Id;
		public string Name;
		public string RewardId;
		public string RewardId2;
		public string Quest1;
		public string Quest2;
		public string Quest3;
	}
}
