/*
 * A new player starts from Defs.StartState, and progress survives Restart, which rebuilds the
 * modules and returns the new core. Time is read once and passed to both the old and the rebuilt
 * chest modules, so their timers are compared at the same instant.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class SharedLogicCoreTests : SharedLogicTest
	{
		[Fact]
		public void NewPlayerStartsFromTheDefinitionsStartState()
		{
			var start = Defs.StartState;
			Assert.Equal(start.Ingame, Module<MoneyModule>().Ingame);
			Assert.Equal(start.Real, Module<MoneyModule>().Real);
			Assert.Equal(start.CarId, Module<CarsModule>().ActiveCarId);
			Assert.Equal(start.WeaponId, Module<CarsModule>().ActiveCarClone.MainWeaponId);
			// The generated player name begins with "Player".
			Assert.StartsWith("Player", Module<PlayerIdentity>().PlayerName);
		}

		[Fact]
		public void StateSurvivesARestart()
		{
			// These changes touch cars, tutorial and chest slots, so the restart checks
			// persistence in each of them, including a chest that is still opening.
			Module<MoneyModule>().AddTokens("Police", 10);
			SharedLogicCommand.CarsModule.UnlockCar("Police");
			SharedLogicCommand.TutorialModule.SetStep(TutorialStep.Advice);
			Module<ChestSlotsModule>().AddChest("chest_golden");
			SharedLogicCommand.ChestSlotsModule.StartOpeningChest(0);

			var restarted = Restart();

			Assert.True(restarted.GetModule<CarsModule>().IsCarUnlocked("Police"));
			Assert.Equal(TutorialStep.Advice, restarted.GetModule<TutorialModule>().CurrentStep);
			Assert.Equal(Module<PlayerIdentity>().PlayerName, restarted.GetModule<PlayerIdentity>().PlayerName);
			Assert.Equal(Module<ExperienceModule>().Exp, restarted.GetModule<ExperienceModule>().Exp);
			var now = Time.Now;
			Assert.True(restarted.GetModule<ChestSlotsModule>().GetSlotInfo(0).IsOpening);
			Assert.Equal(Module<ChestSlotsModule>().RemainingToOpenTime(0, now, false),
				restarted.GetModule<ChestSlotsModule>().RemainingToOpenTime(0, now, false));
		}
	}
}
