/*
 * Exercises the garage's weapon list screen. Each test starts in the menu, grants tokens or money
 * through the shared-logic modules, and opens the list. It then drives the list by taps or direct
 * calls and checks the player's weapons, the money, the screen texts and the weapon previewed on
 * the garage car. Every test ends by asserting that nothing was logged to Errors.
 */
using System.Linq;
using AlteDex;
using LordaraLib.SharedLogicClient;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Garage
{
	public class WeaponSelectTests : GarageTest
	{
		/// <summary>
		/// Reads the previewed weapon's id from the first F3DFXController under the car. Inactive
		/// children are included, so a weapon that is hidden at that moment is still found.
		/// </summary>
		static string PreviewWeapon(BodyChanger car) { return car.GetComponentInChildren<F3DFXController>(true).WeaponDef.Id; }

		[Fact]
		public void WeaponListHasACardPerWeaponAndPointsAtTheShotgunInItsTutorialStep()
		{
			StartInMenu();
			// The tutorial is switched on and moved to the HardMoneyPopUp step before the list
			// opens, so the cards are built while that step is current.
			Config.DisableTutorial = false;
			SharedLogicCommand.TutorialModule.SetStep(TutorialStep.HardMoneyPopUp);

			var weapons = OpenWeapons();

			// The screen's private card list, in display order; the next assert expects exactly
			// these four ids in this order.
			var items = Part<System.Collections.Generic.List<ItemView>>(weapons, "_items");
			Assert.Equal(new[] { "Vulcan", "ShotGun", "Rocket", "Laser" }, items.Select(i => i.ItemId));
			// No ItemView anywhere in the screen's hierarchy lies outside _items, so there are no
			// stray or duplicate cards.
			Assert.DoesNotContain(weapons.GetComponentsInChildren<ItemView>(), i => !items.Contains(i));
			// Only the ShotGun card has its Tutorial component enabled.
			Assert.Equal(new[] { "ShotGun" }, items.Where(i => i.GetComponent<global::Tutorial>().enabled).Select(i => i.ItemId));
			Assert.Empty(Errors);
		}

		[Fact]
		public void BrowsingAWeaponPreviewsItOnTheMenuCarWithItsStats()
		{
			StartInMenu();
			// Five tokens against the ten shown in "5/10"; ShotGun is not owned yet, so the button
			// reads unlock.
			Money.AddTokens("ShotGun", 5);
			var weapons = OpenWeapons();

			Tap(weapons, "ShotGun");
			// The frames let the preview swap and the camera move settle before positions are
			// compared.
			Frames(90);

			Assert.Equal("ShotGun", PreviewWeapon(SetupCarScreen.GarageCar));
			Assert.Equal("13", Text(weapons, "_damage"));
			Assert.Equal("70 m", Text(weapons, "_range"));
			Assert.Equal("5/10", Text(weapons, "_upgradeCost"));
			Assert.Equal(Loc("unlock"), Text(weapons, "_upgradeButtonText"));
			var camera = GarageCameraController.instance;
			// The right weapon slot is expressed in the camera controller's local space, so the
			// camera's child should sit at that point plus (-1.5, 0.8, 1.5), within 0.02.
			var slot = camera.transform.InverseTransformPoint(SetupCarScreen.GarageCar._weaponRight.position);
			Assert.True((camera.GetComponentInChildren<Camera>().transform.localPosition - (slot + new Vector3(-1.5f, 0.8f, 1.5f))).magnitude < 0.02f);

			// Leaving the screen shows the current car with its equipped Vulcan again, not the
			// weapon that was only browsed.
			Gui.GoBack();
			Assert.Equal("Vulcan", PreviewWeapon(SetupCarScreen.CurrentCar));
			Assert.Empty(Errors);
		}

		[Fact]
		public void UnlockEquipAndUpgradeButtonsOfTheWeaponList()
		{
			StartInMenu();
			// Ten tokens are enough for Upgrade to unlock ShotGun, and unlocking also makes it the
			// main weapon.
			Money.AddTokens("ShotGun", 10);
			var weapons = OpenWeapons();

			Tap(weapons, "ShotGun");
			weapons.Upgrade();
			Assert.True(Weapons.IsWeaponUnlocked("ShotGun"));
			Assert.Equal("ShotGun", Cars.CurrentMainWeapon.Id);

			Tap(weapons, "Vulcan");
			weapons.Equip();
			Assert.Equal("Vulcan", Cars.CurrentMainWeapon.Id);
			Assert.Equal("Vulcan", PreviewWeapon(SetupCarScreen.CurrentCar));

			// For the equipped, already unlocked Vulcan, Upgrade opens UpgradeScreen instead; it
			// is closed so the next case starts from the list.
			weapons.Upgrade();
			Assert.Equal("UpgradeScreen", Gui.TopScreen.name);
			Gui.Get<UpgradeScreen>().Close();

			// After Sedan_1 is bought, the same Upgrade call yields the weapon_tokens_hint message
			// rather than the upgrade screen.
			Money.AddTokens("Sedan", 20);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			weapons.Upgrade();
			Assert.Equal(Loc("weapon_tokens_hint"), MessageBox());
			Assert.Empty(Errors);
		}

		[Fact]
		public void SoftMoneyShortageOffersHardMoneyThenBuysTheNextLevel()
		{
			StartInMenu();
			Money.AddTokens("Vulcan", 20);
			// Soft money drops by 50, and the conversion prompt is expected to quote 50.
			Money.AddIngame(-50);
			var weapons = OpenWeapons();

			weapons.StartUpgrade();
			Assert.Equal(string.Format(Loc("convert_hard_to_soft"), 50), MessageBox());
			// Accepting converts the money and starts Vulcan_1 at once, leaving 15 hard money.
			PressMessageBox("_buttonA");

			Assert.Equal("Vulcan_1", Upgrades.CurrentUpgrade.Value.Def.Id);
			Assert.Equal(15, Money.Real);
			Assert.Empty(Errors);
		}

		[Fact]
		public void WithoutAGarageCarTheListShowsWhileAnUpgradeRunsAndEnds()
		{
			StartInMenu();
			Money.AddTokens("Sedan", 20);
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			// With no garage car, the screen has nothing to preview while it is shown.
			SetupCarScreen.GarageCar = null;

			Gui.Show<WeaponSelectScreen>();
			Frames(2);
			var time = Resolve<LordaraLib.ServerClientUtils.SharedTime>();
			// Server time is moved 61 seconds ahead so that the running Sedan_1 upgrade can be
			// collected while the screen is open.
			time.SetServerTime(time.Now.AddSeconds(61));
			SharedLogicCommand.UpgradesModule.UseReadyUpgrade();
			Frames(1);

			Assert.False(Upgrades.CurrentUpgrade.HasValue);
			Assert.Empty(Errors);
		}
	}
}
