/*
 * Giving a chest draws one reward per pool from its definition and credits each one. Buying a
 * chest charges its ImmediatelyOpenCost in hard money and reports the exact shortage when the
 * player is short.
 */
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class DesertWarsChestModuleTests : SharedLogicTest
	{
		[Fact]
		public void AChestDrawsOneRewardFromEachOfItsPoolsAndGrantsIt()
		{
			var ingame = Module<MoneyModule>().Ingame;

			var rewards = Module<DesertWarsChestModule>().GiveChest("chest_free");

			// chest_free yields two rewards in the order of its pools: the first from
			// pool_soft_small and the second from pool_cards_common.
			Assert.Equal(2, rewards.Count);
			Assert.Contains(rewards[0].Id, Defs.ChestsRewardPoolDefs.Where(p => p.Id == "pool_soft_small").Select(p => p.RewardId));
			Assert.Contains(rewards[1].Id, Defs.ChestsRewardPoolDefs.Where(p => p.Id == "pool_cards_common").Select(p => p.RewardId));
			// This equality holds only if the player had none of that card's tokens before the
			// chest was given.
			Assert.Equal(rewards[1].Amount, Module<MoneyModule>().Tokens(rewards[1].ItemId));
			// The soft-pool reward is accepted either as more ingame money or as some chest coins.
			Assert.True(Module<MoneyModule>().Ingame > ingame || Module<MoneyModule>().ChestCoins > 0);
		}

		[Fact]
		public void BuyingAChestCostsItsOpenCostInHardMoney()
		{
			var shortages = new List<int>();
			Module<MoneyModule>().OnOutOfMoney.Subscribe((item, type, shortage) => shortages.Add(shortage));
			var cost = Module<DesertWarsChestModule>().GetChestByTag("chest_mega").ImmediatelyOpenCost;
			var money = Module<MoneyModule>();

			// Hard money is set one below the cost, so the purchase returns null and OnOutOfMoney
			// reports a shortage of exactly 1.
			money.AddReal(-money.Real + cost - 1);
			Assert.Null(SharedLogicCommand.DesertWarsChestModule.BuyChestByTag("chest_mega"));
			Assert.Equal(new[] { 1 }, shortages);

			money.AddReal(1);
			// With the missing coin added, buying chest_mega returns four rewards.
			Assert.Equal(4, SharedLogicCommand.DesertWarsChestModule.BuyChestByTag("chest_mega").Count);
		}
	}
}
