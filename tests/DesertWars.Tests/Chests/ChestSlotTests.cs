/*
 * Checks the main menu's chest slots: what an opening, an empty and a ready slot show, when a new
 * chest animates, and what a tap on each kind of slot opens.
 */
using DesertWars;
using LordaraLib.SharedLogicClient;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Chests
{
	/// <summary>The main menu's four chest slots.</summary>
	public class ChestSlotTests : ChestTest
	{
		[Fact]
		public void SlotsShowTheirTimerPlusAndGlow()
		{
			Slots.AddChest("chest_mega");
			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(0);
			// 3723.5 seconds of the 14400 remain, which is 1 h 2 m 3.5 s, shown as 1h 2m 3s
			// without the half second.
			At(14400 - 3723.5);
			Frames(2);

			var opening = Slot(0);
			Assert.Equal("1h 2m 3s", Text(opening, "OpenTime"));
			Assert.True(Shown(opening, "IsOpening") && Shown(opening, "SpeedUpButton") && Shown(opening, "ChestBlock"));
			Assert.False(Shown(opening, "Plus") || Shown(opening, "Glow"));
			Assert.True(Shown(Slot(1), "Plus"));
			Assert.False(Shown(Slot(1), "ChestBlock"));

			// One second past the opening time, the timer and speed-up disappear and the glow
			// marks the chest as ready.
			At(14401);
			Frames(2);
			Assert.True(Shown(opening, "Glow"));
			Assert.False(Shown(opening, "IsOpening") || Shown(opening, "SpeedUpButton"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void NewChestAnimatesOnceTheMenuIsOnTop()
		{
			Press(Menu, "_kingChestButton");
			Assert.IsType<SuperChestPopupScreen>(Gui.TopScreen);

			// Added while the crown info covers the menu, the chest does not animate. Its
			// animation plays once that screen closes, and only in slot 0.
			Slots.AddChest("chest_golden");
			Frames(3);
			var animator = Part<Animator>(Slot(0), "_animator");
			Assert.Null(Playing(animator));

			Press(Screen<SuperChestPopupScreen>(), "_closeButton");
			Assert.Equal("NewChest", Playing(animator));
			Assert.Null(Playing(Part<Animator>(Slot(1), "_animator")));
			Assert.Empty(Errors);
		}

		[Fact]
		public void TapOpensTheShopTheRewardsOrTheChestInfo()
		{
			Tap(0);
			Assert.IsType<PremiumShopScreen>(Gui.TopOverlay);
			// An empty slot opens the premium shop on its second tab and records the slot as where
			// the visit came from.
			Assert.Equal("EmptyChestSlot", PremiumShopScreen.CameFrom);
			Assert.Equal(1f, Part<CanvasGroup>(Screen<PremiumShopScreen>().tabs[1], "_canvasGroup").alpha);
			Gui.Hide<PremiumShopScreen>(false);

			Slots.AddChest("chest_golden");
			Slots.AddChest("chest_mega");
			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(0);
			// Past the golden chest's opening time, a tap opens it at once. The mega chest in slot
			// 1 only shows its info and keeps its chest.
			At(3601);
			Tap(0);
			Assert.False(Slots.GetSlotInfo(0).HasChest);
			Assert.IsType<RewardsPopupScreen>(Gui.TopDialog);
			Run(() => Text(Screen<RewardsPopupScreen>(), "lootBoxName") == Loc("chest_golden"), 2f);
			Assert.Equal(Loc("chest_golden"), Text(Screen<RewardsPopupScreen>(), "lootBoxName"));

			Press(Screen<RewardsPopupScreen>(), "okButton");
			Tap(1);
			Assert.IsType<ChestPopupScreen>(Gui.TopDialog);
			Assert.Equal(Loc("chest_mega"), Text(Screen<ChestPopupScreen>(), "_chestTitle"));
			Assert.True(Slots.GetSlotInfo(1).HasChest);
			Assert.Empty(Errors);
		}
	}
}
