/*
 * These checks cover the car roster: the starting car and weapon, unlocking a car by spending its
 * tokens, equipping only unlocked cars and weapons, and the last level of an upgrade chain. Tokens
 * are granted directly on MoneyModule, while unlocks and equips go through SharedLogicCommand.
 * Events are observed by subscribing to OnUnlock and OnCarChanged before acting.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class CarsModuleTests : SharedLogicTest
	{
		private CarsModule Cars
		{
			get { return Module<CarsModule>(); }
		}

		[Fact]
		public void TheStartCarIsEquippedAtItsFirstLevel()
		{
			var car = Cars.ActiveCarClone;

			Assert.Equal("Sedan_0", car.UpgradeId);
			Assert.Equal("Vulcan_0", car.MainWeaponUpgradeId);
			// GetNextOrLastUpgrade gives the next level for an owned car (Sedan_1) and the first
			// level for a locked car (Police_0). GetUpgrade returns null for a car the player does
			// not own.
			Assert.Equal("Sedan_1", Cars.GetNextOrLastUpgrade("Sedan").Id);
			Assert.Equal("Police_0", Cars.GetNextOrLastUpgrade("Police").Id);
			Assert.Null(Cars.GetUpgrade("Police"));
		}

		[Fact]
		public void UnlockingNeedsTheFirstLevelsCards()
		{
			var unlocked = 0;
			Cars.OnUnlock.Subscribe(() => unlocked++);
			// Nine tokens is one short, so the unlock command is expected to change nothing and
			// Police is not reported as ready.
			Module<MoneyModule>().AddTokens("Police", 9);

			SharedLogicCommand.CarsModule.UnlockCar("Police");
			Assert.False(Cars.IsCarUnlocked("Police"));
			Assert.Empty(Cars.HasCarReadyForUnlock());

			// The tenth token makes Police ready. Unlocking then spends all ten tokens and grants
			// Police_0's ExpGain as experience, and OnUnlock fires only once across both attempts.
			Module<MoneyModule>().AddTokens("Police", 1);
			Assert.Equal(new[] { "Police" }, Cars.HasCarReadyForUnlock());
			SharedLogicCommand.CarsModule.UnlockCar("Police");

			Assert.True(Cars.IsCarUnlocked("Police"));
			Assert.Equal(0, Module<MoneyModule>().Tokens("Police"));
			Assert.Equal(Defs.CarUpgradeDefDict["Police_0"].ExpGain, Module<ExperienceModule>().Exp);
			Assert.Equal(1, unlocked);
		}

		[Fact]
		public void OnlyUnlockedCarsAndWeaponsAreEquipped()
		{
			string changedTo = null;
			Cars.OnCarChanged.Subscribe(id => changedTo = id);

			// Neither Police nor Laser is unlocked yet, so both set commands leave Sedan and
			// Vulcan equipped.
			SharedLogicCommand.CarsModule.SetActiveCar("Police");
			SharedLogicCommand.CarsModule.SetActiveWeapon("Laser");
			Assert.Equal("Sedan", Cars.ActiveCarId);
			Assert.Equal("Vulcan", Cars.CurrentMainWeapon.Id);

			Module<MoneyModule>().AddTokens("Police", 10);
			Module<MoneyModule>().AddTokens("Laser", 10);
			SharedLogicCommand.CarsModule.UnlockCar("Police");
			SharedLogicCommand.WeaponsModule.UnlockWeapon("Laser");
			SharedLogicCommand.CarsModule.SetActiveCar("Police");
			SharedLogicCommand.CarsModule.SetActiveWeapon("Laser");

			Assert.Equal("Police", changedTo);
			Assert.Equal("Laser", Cars.ActiveCarClone.MainWeaponId);
			// Each car keeps its own main weapon: Sedan still reports Vulcan, while Golf is
			// expected to report the newly set Laser.
			Assert.Equal("Vulcan", Cars.GetMainWeaponIdbyCarId("Sedan"));
			Assert.Equal("Laser", Cars.GetMainWeaponIdbyCarId("Golf"));
		}

		[Fact]
		public void TheLastLevelStaysNextOnceInstalled()
		{
			// InstallUpgrade is called directly to jump to Sedan_2, the last level. After that,
			// the next-or-last lookup keeps returning Sedan_2, and no amount of tokens makes the
			// car ready for an upgrade.
			Cars.InstallUpgrade(Defs.CarUpgradeDefDict["Sedan_2"]);

			Assert.True(Cars.IsLastUpgradeInstalled("Sedan"));
			Assert.Equal("Sedan_2", Cars.GetNextOrLastUpgrade("Sedan").Id);
			Module<MoneyModule>().AddTokens("Sedan", 1000);
			Assert.False(Cars.HasCarReadyForUpgrade());
		}
	}
}
