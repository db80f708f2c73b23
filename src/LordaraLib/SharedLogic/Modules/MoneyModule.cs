using LordaraLib.SharedLogicBase;
using UnityEngine;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// The player's money: soft (Ingame), hard (Real), chest coins (paying for the battle crate roll) and the
	/// cards (tokens) of each car and weapon.
	/// </summary>
	public class MoneyModule : SharedLogicModule<MoneyModuleState>
	{
		/// <summary>Soft money one hard money buys.</summary>
		public const int SoftPerHard = 10;

		public readonly ModuleEvent OnIngameChanged = new ModuleEvent();
		public readonly ModuleEvent OnRealChanged = new ModuleEvent();
		public readonly ModuleEvent OnChestCoinsChanged = new ModuleEvent();
		public readonly ModuleEvent OnTokenChanged = new ModuleEvent();
		/// <summary>A spend failed: the item it was for (or null), the currency, and how much was missing.</summary>
		public readonly ModuleEvent<string, MoneyType, int> OnOutOfMoney = new ModuleEvent<string, MoneyType, int>();

		public MoneyModule()
		{
			RegisterCommand<S.MoneyModule_TryToSpend, bool>(c => TrySpend(null, c.moneyType, c.amount));
			RegisterCommand<S.MoneyModule_ConvertHardToSoft, bool>(c => ConvertHardToSoft(c.softAmount));
		}

		public int Ingame
		{
			get { return State.Ingame; }
		}

		public int Real
		{
			get { return State.Real; }
		}

		public int ChestCoins
		{
			get { return State.ChestCoins; }
		}

		public int Tokens(string itemId)
		{
			int tokens;
			return itemId != null && State.Tokens.TryGetValue(itemId, out tokens) ? tokens : 0;
		}

		public void AddIngame(int amount)
		{
			State.Ingame += amount;
			OnIngameChanged.Invoke();
		}

		public void AddReal(int amount)
		{
			State.Real += amount;
			OnRealChanged.Invoke();
		}

		public void AddChestCoins(int amount)
		{
			State.ChestCoins += amount;
			OnChestCoinsChanged.Invoke();
		}

		public void AddTokens(string itemId, int amount)
		{
			State.Tokens[itemId] = Tokens(itemId) + amount;
			OnTokenChanged.Invoke();
		}

		/// <summary>Grants a reward by its ItemType: "ingame", "real", "chestMoney", or "tokens" of ItemId.</summary>
		public void AddReward(ChestsRewardDef reward)
		{
			switch (reward.ItemType)
			{
				case "ingame":
					AddIngame(reward.Amount);
					break;
				case "real":
					AddReal(reward.Amount);
					break;
				case "chestMoney":
					AddChestCoins(reward.Amount);
					break;
				case "tokens":
					AddTokens(reward.ItemId, reward.Amount);
					break;
				default:
					Debug.LogError("MoneyModule: unknown reward type " + reward.ItemType);
					break;
			}
		}

		/// <summary>Spends hard or soft money if there is enough; otherwise raises OnOutOfMoney with the shortage.</summary>
		public bool TrySpend(string itemId, MoneyType moneyType, int amount)
		{
			var held = moneyType == MoneyType.Hard ? State.Real : State.Ingame;
			if (held < amount)
			{
				OnOutOfMoney.Invoke(itemId, moneyType, amount - held);
				return false;
			}
			if (amount <= 0)
				return true;

			if (moneyType == MoneyType.Hard)
				AddReal(-amount);
			else
				AddIngame(-amount);
			return true;
		}

		/// <summary>Buys softAmount soft money with hard money, rounded up to whole hard money.</summary>
		private bool ConvertHardToSoft(int softAmount)
		{
			if (!TrySpend(null, MoneyType.Hard, (softAmount + SoftPerHard - 1) / SoftPerHard))
				return false;
			AddIngame(softAmount);
			return true;
		}

		protected override void MakeDefaultState()
		{
			var start = Defs.StartState;
			State.Ingame = start.Ingame;
			State.Real = start.Real;
			State.ChestCoins = start.ChestCoins;
		}
	}
}
