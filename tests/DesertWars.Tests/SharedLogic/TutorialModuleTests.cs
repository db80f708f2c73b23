/*
 * Checks the tutorial's step sequence and its mission flag, driving both through the shared-logic
 * commands and reading the module's state after each command.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class TutorialModuleTests : SharedLogicTest
	{
		[Fact]
		public void StepsAdvanceUpToFinished()
		{
			var tutorial = Module<TutorialModule>();
			Assert.Equal(TutorialStep.NONE, tutorial.CurrentStep);

			SharedLogicCommand.TutorialModule.NextStep();
			Assert.Equal(TutorialStep.Navigation, tutorial.CurrentStep);

			// SetStep jumps straight to a late step, so the test need not walk every step before
			// it can reach Finished.
			SharedLogicCommand.TutorialModule.SetStep(TutorialStep.receive_reward_done);
			SharedLogicCommand.TutorialModule.NextStep();
			SharedLogicCommand.TutorialModule.NextStep();
			Assert.Equal(TutorialStep.Finished, tutorial.CurrentStep);
		}

		[Fact]
		public void TheMissionIsMarkedFinished()
		{
			Assert.False(Module<TutorialModule>().TutorialMissionFinished);
			SharedLogicCommand.TutorialModule.SetTutorialMissionFinished();
			Assert.True(Module<TutorialModule>().TutorialMissionFinished);
		}
	}
}
