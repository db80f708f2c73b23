/*
 * Command pairing a questId with an integer amount, each keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsQuestsModule_DebugIncrementQuestById
	{
		public string questId;
		public int amount;
	}
}
