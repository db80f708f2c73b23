/*
 * Client calls that set a given tutorial step, move to the next step, or mark the tutorial mission
 * finished. Each sends its own S command through CommandProcessor.Process and ignores the object
 * result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class TutorialModule
		{
			public static void SetStep(TutorialStep step)
			{
				CommandProcessor.Process<object, S.TutorialModule_SetStep>(new S.TutorialModule_SetStep { step = step });
			}

			public static void NextStep()
			{
				CommandProcessor.Process<object, S.TutorialModule_NextStep>(new S.TutorialModule_NextStep());
			}

			public static void SetTutorialMissionFinished()
			{
				CommandProcessor.Process<object, S.TutorialModule_SetTutorialMissionFinished>(new S.TutorialModule_SetTutorialMissionFinished());
			}
		}
	}
}
