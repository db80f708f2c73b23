/*
 * Checks the bank screen and a premium row against the purchasing store, which declines every
 * purchase unless PayNextPurchase was called first. Each test starts with StartShopping and reads
 * its results from the log, the message box text and the error list.
 */
using System.Collections.Generic;
using DesertWars;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Shop
{
	/// <summary>Parts no screen of the game opens: shown here as a scene or prefab would hold them.</summary>
	public class BankScreenTests : ShopTest
	{
		[Fact]
		public void BankListsEachCardUnderItsMoneyAndBuysTheTappedOne()
		{
			// Only two bank cards are kept, the third placed before the second, and each list of
			// the screen then holds one of them.
			Defs.BankCardsDefs = new List<BankCardsDef> { Defs.BankCardsDefs[2], Defs.BankCardsDefs[1] };
			StartShopping();
			var bank = Gui.Show<BankScreen>();
			Frames(1);

			var ingame = bank.transform.Find("IngameList").GetComponentsInChildren<BankScreenItem>();
			var real = bank.transform.Find("RealList").GetComponentsInChildren<BankScreenItem>();
			Assert.Equal(new[] { "bank_ingame_1", "bank_1" }, new[] { ingame[0].Def.Id, real[0].Def.Id });
			Assert.Equal(2, ingame.Length + real.Length);
			Assert.Equal("4.99 USD", ingame[0].transform.Find("Price").GetComponent<Text>().text);

			// No PayNextPurchase came first, so the store declines the click, the failure box
			// shows and no error is raised.
			ingame[0].OnPointerClick(null);
			Assert.Contains("DesertWarsPurchaser: bank_ingame_1 not bought: PaymentDeclined", Log);
			Assert.Equal("Purchase failed|", Box);
			Assert.Empty(Errors);
		}

		[Fact]
		public void PremiumRowBuysItsPack()
		{
			StartShopping();
			// The row is built from its resource instead of through a screen, and its pack
			// definition is assigned to it directly.
			var row = Object.Instantiate(Resources.Load<PremiumScreenItem>("PremiumScreenItem"));
			row.Def = Resolve<Definitions>().PremiumPackDefs[1];
			Assert.Equal("4.99 USD", row.transform.Find("Price").GetComponent<Text>().text);

			UnityPurchasing.PayNextPurchase();
			row.OnPointerClick(null);
			// The paid pack leaves roughly 30 days of premium.
			Assert.True(Resolve<PremiumModule>().TimeToFinish(Resolve<LordaraLib.ServerClientUtils.SharedTime>().Now).TotalDays > 29.9);
			Assert.Empty(Errors);
		}
	}
}
