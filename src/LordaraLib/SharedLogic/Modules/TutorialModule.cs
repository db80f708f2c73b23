using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The tutorial's progress: the step reached, the tutorial mission and the first battle.</summary>
	public class TutorialModule : SharedLogicModule<TutorialState>
	{
		public TutorialModule()
		{
			RegisterCommand<S.TutorialModule_SetStep>(c => State.CurrentStep = c.step);
			RegisterCommand<S.TutorialModule_NextStep>(c => NextStep());
			RegisterCommand<S.TutorialModule_SetTutorialMissionFinished>(c => State.TutorialMissionFinished = true);
		}

		public TutorialStep CurrentStep
		{
			get { return State.CurrentStep; }
		}

		public bool FirstBattleFinished
		{
			get { return State.FirstBattleFinished; }
		}

		public bool TutorialMissionFinished
		{
			get { return State.TutorialMissionFinished; }
		}

		/// <summary>Marks the first battle after the tutorial mission played (BattleResultsModule).</summary>
		public void SetFirstBattleFinished()
		{
			State.FirstBattleFinished = true;
		}

		private void NextStep()
		{
			if (State.CurrentStep < TutorialStep.Finished)
				State.CurrentStep++;
		}
	}
}
