using System;
using System.Linq;
using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// The last battle's result and what it gave, by the player's level row of the battle revenues: experience,
	/// soft money and chest coins (victory or defeat amounts), king chest stars, quest progress. A premium
	/// player gets twice the soft money and chest coins plus the hard money; every victory is a premium star,
	/// and a premium player's third one gives a battle crate.
	/// </summary>
	public class BattleResultsModule : SharedLogicModule<BattleResultsModuleState>
	{
		private const int PremiumFactor = 2;
		private const int PremiumChestStarsMax = 3;
		private const string PremiumCrateTag = "battle_crate";

		public BattleResultsModule()
		{
			RegisterCommand<BattleResultsModule_RegisterResult>(c => RegisterResult(c.result, c.subscribed));
			RegisterCommand<BattleResultsModule_GivePremiumAccountBonus>(c => GivePremiumAccountBonus(c.subscribed));
			RegisterCommand<BattleResultsModule_CleanResult>(c => State.Result = null);
		}

		public BattleResult Results
		{
			get { return State.Result; }
		}

		public int PremiumChestStars
		{
			get { return State.PremiumChestStars; }
		}

		public int GetBattleRevenueIngame(bool premium = false)
		{
			var row = Revenue();
			if (row == null)
				return 0;
			return (State.Result.Victory ? row.VictoryIngame : row.DefeatIngame) * (premium ? PremiumFactor : 1);
		}

		/// <summary>The hard money, given to premium players only.</summary>
		public int GetBattleRevenueReal()
		{
			var row = Revenue();
			if (row == null)
				return 0;
			return State.Result.Victory ? row.VictoryReal : row.DefeatReal;
		}

		public int GetBattleChestMoneyReward(bool premium = false)
		{
			var row = Revenue();
			if (row == null)
				return 0;
			return (State.Result.Victory ? row.VictoryChestMoney : row.DefeatChestMoney) * (premium ? PremiumFactor : 1);
		}

		private void RegisterResult(BattleResult result, bool subscribed)
		{
			var experience = GetModule<ExperienceModule>();
			State.Result = result;
			State.Level = experience.Level;
			State.PremiumBonusGiven = false;
			if (State.PremiumChestStars >= PremiumChestStarsMax)
				State.PremiumChestStars = 0;
			if (result.Victory)
				State.PremiumChestStars++;

			var row = Revenue();
			var money = GetModule<MoneyModule>();
			money.AddIngame(GetBattleRevenueIngame());
			money.AddChestCoins(GetBattleChestMoneyReward());
			if (result.Victory)
				experience.AddMatchWon();
			experience.AddExperience(result.Victory ? row.VictoryExp : row.DefeatExp);

			int stars = new[] { result.Victory, result.MostKills, result.MostPickups, result.MVP }.Count(s => s);
			GetModule<KingChestModule>().AddStars(stars);

			var car = GetModule<CarsModule>().ActiveCarClone;
			var quests = GetModule<DesertWarsQuestsModule>();
			quests.UpdateQuests();
			if (result.Victory)
				quests.IncrementQuestByTypeAndParam("DependsOnCar", Defs.CarDefDict[car.CarId].Name, 1);
			if (result.Destroyed > 0)
				quests.IncrementQuestByTypeAndParam("DependsOnGun", Defs.WeaponDefDict[car.MainWeaponId].Name, result.Destroyed);

			GetModule<TutorialModule>().SetFirstBattleFinished();
			GivePremiumAccountBonus(subscribed);
		}

		/// <summary>The premium part of the result's revenue, once per result, for a premium player.</summary>
		private void GivePremiumAccountBonus(bool subscribed)
		{
			if (!subscribed || State.Result == null || State.PremiumBonusGiven)
				return;
			State.PremiumBonusGiven = true;

			var money = GetModule<MoneyModule>();
			money.AddIngame(GetBattleRevenueIngame(true) - GetBattleRevenueIngame());
			money.AddChestCoins(GetBattleChestMoneyReward(true) - GetBattleChestMoneyReward());
			money.AddReal(GetBattleRevenueReal());
			if (State.Result.Victory && State.PremiumChestStars == PremiumChestStarsMax)
				GetModule<ChestSlotsModule>().AddChest(PremiumCrateTag);
		}

		private BattleRevenueDef Revenue()
		{
			var rows = Defs.BattleRevenueDefs;
			if (State.Result == null || rows.Count == 0)
				return null;
			return rows[Math.Min(State.Level, rows.Count - 1)];
		}
	}
}
