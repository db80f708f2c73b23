/*
 * Exercises the two menu chests outside the slots. The crown chest fills from stars added through
 * its module. When full, a tap opens it, empties the stars and starts a cooldown; short of full, a
 * tap only shows progress. The battle crate is paid with chest coins through a roulette spin that
 * blocks input until the reveal appears.
 */
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace DesertWars.Tests.Chests
{
	/// <summary>The crown chest and the battle crate of the main menu.</summary>
	public class KingChestAndCrateTests : ChestTest
	{
		static KingChestModule King { get { return Resolve<KingChestModule>(); } }

		[Fact]
		public void FullCrownChestOpensThenCoolsDown()
		{
			King.AddStars(25);
			Frames(2);
			// The counter shows the star count over the fixed 25.
			Assert.Equal("<color=#74E3E8FF>25</color>/25", Text(Menu, "_kingChestCounter"));

			Press(Menu, "_kingChestButton");
			Assert.Equal(0, King.Stars);
			Assert.IsType<RewardsPopupScreen>(Gui.TopDialog);
			Run(() => Text(Screen<RewardsPopupScreen>(), "lootBoxName") == Loc("chest_crown"), 2f);
			Assert.Equal(Loc("chest_crown"), Text(Screen<RewardsPopupScreen>(), "lootBoxName"));
			Assert.True(Shown(Menu, "_cooldownBlocker"));
			// Right after opening, the cooldown reads one second short of a full day.
			Assert.EndsWith("\n23h 59m 59s", Text(Menu, "_cooldownText"));

			// In the cooldown a tap shows nothing, not even the crown info.
			Press(Screen<RewardsPopupScreen>(), "okButton");
			Press(Menu, "_kingChestButton");
			Assert.Null(Gui.TopDialog);
			Assert.IsType<MainMenuScreen>(Gui.TopScreen);
			Assert.Empty(Errors);
		}

		[Fact]
		public void CrownInfoShowsTheStarsAndCloses()
		{
			// Twelve stars are not enough, so the button shows the info instead of opening, and
			// the stars stay.
			King.AddStars(12);
			Frames(2);
			Assert.Equal("<color=#74E3E8FF>12</color>/25", Text(Menu, "_kingChestCounter"));

			Press(Menu, "_kingChestButton");
			var info = Screen<SuperChestPopupScreen>();
			Assert.Same(info, Gui.TopScreen);
			Assert.Equal("<color=#74E3E8FF>12</color>/25", Text(info, "_progressText"));
			Assert.Equal(12, King.Stars);

			Press(info, "_closeOnTapAnywhere");
			Assert.IsType<MainMenuScreen>(Gui.TopScreen);
			Press(Menu, "_kingChestButton");
			Press(info, "_closeButton");
			Assert.IsType<MainMenuScreen>(Gui.TopScreen);
			Assert.Empty(Errors);
		}

		[Fact]
		public void CrateRouletteSpinsForTheCoinsThenShowsTheCrate()
		{
			var money = Resolve<MoneyModule>();
			money.AddChestCoins(10);
			var events = EventSystem.current;
			var cells = Part<Roulette>(Menu, "_roulette").grid.GetComponentsInChildren<Animation>();
			var crate = Resolve<DesertWarsChestModule>().GetChestByTag(Resolve<ChestSlotsModule>().GetCurrentChestTag());

			Press(Menu, "_spinBattleChestButton");
			// Input is switched off for the spin, so no tap can land until the crate is shown.
			Assert.False(events.enabled);
			Assert.True(Run(() => cells.Any(c => c.IsPlaying("roulette_glow")), 10f));
			// The strip comes to rest on the cell of the rolled crate's rarity.
			Assert.Equal(((ChestType)crate.ChestRarity).ToString(), cells.Single(c => c.IsPlaying("roulette_glow")).name);
			Assert.Null(Gui.TopDialog);

			// The reveal comes within 5 more seconds, and input is back on.
			Assert.True(Run(() => Gui.TopDialog != null, 5f));
			Assert.True(events.enabled);
			Run(() => Text(Screen<RewardsPopupScreen>(), "lootBoxName") == Loc("battle_crate"), 2f);
			Assert.Equal(Loc("battle_crate"), Text(Screen<RewardsPopupScreen>(), "lootBoxName"));
			// The coins left equal only the coins the crate gave, so the spin used all 10 added
			// coins. The next crate is priced at 20.
			Assert.Equal(20, Resolve<ChestSlotsModule>().GetCurrentChestPrice());
			var rewards = Part<List<ChestsRewardDef>>(Gui.TopDialog, "_rewards");
			Assert.Equal(rewards.Where(r => r.ItemType == "chestMoney").Sum(r => r.Amount), money.ChestCoins);
			Assert.Empty(Errors);
		}

		[Fact]
		public void CratePopupAdvisesThePriceAndShowsTheDropRates()
		{
			Press(Menu, "_spinBattleChestButton");
			var popup = Screen<BattleCratePopup>();
			Assert.Same(popup, Gui.TopScreen);
			// The advice is filled in with 10, the first crate's price.
			Assert.Equal(string.Format(Loc("battle_crate_advice_2"), 10), Text(popup, "_advice2text"));

			popup.ShowInfo();
			Assert.Equal(Loc("battle_crate"), Part<UnityEngine.UI.Text>(Gui.TopDialog, "_caption").text);
			// Coins from one pool, a card from the other (1 in 4 each).
			Assert.Contains("100 " + Loc("ingame") + ": 100%", MessageBox());
			Assert.Contains("5 " + Loc("Golf") + ": 25%", MessageBox());
			Press(Gui.TopDialog, "_buttonA");

			Press(popup, "_closeButton");
			Assert.IsType<MainMenuScreen>(Gui.TopScreen);
			// The info button opens the same popup instance, and a tap anywhere closes it.
			Press(Menu, "_battleChestInfoButton");
			Assert.Same(popup, Gui.TopScreen);
			Press(popup, "_closeOnTapAnywhere");
			Assert.IsType<MainMenuScreen>(Gui.TopScreen);
			Assert.Empty(Errors);
		}
	}
}
