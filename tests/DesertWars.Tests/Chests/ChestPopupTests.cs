/*
 * Drives the chest info popup. A chest is added to a slot and the slot is tapped to bring the
 * popup up. Its parts are then read by name to check the title, timers, sliders and which buttons
 * show. Each test presses buttons, checks the slot state, the money and the dialog left on top,
 * and ends with no logged errors.
 */
using System;
using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Chests
{
	/// <summary>The popup of a chest in its slot, its buttons and its rewards.</summary>
	public class ChestPopupTests : ChestTest
	{
		/// <summary>
		/// Looked up on each use, so it always reads whichever chest popup is current.
		/// </summary>
		static ChestPopupScreen Popup { get { return Screen<ChestPopupScreen>(); } }

		[Fact]
		public void InfoOfAWaitingChestThenOfTheOpeningOne()
		{
			Slots.AddChest("chest_mega");
			Tap(0);

			Assert.Equal(Loc("chest_mega"), Text(Popup, "_chestTitle"));
			Assert.Equal("chest_02", Part<Image>(Popup, "_chestImage").sprite.name);
			// The mega chest waits 4 hours, which is the 14400 seconds the other tests count down
			// from. Only the start of the label is checked, up to the hour unit.
			Assert.StartsWith(Loc("open") + " <color=#009EC8FF>4</color><size=90%>h", Text(Popup, "_openButtonTime"));
			Assert.Equal(1f, Part<Slider>(Popup, "_timeLeftSlider").value, 3);
			Assert.Equal(PremiumModule.ChestOpenTimeFactor, Part<Slider>(Popup, "_timeLeftPremiumSlider").value, 3);
			Assert.True(Shown(Popup, "_openButton") && Shown(Popup, "_rewardsDescriptionContainer"));
			Assert.False(Shown(Popup, "_openNowButton"), "now");
			Assert.False(Shown(Popup, "_reduceTimeButton"), "red");
			Assert.False(Shown(Popup, "_premiumTimeButton"), "prem");

			// Starting the opening replaces the single open button with the open-now, ad and
			// premium buttons.
			Press(Popup, "_openButton");
			Assert.True(Slots.GetSlotInfo(0).IsOpening);
			Assert.False(Shown(Popup, "_openButton"));
			Assert.True(Shown(Popup, "_openNowButton") && Shown(Popup, "_reduceTimeButton") && Shown(Popup, "_premiumTimeButton"));
			Assert.Equal(Loc("open_now") + " 150 <sprite name=\"money_hard\">", Text(Popup, "_openNowButtonCost"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void OneChestOpensAtATime()
		{
			Slots.AddChest("chest_mega");
			Slots.AddChest("chest_golden");
			Tap(0);
			Press(Popup, "_openButton");
			Press(Popup, "_closeButton");
			Frames(10);
			Assert.Null(Gui.TopDialog);

			// While slot 0 opens, slot 1 hides its open button and shows a hint. Pressing the
			// button anyway brings up the conflict message and leaves the chest waiting.
			Tap(1);
			Assert.False(Shown(Popup, "_openButton"));
			Assert.True(Shown(Popup, "_hint"));
			Press(Popup, "_openButton");
			Assert.Equal(Loc("chest_conflict"), MessageBox());
			Assert.False(Slots.GetSlotInfo(1).IsOpening);
			Assert.Empty(Errors);
		}

		[Fact]
		public void OpenNowPaysInCrystalsOrGoesToTheBank()
		{
			var money = Resolve<MoneyModule>();
			Slots.AddChest("chest_mega");
			Tap(0);
			// With 20 crystals the 150-crystal open-now fails. The chest stays, and the shortage
			// message offers the bank.
			Press(Popup, "_openNowButton");
			Assert.True(Slots.GetSlotInfo(0).HasChest);
			Assert.Equal(20, money.Real);
			Assert.Equal(string.Format(Loc("NotEnoughMoney"), Loc("bank_real_genetiv")), MessageBox());
			// Its second button leads to the premium shop with the third tab visible.
			Press(Gui.TopDialog, "_buttonB");
			Assert.IsType<PremiumShopScreen>(Gui.TopScreen);
			Assert.Equal(1f, Part<CanvasGroup>(Screen<PremiumShopScreen>().tabs[2], "_canvasGroup").alpha);
			Gui.GoBack();

			// 220 crystals now cover the price. The reveal credits the crystal rewards, so the
			// balance is 220 - 150 plus whatever crystals were rolled.
			money.AddReal(200);
			Tap(0);
			Press(Popup, "_openNowButton");
			Assert.False(Slots.GetSlotInfo(0).HasChest);
			Assert.IsType<RewardsPopupScreen>(Gui.TopDialog);
			var crystals = Part<System.Collections.Generic.List<ChestsRewardDef>>(Gui.TopDialog, "_rewards").Where(r => r.ItemType == "real").Sum(r => r.Amount);
			Assert.Equal(220 - 150 + crystals, money.Real);
			Assert.Empty(Errors);
		}

		[Fact]
		public void AnAdTakesHalfAnHourOffAndTheChestOpensWhenItsTimeIsUp()
		{
			Slots.AddChest("chest_mega");
			Tap(0);
			Press(Popup, "_openButton");
			// Both readings use the same fixed time, so their difference is the reduction alone.
			var before = Slots.RemainingToOpenTime(0, T0, false);
			Assert.True(Part<Button>(Popup, "_reduceTimeButton").interactable);

			Press(Popup, "_reduceTimeButton");
			Assert.Equal(TimeSpan.FromMinutes(30), before - Slots.RemainingToOpenTime(0, T0, false));
			// After one use the ad button is disabled.
			Assert.False(Part<Button>(Popup, "_reduceTimeButton").interactable);

			// This is one second past 4 hours less 30 minutes, so the chest opens by itself and
			// its reveal comes up.
			At(14400 - 1800 + 1);
			Frames(2);
			Assert.False(Slots.GetSlotInfo(0).HasChest);
			Assert.IsType<RewardsPopupScreen>(Gui.TopDialog);
			Run(() => Text(Screen<RewardsPopupScreen>(), "lootBoxName") == Loc("chest_mega"), 2f);
			Assert.Equal(Loc("chest_mega"), Text(Screen<RewardsPopupScreen>(), "lootBoxName"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void RewardsGivenElsewhereShowAndTheInfoClosesOnATap()
		{
			var golden = Resolve<DesertWarsChestModule>().GetChestByTag("chest_golden");
			var rewards = Resolve<Definitions>().ChestsRewardDefs.Take(2).ToList();
			// Rewards handed to the popup directly bypass the slot. The reveal shows the golden
			// chest's definition and keeps the very list that was passed in.
			Resolve<LordaraLib.UI.Gui>().Show<ChestPopupScreen>(LordaraLib.UI.GuiScreenType.MaxWindow).ShowRewards("chest_golden", rewards);
			Assert.IsType<RewardsPopupScreen>(Gui.TopDialog);
			Run(() => Part<ChestDef>(Screen<RewardsPopupScreen>(), "_def") == golden, 2f);
			Assert.Same(rewards, Part<object>(Screen<RewardsPopupScreen>(), "_rewards"));

			Press(Screen<RewardsPopupScreen>(), "okButton");
			Slots.AddChest("chest_golden");
			Tap(0);
			Assert.Same(Popup, Gui.TopDialog);
			Press(Popup, "_closeOnTapAnywhere");
			Assert.Null(Gui.TopDialog);
			Assert.Empty(Errors);
		}

		[Fact]
		public void PremiumLabelKeepsTheDaysOfALongWait()
		{
			// Three days of waiting, so the premium label has to show a day unit.
			Resolve<DesertWarsChestModule>().GetChestByTag("chest_supreme").OpenTimeSeconds = 3 * 24 * 3600;
			Slots.AddChest("chest_supreme");
			Tap(0);
			Press(Popup, "_openButton");

			// 3 days less a fifth: 2 d 9 h 36 m.
			Assert.StartsWith(Loc("buy_premium_name") + "\n<color=#009EC8FF>2</color><size=90%>d <color=#009EC8FF>9</color><size=90%>h",
				Text(Popup, "_premiumTime"));
			Assert.Empty(Errors);
		}
	}
}
