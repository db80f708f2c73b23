using System;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// One reward. ItemType "ingame" (soft money), "real" (hard money), "chestMoney" or "tokens"
	/// (cards of the car or weapon ItemId).
	/// </summary>
	[Serializable]
	[MessagePackObject(true)]
	public class ChestsRewardDef
	{
		public string Id;
		public string ItemType;
		public string ItemId;
		public int Amount;
	}
}
