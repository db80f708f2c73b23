/*
 * Command naming a questId together with a doubled flag, both keyed by their field names.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsQuestsModule_ClaimQuestReward
	{
		public string questId;
		public bool doubled;
	}
}
