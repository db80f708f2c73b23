/*
 * Checks the car selection screen. Each test opens the car list from the menu, taps cars by id and
 * calls the screen's Upgrade, Equip or StartUpgrade directly. It then reads the screen's parts and
 * the car, money and upgrade modules. Together the tests cover layout by screen shape, the locked
 * car preview, unlocking and equipping, the upgrade button in each state, and money shortages.
 */
using System.Linq;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Garage
{
	public class CarSelectTests : GarageTest
	{
		[Fact]
		public void CarListLaysOutTwoFixedRowsOnNarrowScreensAndOneScrollingRowOnWide()
		{
			StartInMenu();
			// The finally restores 1920 by 1080, so a failed assert still leaves the default
			// screen for the next test.
			try
			{
				// A 4:3 screen gets a two-row grid with scrolling switched off.
				Engine.SetScreen(1440, 1080, 320);
				var cars = OpenCars();
				Assert.Equal(2, Part<GridLayoutGroup>(cars, "_grid").constraintCount);
				Assert.False(Part<RectTransform>(cars, "_scrollRectTransform").GetComponent<ScrollRect>().enabled);
				Assert.True(Shown(cars.GetComponentsInChildren<ItemView>().First(i => i.ItemId == "Sedan"), "_selected"));
				Assert.Equal(13, cars.GetComponentsInChildren<ItemView>().Length);

				Gui.Close(cars.gameObject);
				// The wider screen needs a new screen instance, which lays out one scrolling row
				// of items at 0.8 scale.
				Engine.SetScreen(2268, 1080, 320);
				cars = Gui.Show<CarSelectScreen>();
				Assert.Equal(1, Part<GridLayoutGroup>(cars, "_grid").constraintCount);
				Assert.True(Part<RectTransform>(cars, "_scrollRectTransform").GetComponent<ScrollRect>().enabled);
				Assert.All(cars.GetComponentsInChildren<ItemView>(), i => Assert.Equal(0.8f, i.transform.localScale.x));
				Assert.Empty(Errors);
			}
			finally { Engine.SetScreen(1920, 1080, 320); }
		}

		[Fact]
		public void BrowsingALockedCarShowsItsModelCardsAndCameraPreset()
		{
			StartInMenu();
			Money.AddTokens("Golf", 6);
			var cars = OpenCars();

			Tap(cars, "Golf");
			// 90 frames let the model swap and the camera ease to Golf's preset.
			Frames(90);

			Assert.Empty(Errors);
			Assert.Equal("Golf", cars.SelectedCarId);
			Assert.Equal("Golf", Part<Transform>(SetupCarScreen.GarageCar, "_model").name);
			// With 6 of the 10 needed cards, the label reads 6/10 and the bar fills to 0.6.
			Assert.Equal("6/10", Text(cars, "_upgradeCost"));
			Assert.Equal(0.6f, Part<Image>(cars, "_upgradeSliderFill").fillAmount, 3);
			Assert.Equal(Loc("NotEnoughCards"), Text(cars, "_upgradeButtonText"));
			Assert.False(Part<Button>(cars, "_upgradeButton").interactable);
			Assert.True(Shown(cars, "_buyNowButton"));
			Assert.True((GarageCameraController.instance.GetComponentInChildren<Camera>().transform.localPosition - new Vector3(-3.2f, 1.5f, 4.2f)).magnitude < 0.02f);

			Gui.GoBack();
			Assert.Equal("Sedan", Part<Transform>(SetupCarScreen.GarageCar, "_model").name);
		}

		[Fact]
		public void UnlockingALockedCarEquipsItAndEquipSwapsTheMenuCar()
		{
			StartInMenu();
			Money.AddTokens("Golf", 10);
			var cars = OpenCars();

			Tap(cars, "Golf");
			// With all 10 cards, Upgrade on a locked car unlocks it. The cards are spent, the car
			// is equipped and its unlock notice is marked as shown.
			cars.Upgrade();

			Assert.True(Cars.IsCarUnlocked("Golf"));
			Assert.Equal("Golf", Cars.ActiveCarId);
			Assert.Equal(0, Money.Tokens("Golf"));
			Assert.True(PlayerPrefsExtended.GetBool("ITEM_UNLOCK_SHOWN_Golf"));
			Assert.True(Shown(cars, "_equippedButton"));

			Tap(cars, "Sedan");
			cars.Equip();
			Gui.GoBack();

			Assert.Equal("Sedan", Cars.ActiveCarId);
			Assert.Equal("Sedan", Part<Transform>(SetupCarScreen.CurrentCar, "_model").name);
			Assert.Empty(Errors);
		}

		[Fact]
		public void TheUnlockedCarIsTheGarageCarAtTheNextStart()
		{
			StartInMenu();
			Money.AddTokens("Golf", 10);
			var cars = OpenCars();
			Tap(cars, "Golf");
			cars.Upgrade();

			// The active car survives a restart and is the car shown in the garage.
			RestartInMenu();

			Assert.Equal("Golf", Cars.ActiveCarId);
			Assert.Equal("Golf", Part<Transform>(SetupCarScreen.GarageCar, "_model").name);
			Assert.Equal(Loc("Golf"), Text(OpenGarage(), "_carName"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void UpgradeButtonOpensThePopupOrTellsWhyNot()
		{
			StartInMenu();
			var cars = OpenCars();

			cars.Upgrade();
			var popup = Gui.TopDialog as UpgradeScreen;
			Assert.NotNull(popup);
			Assert.Equal("Sedan_1", Part<LordaraLib.SharedLogic.Modules.UpgradeInfo>(popup, "_currentUpgradeInfo").Def.Id);
			popup.Close();

			Money.AddTokens("Golf", 30);
			// Golf is unlocked and a Sedan upgrade is running, so Golf's upgrade brings up the
			// conflict message.
			SharedLogicCommand.CarsModule.UnlockCar("Golf");
			Money.AddTokens("Sedan", 20);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			Tap(cars, "Golf");
			cars.Upgrade();
			Assert.Equal(Loc("upgrade_conflict"), MessageBox());
			PressMessageBox("_buttonA");

			// With fewer cards than needed, the button leads to the card packs instead.
			Money.AddTokens("Golf", -15);
			cars.Upgrade();
			Assert.Equal("TokenPacksScreen", Gui.TopDialog.name);
			Assert.Empty(Errors);
		}

		[Fact]
		public void RunningUpgradeCountsDownOnTheSelectedCar()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			var cars = OpenCars();
			Frames(1);

			Assert.Equal(Loc("upgrade_speed_up"), Text(cars, "_upgradeButtonText"));
			Assert.True(Shown(cars, "_upgradeTime"));
			// Sedan_1 lasts a minute, and the pattern allows a second or two to pass before the
			// frame.
			Assert.Matches("^(1:00|0:5[89])$", Text(cars, "_upgradeTime"));

			var time = Resolve<SharedTime>();
			time.SetServerTime(time.Now.AddSeconds(61));
			Frames(1);
			Assert.Equal(Loc("upgrade_completed"), Text(cars, "_upgradeButtonText"));
		}

		[Fact]
		public void SoftMoneyShortageOffersHardMoneyThenBuysTheNextLevel()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			Money.AddIngame(-50);
			var cars = OpenCars();

			cars.StartUpgrade();
			// Being 50 soft money short brings an offer to cover it with crystals. Accepting
			// starts Sedan_1 and leaves 15 crystals and no soft money.
			Assert.Equal(string.Format(Loc("convert_hard_to_soft"), 50), MessageBox());
			PressMessageBox("_buttonA");

			Assert.Equal("Sedan_1", Upgrades.CurrentUpgrade.Value.Def.Id);
			Assert.Equal(15, Money.Real);
			Assert.Equal(0, Money.Ingame);
			Assert.Empty(Errors);
		}

		[Fact]
		public void HardMoneyShortageOnSpeedUpOffersTheShop()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			Money.AddReal(-20);
			var cars = OpenCars();
			cars.Upgrade();
			((UpgradeScreen)Gui.TopDialog).StartUpgrade();

			((UpgradeScreen)Gui.TopDialog).SpeedUpUpgrade();

			// With no crystals, the speed-up offers the shop, records the shortage as the source
			// and keeps the upgrade running.
			Assert.Equal(string.Format(Loc("NotEnoughMoney"), Loc("bank_real_genetiv")), MessageBox());
			Assert.Equal("NotEnoughCrystals", PremiumShopScreen.CameFrom);
			Assert.True(Upgrades.CurrentUpgrade.HasValue);
			PressMessageBox("_buttonB");
			Assert.Equal("PremiumShopScreen", Gui.TopScreen.name);
		}
	}
}
