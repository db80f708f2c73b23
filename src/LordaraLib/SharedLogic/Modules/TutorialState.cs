/*
 * The current tutorial step and two completion flags; in a new state both flags are false.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class TutorialState
	{
		public TutorialStep CurrentStep;
		public bool FirstBattleFinished;
		public bool TutorialMissionFinished;
	}
}
