/*
 * Registering a battle result through SharedLogicCommand spreads rewards across several modules:
 * money, experience, king chest stars, the tutorial flag and quest progress. A premium-only
 * victory counter hands out a battle crate every third win. The checks read state back through
 * Module<T>() after each command, so they describe the state that the commands leave behind.
 * Starting balances are captured before each command, so the expected deltas hold whatever the
 * start state is.
 */
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using S;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class BattleResultsModuleTests : SharedLogicTest
	{
		private BattleResultsModule Results
		{
			get { return Module<BattleResultsModule>(); }
		}

		/// <summary>
		/// Counts the chest slots holding a battle crate, used as a before and after delta so that
		/// only crates added by the wins are measured.
		/// </summary>
		private int Crates()
		{
			return Module<ChestSlotsModule>().GetChestSlotsInfo().Count(s => s.ChestTag == "battle_crate");
		}

		[Fact]
		public void AVictoryGivesRevenueStarsAndQuestProgress()
		{
			var money = Module<MoneyModule>();
			var ingame = money.Ingame;
			var result = new BattleResult { Victory = true, MostKills = true, Destroyed = 2 };

			// The false flag registers a non-premium result; a victory with most kills and 2
			// destroyed is expected to pay 100 soft money, 3 chest coins, 50 experience and 2 king
			// stars.
			SharedLogicCommand.BattleResultsModule.RegisterResult(result, false);

			Assert.Equal(2, Results.Results.Destroyed);
			Assert.Equal(ingame + 100, money.Ingame);
			Assert.Equal(3, money.ChestCoins);
			Assert.Equal(50, Module<ExperienceModule>().Exp);
			Assert.Equal(2, Module<KingChestModule>().Stars);
			Assert.Equal(1, Results.PremiumChestStars);
			Assert.True(Module<TutorialModule>().FirstBattleFinished);
			var quests = Module<DesertWarsQuestsModule>();
			Assert.Equal(3, quests.GetRegularQuests().Count);
			// After this one battle, DependsOnCar quests are expected at 1 and every other regular
			// quest at 2.
			Assert.All(quests.GetRegularQuests(), q => Assert.Equal(Defs.QuestDefDict[q.Id].QuestType == "DependsOnCar" ? 1f : 2f, q.Completed));

			// GetBattleRevenueIngame(true) reports 200, double the 100 paid. The premium bonus is
			// requested twice, but the totals only reach ingame + 200 and 6 coins, so the bonus is
			// paid once per registered result.
			Assert.Equal(200, Results.GetBattleRevenueIngame(true));
			SharedLogicCommand.BattleResultsModule.GivePremiumAccountBonus(true);
			SharedLogicCommand.BattleResultsModule.GivePremiumAccountBonus(true);
			Assert.Equal(ingame + 200, money.Ingame);
			Assert.Equal(6, money.ChestCoins);

			// Once CleanResult drops the stored result, the revenue query reads 0.
			SharedLogicCommand.BattleResultsModule.CleanResult();
			Assert.Null(Results.Results);
			Assert.Equal(0, Results.GetBattleRevenueIngame());
		}

		[Fact]
		public void APremiumPlayersThirdVictoryGivesACrate()
		{
			var money = Module<MoneyModule>();
			var ingame = money.Ingame;
			// A premium loss still pays 80 soft money but adds no premium chest star.
			SharedLogicCommand.BattleResultsModule.RegisterResult(new BattleResult(), true);
			Assert.Equal(ingame + 80, money.Ingame);
			Assert.Equal(0, Results.PremiumChestStars);

			var crates = Crates();
			for (int i = 0; i < 3; i++)
				SharedLogicCommand.BattleResultsModule.RegisterResult(new BattleResult { Victory = true }, true);
			// Three premium victories bring the star counter to 3 and add exactly one crate.
			Assert.Equal(3, Results.PremiumChestStars);
			Assert.Equal(crates + 1, Crates());

			SharedLogicCommand.BattleResultsModule.RegisterResult(new BattleResult { Victory = true }, true);
			// The fourth win leaves the counter at 1, so the counter wraps once the crate is
			// given.
			Assert.Equal(1, Results.PremiumChestStars);
		}
	}
}
