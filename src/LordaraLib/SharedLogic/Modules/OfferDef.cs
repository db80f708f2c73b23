using System;
using System.Collections.Generic;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// A package offer, bought as the store product BankId. RewardIds are ChestsRewardDef ids;
	/// Duration is how long the offer lasts, in seconds.
	/// </summary>
	[Serializable]
	public class OfferDef
	{
		public string Id;
		public string Name;
		public string BannerName;
		public string Icon;
		public int Discount;
		public string BankId;
		public int Duration;
		public List<string> RewardIds = new List<string>();
	}

	/// <summary>
	/// A money pack; Id is its store product id, an id ending in "_free" is the free daily pack.
	/// MoneyType is the money it gives.
	/// </summary>
	[Serializable]
	public class BankCardsDef
	{
		public string Id;
		public string Name;
		public string Icon;
		public int Amount;
		public int FreeAmount;
		public MoneyType MoneyType;
	}

	/// <summary>
	/// A premium subscription; Id is its store product id, Duration in days.
	/// </summary>
	[Serializable]
	public class PremiumPackDef
	{
		public string Id;
		public string Name;
		public string Icon;
		public int Duration;
	}

	/// <summary>
	/// Amount cards of the car or weapon ItemId, for Price in Currency.
	/// </summary>
	[Serializable]
	public class TokenShopItemDef
	{
		public string Id;
		public string ItemId;
		public int Amount;
		public int Price;
		public MoneyType Currency;
	}
}
