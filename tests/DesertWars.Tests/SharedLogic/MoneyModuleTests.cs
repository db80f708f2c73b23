/*
 * TryToSpend takes money only when the balance covers the amount, and otherwise reports the
 * shortfall through OnOutOfMoney. AddReward credits each reward to the currency named by its
 * ItemType.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class MoneyModuleTests : SharedLogicTest
	{
		private MoneyModule Money
		{
			get { return Module<MoneyModule>(); }
		}

		[Fact]
		public void TryToSpendTakesTheMoneyWhenThereIsEnough()
		{
			var changed = 0;
			Money.OnRealChanged.Subscribe(() => changed++);
			var real = Money.Real;

			// Spending 5 hard money lowers Real by 5 and fires OnRealChanged exactly once.
			Assert.True(SharedLogicCommand.MoneyModule.TryToSpend(MoneyType.Hard, 5));

			Assert.Equal(real - 5, Money.Real);
			Assert.Equal(1, changed);
		}

		[Fact]
		public void TryToSpendReportsTheShortage()
		{
			var shortages = new List<(string, MoneyType, int)>();
			Money.OnOutOfMoney.Subscribe((item, type, shortage) => shortages.Add((item, type, shortage)));
			var ingame = Money.Ingame;

			// Asking for 7 more soft money than the player owns leaves the balance unchanged and
			// reports a null item id, Soft and a shortage of 7.
			Assert.False(SharedLogicCommand.MoneyModule.TryToSpend(MoneyType.Soft, ingame + 7));

			Assert.Equal(ingame, Money.Ingame);
			Assert.Equal(new[] { ((string)null, MoneyType.Soft, 7) }, shortages);
		}

		[Fact]
		public void RewardsGoToTheirCurrency()
		{
			var ingame = Money.Ingame;
			var real = Money.Real;
			var coins = Money.ChestCoins;

			Money.AddReward(new ChestsRewardDef { ItemType = "ingame", Amount = 100 });
			Money.AddReward(new ChestsRewardDef { ItemType = "real", Amount = 10 });
			Money.AddReward(new ChestsRewardDef { ItemType = "chestMoney", Amount = 3 });
			// A tokens reward is credited to the card named by ItemId.
			Money.AddReward(new ChestsRewardDef { ItemType = "tokens", ItemId = "Ferrari", Amount = 4 });

			Assert.Equal(ingame + 100, Money.Ingame);
			Assert.Equal(real + 10, Money.Real);
			Assert.Equal(coins + 3, Money.ChestCoins);
			Assert.Equal(4, Money.Tokens("Ferrari"));
		}
	}
}
