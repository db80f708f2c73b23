/*
 * Holds every definition list as serialized data. After OnAfterDeserialize it also holds a set of
 * Id-keyed dictionaries built from those lists for fast lookup. Only eleven of the lists get a
 * dictionary; the rest, and StartState, are read as lists or as a single object. The dictionaries
 * stay null until OnAfterDeserialize has run, so any reader, such as LeaderboardRewardScreen.Setup
 * indexing LeaderboardLeagueDict, depends on that call coming first.
 */
using System;
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogic
{
	/// <summary>
	/// Every definition list of the game. The lookups are not serialized; OnAfterDeserialize
	/// rebuilds them from the lists.
	/// </summary>
	[Serializable]
	public class Definitions : IGameDefinitions
	{
		public List<CarDef> CarDefs = new List<CarDef>();
		public List<WeaponDef> WeaponDefs = new List<WeaponDef>();
		public List<CarUpgradeDef> CarUpgradeDefs = new List<CarUpgradeDef>();
		public List<WeaponUpgradeDef> WeaponUpgradeDefs = new List<WeaponUpgradeDef>();
		public List<ChestDef> ChestDefs = new List<ChestDef>();
		public List<ChestsRewardDef> ChestsRewardDefs = new List<ChestsRewardDef>();
		public List<ChestsRewardPoolDef> ChestsRewardPoolDefs = new List<ChestsRewardPoolDef>();
		public List<ChestsRewardPoolListDef> ChestsRewardPoolListDefs = new List<ChestsRewardPoolListDef>();
		public List<QuestDef> QuestDefs = new List<QuestDef>();
		public List<CareerStepDef> CareerStepDefs = new List<CareerStepDef>();
		public List<OfferDef> OfferDefs = new List<OfferDef>();
		public List<BankCardsDef> BankCardsDefs = new List<BankCardsDef>();
		public List<PremiumPackDef> PremiumPackDefs = new List<PremiumPackDef>();
		public List<TokenShopItemDef> TokenShopItemDefs = new List<TokenShopItemDef>();
		public List<ExperienceDef> ExperienceDefs = new List<ExperienceDef>();
		public List<BattleRevenueDef> BattleRevenueDefs = new List<BattleRevenueDef>();
		public List<RevenueDef> RevenueDefs = new List<RevenueDef>();
		public List<LeaderboardLeague> LeaderboardLeagues = new List<LeaderboardLeague>();
		public StartStateDef StartState = new StartStateDef();

		/// <summary>
		/// Each lookup maps a definition's Id to that definition. Edits made to the lists show up
		/// in the lookups only after OnAfterDeserialize is called again.
		/// </summary>
		[NonSerialized] public Dictionary<string, CarDef> CarDefDict;
		[NonSerialized] public Dictionary<string, WeaponDef> WeaponDefDict;
		[NonSerialized] public Dictionary<string, CarUpgradeDef> CarUpgradeDefDict;
		[NonSerialized] public Dictionary<string, WeaponUpgradeDef> WeaponUpgradeDefDict;
		[NonSerialized] public Dictionary<string, ChestsRewardDef> ChestsRewardDefDict;
		[NonSerialized] public Dictionary<string, QuestDef> QuestDefDict;
		[NonSerialized] public Dictionary<string, OfferDef> OfferDefDict;
		[NonSerialized] public Dictionary<string, TokenShopItemDef> TokenShopItemDefDict;
		[NonSerialized] public Dictionary<string, ExperienceDef> ExperienceDefDict;
		[NonSerialized] public Dictionary<string, RevenueDef> RevenueDefDict;
		[NonSerialized] public Dictionary<string, LeaderboardLeague> LeaderboardLeagueDict;

		public void OnAfterDeserialize()
		{
			// Each call builds a new dictionary and replaces the old one, so a reference taken
			// before the call keeps the old contents.
			CarDefDict = ById(CarDefs, d => d.Id);
			WeaponDefDict = ById(WeaponDefs, d => d.Id);
			CarUpgradeDefDict = ById(CarUpgradeDefs, d => d.Id);
			WeaponUpgradeDefDict = ById(WeaponUpgradeDefs, d => d.Id);
			ChestsRewardDefDict = ById(ChestsRewardDefs, d => d.Id);
			QuestDefDict = ById(QuestDefs, d => d.Id);
			OfferDefDict = ById(OfferDefs, d => d.Id);
			TokenShopItemDefDict = ById(TokenShopItemDefs, d => d.Id);
			ExperienceDefDict = ById(ExperienceDefs, d => d.Id);
			RevenueDefDict = ById(RevenueDefs, d => d.Id);
			LeaderboardLeagueDict = ById(LeaderboardLeagues, d => d.Id);
		}

		private static Dictionary<string, T> ById<T>(List<T> list, Func<T, string> id)
		{
			var dict = new Dictionary<string, T>();
			// A null list gives an empty lookup, never null, so the lookups can be indexed without
			// a null check; a missing key still throws KeyNotFoundException.
			if (list == null)
				return dict;
			foreach (var item in list)
				dict[id(item)] = item;
			return dict;
		}
	}
}
