/*
 * Command naming the stepId whose reward is being claimed, keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsQuestsModule_ClaimStepReward
	{
		public string stepId;
	}
}
