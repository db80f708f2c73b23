/*
 * The king chest opens at 25 stars, and extra stars are capped at 25. Opening resets the stars to
 * 0, and stars are ignored during the 24-hour cooldown that follows.
 */
using System;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class KingChestModuleTests : SharedLogicTest
	{
		private KingChestModule King
		{
			get { return Module<KingChestModule>(); }
		}

		[Fact]
		public void TwentyFiveStarsOpenTheChestThenItCoolsDown()
		{
			King.AddStars(24);
			Assert.False(King.CanOpen());
			Assert.Null(SharedLogicCommand.KingChestModule.TryOpenChest());

			// 24 + 3 stars stops at 25.
			King.AddStars(3);
			Assert.Equal(25, King.Stars);
			Assert.True(King.CanOpen());
			Assert.NotEmpty(SharedLogicCommand.KingChestModule.TryOpenChest());

			Assert.Equal(0, King.Stars);
			Assert.True(King.IsInCooldown(Time.Now));
			Assert.InRange(King.cooldown.TotalHours, 23.9, 24);
			// Stars added during the cooldown are dropped.
			King.AddStars(2);
			Assert.Equal(0, King.Stars);

			Advance(TimeSpan.FromHours(24));
			Assert.False(King.IsInCooldown(Time.Now));
		}
	}
}
