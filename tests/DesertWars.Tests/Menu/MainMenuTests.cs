/*
 * Tests of the main menu screen. The screens it opens are checked through Gui.TopScreen, and its
 * signs are read by the name of their objects. ThroughTheGarageAndBack makes the menu show again,
 * which is when it re-checks the rating offer and its signs. The Play button's checks on full
 * crate slots are driven by filling ChestSlotsModule directly and by moving SharedTime forward.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Menu
{
	/// <summary>The main menu: shown again, its buttons, its signs and the Play button's crate check.</summary>
	public class MainMenuTests : MenuTest
	{
		/// <summary>
		/// Reads whether the menu child with the given name is active.
		/// </summary>
		static bool Sign(string name) { return Part<GameObject>(Menu, name).activeSelf; }

		/// <summary>Opens the garage and comes back with the top bar's back button: the menu is shown again.</summary>
		static void ThroughTheGarageAndBack()
		{
			Menu.OpenGarage();
			Press(Bar, "_backButton");
		}

		[Fact]
		public void ShownAgainAfterEnoughMatchesTheMenuOffersToRateTheGame()
		{
			InMenu();
			ThroughTheGarageAndBack();
			// The first return from the garage shows the plain menu, because no games have been
			// played yet.
			Assert.Equal("MainMenuScreen", Gui.TopScreen.name);

			// After three played games, the next return offers RateGameScreen instead. The main
			// camera is expected to stay enabled.
			for (int i = 0; i < 3; i++)
				SharedLogicCommand.GameStatisticsModule.AddPlayedGames();
			ThroughTheGarageAndBack();

			Assert.IsType<RateGameScreen>(Gui.TopScreen);
			Assert.True(GameObject.FindWithTag("MainCamera").GetComponent<Camera>().enabled);
		}

		[Fact]
		public void EachMenuButtonOpensItsScreen()
		{
			InMenu();
			Menu.OpenGarage();
			Assert.IsType<SetupCarScreen>(Gui.TopScreen);
			Menu.OpenSettings();
			Assert.IsType<SettingsScreen>(Gui.TopScreen);
			Menu.OpenLeadeboard();
			Assert.IsType<LeaderboardScreen>(Gui.TopScreen);
			Menu.OpenProfile();
			Assert.IsType<ProfileScreen>(Gui.TopScreen);
			Menu.OpenQuests();
			Assert.IsType<QuestScreen>(Gui.TopScreen);

			// The free crate must be available here. The premium shop then opens on tab 1 and
			// records MainMenu as where it came from.
			Assert.True(Resolve<FreeStuffModule>().HasFreeCrate(Resolve<LordaraLib.ServerClientUtils.SharedTime>().Now));
			Menu.OpenPremium();
			Assert.IsType<PremiumShopScreen>(Gui.TopScreen);
			Assert.Equal(1, Part<int>(Gui.TopScreen, "_currentTab"));
			Assert.Equal("MainMenu", PremiumShopScreen.CameFrom);
			Assert.Empty(Errors);

			Menu.Play();
			// Play picks GrabPoints and starts loading.
			Assert.Equal(GameMode.GrabPoints, GameModePicker.GameMode);
			Assert.True(Run(() => Gui.IsLoading));
		}

		[Fact]
		public void SignsShowCardsReadyToUnlockAnUpgradeUnderWayAndFreeStuff()
		{
			InMenu();
			// One frame passes so the signs are up to date before they are read.
			Frames(1);
			Assert.True(Sign("_freeStuffInShopSign"));
			Assert.False(Sign("_hasAnyUnlockSign"));

			EnterPromo("CARDS", "tokens", "MiniCooper:10");
			EnterPromo("SEDANCARDS", "tokens", "Sedan:20");
			// Cards for two cars plus a started Sedan_1 upgrade turn on both the unlock sign and
			// its blink once the menu is shown again.
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			ThroughTheGarageAndBack();
			Assert.True(Sign("_hasAnyUnlockSign") && Sign("_hasAnyUnlockBlink"));
			Assert.True(Sign("_carUpgradeSign"));

			// Finishing the upgrade hides the upgrade sign at once, without showing the menu
			// again.
			SharedLogicCommand.UpgradesModule.SpeedUpUpgrade();
			Assert.False(Sign("_carUpgradeSign"));
		}

		[Fact]
		public void PlayWithEveryCrateSlotFullOffersToOpenACrateFirst()
		{
			InMenu();
			var play = Menu.GetComponentInChildren<PlayButton>(true).GetComponent<UnityEngine.UI.Button>();
			play.onClick.Invoke();
			Assert.IsType<LobbyScreen>(Dialog);

			var slots = Resolve<ChestSlotsModule>();
			// Four chests fill every slot, so Play shows the NoFreeSlots box instead of the lobby.
			foreach (var tag in new[] { "chest_golden", "chest_mega", "battle_crate", "chest_golden" })
				slots.AddChest(tag);
			play.onClick.Invoke();
			Assert.StartsWith(Loc("NoFreeSlots"), Box);
			// Button A is expected to start opening the chest in slot 2.
			Press(Dialog, "_buttonA");

			Assert.True(slots.IsOpeningChest(2, Resolve<LordaraLib.ServerClientUtils.SharedTime>().Now));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PlayWithFullSlotsOffersToOpenTheOpeningCrateNowOrTheReadyOne()
		{
			InMenu();
			var play = Menu.GetComponentInChildren<PlayButton>(true).GetComponent<UnityEngine.UI.Button>();
			var slots = Resolve<ChestSlotsModule>();
			var time = Resolve<LordaraLib.ServerClientUtils.SharedTime>();
			var money = Resolve<MoneyModule>();
			foreach (var tag in new[] { "chest_golden", "battle_crate", "battle_crate", "chest_golden" })
				slots.AddChest(tag);
			// With slot 1 opening, Play offers to finish it for hard money. The label ends with
			// the price from GetPriceForReducingByMoney.
			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(1);

			play.onClick.Invoke();
			int price = slots.GetPriceForReducingByMoney(1, time.Now, false);
			Assert.EndsWith(price + " <sprite name=money_hard>", Text(Dialog, "_buttonALabel"));
			int hard = money.Real;
			Press(Dialog, "_buttonA");
			// Paying takes exactly that price and empties slot 1.
			Assert.Equal(hard - price, money.Real);
			Assert.False(slots.GetSlotInfo(1).HasChest);

			slots.AddChest("battle_crate");
			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(1);
			// Moving server time 20 minutes ahead makes the crate that was just started ready, so
			// Play now offers to open it.
			time.SetServerTime(time.Now.AddMinutes(20));
			play.onClick.Invoke();
			Assert.Equal(Loc("CrateIsReadyToOpen"), Box);
			Press(Dialog, "_buttonA");
			Assert.False(slots.GetSlotInfo(1).HasChest);
			Assert.Empty(Errors);
		}

		[Fact]
		public void AClosedMenuLeavesNoOfferListenerBehind()
		{
			InMenu();
			// The offer event's private handler list is read so that its size can be compared once
			// the menu is gone.
			var handlers = Part<System.Collections.Generic.List<System.Action<OfferState>>>(Resolve<DesertWarsOffersModule>().OnBuyOffer, "_handlers");
			int count = handlers.Count;

			Gui.Close(Menu.gameObject);
			Frames(1);

			// Closing the menu and letting one frame pass removes exactly one handler.
			Assert.Equal(count - 1, handlers.Count);
		}
	}
}
