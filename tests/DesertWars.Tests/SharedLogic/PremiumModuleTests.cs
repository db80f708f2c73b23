/*
 * Premium packs stack their days. NormalizedProgress moves from 0 toward 1 over the bought time
 * and reads 1 when no premium is left.
 */
using System;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class PremiumModuleTests : SharedLogicTest
	{
		[Fact]
		public void PacksAddTheirDaysAndTheProgressRuns()
		{
			var premium = Module<PremiumModule>();
			var bought = 0;
			premium.OnBuyPremium.Subscribe(() => bought++);
			Assert.Equal(TimeSpan.Zero, premium.TimeToFinish(Time.Now));
			Assert.Equal(1f, premium.NormalizedProgress(Time.Now));

			// Two seven-day packs give 14 days, so after 7 days 7 remain and progress is about
			// 0.5.
			SharedLogicCommand.PremiumShopModule.ClaimItem("premium_7");
			SharedLogicCommand.PremiumShopModule.ClaimItem("premium_7");
			Advance(TimeSpan.FromDays(7));

			Assert.Equal(2, bought);
			Assert.InRange(premium.TimeToFinish(Time.Now).TotalDays, 6.99, 7);
			Assert.InRange(premium.NormalizedProgress(Time.Now), 0.49f, 0.51f);
			// Past the end, the time left is zero rather than negative, and progress is back at 1.
			Advance(TimeSpan.FromDays(8));
			Assert.Equal(TimeSpan.Zero, premium.TimeToFinish(Time.Now));
			Assert.Equal(1f, premium.NormalizedProgress(Time.Now));
		}
	}
}
