/*
 * Checks the garage panel for the equipped car and weapon: stats, levels, rarity colour, and the
 * signs for cards ready to unlock and upgrades in progress. It also checks what the panel's
 * buttons open, how the garage camera moves, and that a closed panel drops its listener on bought
 * offers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Garage
{
	public class GarageScreenTests : GarageTest
	{
		static Transform GarageCamera { get { return GarageCameraController.instance.GetComponentInChildren<Camera>().transform; } }

		[Fact]
		public void GaragePanelShowsTheEquippedCarAndWeapon()
		{
			StartInMenu();
			// Sedan_2 puts the car at level 3 and raises its stats, and Golf's 10 cards make a car
			// ready to unlock.
			Cars.InstallUpgrade(Defs.CarUpgradeDefDict["Sedan_2"]);
			Money.AddTokens("Golf", 10);
			// The camera is moved away first, so the test shows that opening the garage eases it
			// back to the origin.
			GarageCamera.localPosition = new Vector3(5, 5, 5);

			var garage = OpenGarage();
			Frames(60);

			Assert.Empty(Errors);
			Assert.True(GarageCamera.localPosition.magnitude < 0.02f);
			Assert.Equal(Loc("Sedan"), Text(garage, "_carName"));
			Assert.Equal("400", Text(garage, "_carHealth"));
			Assert.Equal("110", Text(garage, "_carSpeed"));
			Assert.Equal("3", Text(garage, "_carLvl"));
			Assert.Equal("ui_ability_sedan", Part<Image>(garage, "_carAbilityIcon").sprite.name);
			Assert.Equal(Loc("Vulcan"), Text(garage, "_weaponName"));
			Assert.Equal("10", Text(garage, "_weaponDamage"));
			Assert.Equal("60 m", Text(garage, "_weaponRange"));
			Assert.Equal("1", Text(garage, "_weaponLvl"));
			Assert.Equal(Resolve<Rarity>().GetRarity(0).Color, Part<TMPro.TMP_Text>(garage, "_carName").color);
			Assert.True(Shown(garage, "_carUnlockSign"));
			Assert.False(Shown(garage, "_weaponUnlockSign"));
			Assert.False(Shown(garage, "_carUpgradeSign"));
		}

		[Fact]
		public void GarageSignsFollowTheRunningUpgradeAndTheCards()
		{
			StartInMenu();
			Money.AddTokens("Vulcan", 20);
			Money.AddIngame(500);
			// A running weapon upgrade and ShotGun's 10 cards light only the weapon signs.
			LordaraLib.SharedLogicClient.SharedLogicCommand.UpgradesModule.BuyUpgrade("Vulcan_1");
			Money.AddTokens("ShotGun", 10);

			var garage = OpenGarage();

			Assert.True(Shown(garage, "_weaponUpgradeSign"));
			Assert.False(Shown(garage, "_carUpgradeSign"));
			Assert.True(Shown(garage, "_weaponUnlockSign"));
			Assert.False(Shown(garage, "_carUnlockSign"));
		}

		[Fact]
		public void GarageButtonsOpenTheirScreens()
		{
			StartInMenu();
			var garage = OpenGarage();
			var menuCamera = Part<Camera>(Object.FindObjectOfType<SwitchCamerasWithAnim>(), "_camera");
			// The menu camera is turned off so the test can show that returning from car selection
			// turns it back on.
			menuCamera.gameObject.SetActive(false);

			garage.ChangeCar();
			Assert.Equal("CarSelectScreen", Gui.TopScreen.name);
			Gui.GoBack();
			Assert.True(menuCamera.gameObject.activeSelf);
			garage.MainGun();
			Assert.Equal("WeaponSelectScreen", Gui.TopScreen.name);
			Gui.GoBack();
			garage.Chips();
			Assert.Equal("ChipPicker", Gui.TopScreen.name);
			Gui.GoBack();
			garage.Play();
			Frames(3);

			Assert.Empty(Errors);
			Assert.True(Gui.IsLoading);
			Assert.False(garage.gameObject.activeSelf);
		}

		[Fact]
		public void GarageCameraEasesToPresetsAndOrbitsOnDrag()
		{
			StartInMenu();
			var controller = GarageCameraController.instance;

			controller.SetCarSelectionPreset(CarType.Golf);
			Frames(90);
			Assert.True((GarageCamera.localPosition - new Vector3(-3.2f, 1.5f, 4.2f)).magnitude < 0.02f);
			controller.SetCarSelectionPreset(CarType.Police);
			Frames(90);
			Assert.True((GarageCamera.localPosition - new Vector3(-3.5f, 1.6f, 4.5f)).magnitude < 0.02f);
			controller.SetWeaponSelectionCam(SetupCarScreen.GarageCar._weaponRight);
			Frames(90);
			// The weapon camera sits at a fixed offset from the right weapon slot, measured in the
			// controller's local space.
			var weaponSlot = controller.transform.InverseTransformPoint(SetupCarScreen.GarageCar._weaponRight.position);
			Assert.True((GarageCamera.localPosition - (weaponSlot + new Vector3(-1.5f, 0.8f, 1.5f))).magnitude < 0.02f);
			controller.ResetPosition();
			Frames(90);
			Assert.True(GarageCamera.localPosition.magnitude < 0.02f);

			// A drag from (500, 300) to (540, 200) turns the rig, and 120 frames after release it
			// is still turning.
			Engine.SetMousePosition(new Vector3(500, 300));
			Engine.SetKey(KeyCode.Mouse0, true);
			Frames(1);
			Engine.SetMousePosition(new Vector3(540, 200));
			Frames(1);
			Engine.SetKey(KeyCode.Mouse0, false);
			Frames(1);
			var yaw = controller.transform.eulerAngles.y;
			Assert.NotEqual(0f, yaw);
			Frames(120);
			Assert.NotEqual(yaw, controller.transform.eulerAngles.y);

			Assert.Empty(Errors);
		}

		[Fact]
		public void AClosedGarageLeavesNoOfferListenerBehind()
		{
			StartInMenu();
			var handlers = Part<System.Collections.Generic.List<System.Action<LordaraLib.SharedLogic.Modules.OfferState>>>(Resolve<LordaraLib.SharedLogic.Modules.DesertWarsOffersModule>().OnBuyOffer, "_handlers");
			int count = handlers.Count;

			// The first panel closes before the second opens. Finding one handler more than before
			// therefore means the closed panel removed its own.
			Gui.Close(OpenGarage().gameObject);
			Frames(1);
			OpenGarage();

			Assert.Equal(count + 1, handlers.Count);
		}
	}
}
