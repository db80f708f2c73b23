/*
 * A promo code grants its gift only once: the repeated GIFT code adds 25 hard money a single time,
 * and a tokens code written as "card:amount" gives 4 Police cards.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class PromoModuleTests : SharedLogicTest
	{
		[Fact]
		public void ACodeGivesItsGiftOnce()
		{
			var money = Module<MoneyModule>();
			var real = money.Real;

			SharedLogicCommand.PromoModule.UsePromo("GIFT", "real", "25");
			SharedLogicCommand.PromoModule.UsePromo("GIFT", "real", "25");
			SharedLogicCommand.PromoModule.UsePromo("CARDS", "tokens", "Police:4");

			Assert.Equal(real + 25, money.Real);
			Assert.Equal(4, money.Tokens("Police"));
		}
	}
}
