/*
 * Checks the token shop's daily draw and its card purchases through the shared-logic commands,
 * then reads the results back from the module, its refresh event and the money module. Slot looks
 * up a deal's slot index by its item definition id, because the tests do not fix which of the
 * three slots a deal is drawn into.
 */
using System;
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class TokenShopModuleTests : SharedLogicTest
	{
		private TokenShopModule Shop
		{
			get { return Module<TokenShopModule>(); }
		}

		private int Slot(string defId)
		{
			// Only slots 0 to 2 are searched, and First throws when none holds the id, so a draw
			// without that deal fails the test at this point.
			return Enumerable.Range(0, 3).First(i => Shop.GetItemInSlot(i).ItemDefId == defId);
		}

		[Fact]
		public void RefreshDrawsTheSlotsOnceADay()
		{
			var refreshed = 0;
			Shop.OnTokenShopRefreshed.Subscribe(() => refreshed++);
			Assert.True(Shop.CanRefresh(Time.Now));

			// The second refresh falls on the same day and is refused, which the single counted
			// refresh event proves.
			SharedLogicCommand.TokenShopModule.RefreshShop();
			SharedLogicCommand.TokenShopModule.RefreshShop();

			Assert.Equal(1, refreshed);
			Assert.Equal(new[] { "ts_Police", "ts_Sedan", "ts_Vulcan" }, Enumerable.Range(0, 3).Select(i => Shop.GetItemInSlot(i).ItemDefId).OrderBy(id => id));
			Assert.False(Shop.CanRefresh(Time.Now));
			// Right after a refresh, the remaining time is just under a full day.
			Assert.InRange(Shop.RemainingTime(Time.Now).TotalHours, 23.9, 24);
			Advance(TimeSpan.FromDays(1));
			Assert.True(Shop.CanRefresh(Time.Now));
		}

		[Fact]
		public void ACardIsBoughtOnceAndOnlyWithTheMoney()
		{
			var money = Module<MoneyModule>();
			string shortItem = null;
			money.OnOutOfMoney.Subscribe((item, type, shortage) => shortItem = item);

			// The same slot is bought twice, but money is spent once: soft money ends at zero and
			// Sedan tokens at 10, not 20.
			SharedLogicCommand.TokenShopModule.BuyCardInSlot(Slot("ts_Sedan"));
			SharedLogicCommand.TokenShopModule.BuyCardInSlot(Slot("ts_Sedan"));
			SharedLogicCommand.TokenShopModule.BuyCardInSlot(Slot("ts_Vulcan"));

			Assert.Equal(0, money.Ingame);
			Assert.Equal(10, money.Tokens("Sedan"));
			Assert.True(Shop.GetItemInSlot(Slot("ts_Sedan")).IsBought);
			Assert.False(Shop.GetItemInSlot(Slot("ts_Vulcan")).IsBought);
			// With soft money spent, the Vulcan purchase fails and the shortage event names that
			// deal's id.
			Assert.Equal("ts_Vulcan", shortItem);
		}
	}
}
