/*
 * Checks the upgrade popup. It shows the next level's gain, cost, duration and card progress, and
 * offers one action at a time: buy cards, upgrade, speed up or complete. Time moves forward on the
 * shared clock to run upgrades down. Later tests cover shortages, upgrades finishing in the menu
 * and the first-chest announcement.
 */
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Garage
{
	public class UpgradeTests : GarageTest
	{
		/// <summary>
		/// Taps the car and presses its upgrade button. The cast throws if anything other than the
		/// popup comes up.
		/// </summary>
		UpgradeScreen OpenPopup(string carId)
		{
			var cars = OpenCars();
			Tap(cars, carId);
			cars.Upgrade();
			return (UpgradeScreen)Gui.TopDialog;
		}

		/// <summary>
		/// Moves the shared server clock forward so running upgrades see the time pass.
		/// </summary>
		static void AfterSeconds(double seconds)
		{
			var time = Resolve<SharedTime>();
			time.SetServerTime(time.Now.AddSeconds(seconds));
		}

		[Fact]
		public void PopupShowsTheNextLevelsGainPriceAndTheOneActionItAllows()
		{
			StartInMenu();
			Cars.InstallUpgrade(Defs.CarUpgradeDefDict["Sedan_1"]);
			Money.AddTokens("Sedan", 40);

			var popup = OpenPopup("Sedan");

			Assert.Equal("car_sedan", Part<Image>(popup, "_itemIcon").sprite.name);
			Assert.Equal(Loc("Sedan"), Text(popup, "_itemName"));
			// With Sedan_1 installed, the next level adds 50 armour to 350. Cars have no damage,
			// so that row is hidden.
			Assert.Equal("350 + <color=#00F46DFF>50</color>", Text(popup, "_armour"));
			Assert.Equal("105", Text(popup, "_speed"));
			Assert.False(Part<TMPro.TMP_Text>(popup, "_damage").transform.parent.gameObject.activeSelf);
			Assert.Equal("1500", Text(popup, "_upgradeCostIngame"));
			Assert.Equal("40 / 50", Text(popup, "_upgradeCostTokens"));
			Assert.Equal("5:00", Text(popup, "_upgradeDuration"));
			// 40 of the 50 needed cards fill the bar to 0.8, so buying cards is the only action
			// offered.
			Assert.Equal(0.8f, Part<Image>(popup, "_upgradeSlider").fillAmount, 3);
			Assert.Equal("2", Text(popup, "_upgradeLevel"));
			Assert.True(Shown(popup, "_buyTokensButton"));
			Assert.False(Shown(popup, "_upgradeButton"));
			Assert.False(Shown(popup, "_speedUpButton"));

			// Reaching 50 cards swaps in the upgrade button while the popup stays open.
			Money.AddTokens("Sedan", 10);
			Assert.True(Shown(popup, "_upgradeButton"));
			Assert.False(Shown(popup, "_buyTokensButton"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PopupOfARunningUpgradeCountsDownThenOffersCompletion()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			var popup = OpenPopup("Sedan");
			popup.StartUpgrade();
			AfterSeconds(30);
			Frames(1);

			Assert.Equal("Sedan_1", Upgrades.CurrentUpgrade.Value.Def.Id);
			// Sedan_1 lasts 60 seconds, so 30 seconds in, 30 or 29 remain depending on the frame.
			Assert.Matches("^0:(29|30)$", Text(popup, "_upgradeDuration"));
			Assert.Equal(Loc("upgrade_caption"), Text(popup, "_upgradeCaption"));
			Assert.True(Shown(popup, "_speedUpButton"));
			Assert.False(Shown(popup, "_upgradeButton"));
			Assert.False(Shown(popup, "_completeButton"));

			AfterSeconds(31);
			Frames(1);
			Assert.True(Shown(popup, "_completeButton"));
			Assert.False(Shown(popup, "_speedUpButton"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void SpeedUpPaysHardMoneyAndInstallsTheUpgradeAtOnce()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			var popup = OpenPopup("Sedan");
			popup.StartUpgrade();
			// The speed-up costs 1 crystal here. Paying it takes 20 down to 19, installs Sedan_1
			// and closes the popup.
			Assert.Equal("1", Text(popup, "_speedUpPrice"));

			popup.SpeedUpUpgrade();

			Assert.Null(Gui.TopDialog);
			Assert.False(Upgrades.CurrentUpgrade.HasValue);
			Assert.Equal("Sedan_1", Cars.GetUpgrade("Sedan").Id);
			Assert.Equal(19, Money.Real);
			Assert.Empty(Errors);
		}

		[Fact]
		public void AnAnswerMadeBeforeTheUpgradeStartedLeavesTheSpeedUpAtItsShownPrice()
		{
			Config.DisableTutorial = true;
			Start();
			Money.AddTokens("Sedan", 20);
			var popup = OpenPopup("Sedan");
			Assert.True(Saved());
			// A command goes out and is answered at once; the answer reaches the game after the upgrade has started.
			SharedLogicCommand.GameStatisticsModule.AddNewSession();
			Frames(1);
			System.Threading.Thread.Sleep(300);
			popup.StartUpgrade();
			// The speed-up must charge exactly the price shown right after the start.
			int price = int.Parse(Text(popup, "_speedUpPrice")), real = Money.Real;
			Frames(1);

			popup.SpeedUpUpgrade();
			Assert.Equal(real - price, Money.Real);
			Assert.False(Upgrades.CurrentUpgrade.HasValue);
		}

		[Fact]
		public void PopupShortagesOfferConversionTokensOrTheWeaponHint()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			Money.AddIngame(-100);
			var popup = OpenPopup("Sedan");

			// Even 100 soft money short, converting with crystals still starts Sedan_1.
			popup.StartUpgrade();
			Assert.Equal(string.Format(Loc("convert_hard_to_soft"), 100), MessageBox());
			PressMessageBox("_buttonA");
			Assert.Equal("Sedan_1", Upgrades.CurrentUpgrade.Value.Def.Id);

			popup.ShowTokenShop();
			Assert.Equal("TokenPacksScreen", Gui.TopDialog.name);
			Gui.Close(Gui.TopDialog.gameObject);
			popup.Close();
			Assert.Null(Gui.TopDialog);

			var weapons = OpenWeapons();
			Tap(weapons, "Vulcan");
			popup = Gui.Show<UpgradeScreen>();
			// A weapon upgrade started while Sedan_1 runs shows the weapon cards hint, and Sedan_1
			// stays the current upgrade.
			popup.ShowUpgrade(new UpgradeInfo(Defs.WeaponUpgradeDefDict["Vulcan_1"]), Defs.WeaponUpgradeDefs);
			popup.StartUpgrade();
			Assert.Equal(Loc("weapon_tokens_hint"), MessageBox());
			Assert.Equal("Sedan_1", Upgrades.CurrentUpgrade.Value.Def.Id);
			Assert.Empty(Errors);
		}

		[Fact]
		public void AnUpgradeFinishingInTheMenuIsInstalledAndAnnounced()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			// Once the minute passes in the menu, the upgrade installs by itself and the popup
			// comes up with its complete button.
			AfterSeconds(61);

			Assert.True(Run(() => !Upgrades.CurrentUpgrade.HasValue, 5f));
			Assert.Equal("Sedan_1", Cars.GetUpgrade("Sedan").Id);
			Assert.True(Run(() => Gui.TopDialog is UpgradeScreen, 5f));
			Frames(1);
			Assert.True(Shown(Gui.TopDialog, "_completeButton"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void ClosingTheFirstChestAnnouncesOneReadyItemAndFlagsTheRest()
		{
			StartInMenu();
			// Both cars get 10 cards, and closing the chest popup at this step marks only Golf's
			// unlock notice as shown.
			SharedLogicCommand.TutorialModule.SetStep(TutorialStep.OpenFirstChest);
			Money.AddTokens("Golf", 10);
			Money.AddTokens("MiniCooper", 10);
			var chest = Gui.Show<ChestPopupScreen>(GuiScreenType.Dialog);

			Part<Button>(chest, "_closeButton").onClick.Invoke();
			Frames(2);

			Assert.True(PlayerPrefsExtended.GetBool("ITEM_UNLOCK_SHOWN_Golf"));
			Assert.False(PlayerPrefsExtended.GetBool("ITEM_UNLOCK_SHOWN_MiniCooper"));
			// For this step the expected error log holds this ready-item line instead of being
			// empty.
			Assert.Contains("Error: NotificationManager can't process type: ItemReadyToUnlock", Errors);
		}
	}
}
