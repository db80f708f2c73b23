/*
 * Three known products and one unknown id are claimed. OnPurchase fires only for the three known
 * products, which together give 120 hard money, 5000 soft money and seven days of premium, while
 * the unknown id gives nothing.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class DesertWarsPremiumShopModuleTests : SharedLogicTest
	{
		[Fact]
		public void AClaimedProductGivesWhatItIs()
		{
			var money = Module<MoneyModule>();
			var purchases = 0;
			Module<DesertWarsPremiumShopModule>().OnPurchase.Subscribe(() => purchases++);
			var real = money.Real;
			var ingame = money.Ingame;

			SharedLogicCommand.PremiumShopModule.ClaimItem("bank_1");
			SharedLogicCommand.PremiumShopModule.ClaimItem("bank_ingame_1");
			SharedLogicCommand.PremiumShopModule.ClaimItem("premium_7");
			SharedLogicCommand.PremiumShopModule.ClaimItem("no_such_product");

			Assert.Equal(3, purchases);
			Assert.Equal(real + 120, money.Real);
			Assert.Equal(ingame + 5000, money.Ingame);
			Assert.InRange(Module<PremiumModule>().TimeToFinish(Time.Now).TotalDays, 6.99, 7);
		}
	}
}
