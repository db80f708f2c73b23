/*
 * Command pairing a questType string with an integer amount, each keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsQuestsModule_IncrementQuestByType
	{
		public string questType;
		public int amount;
	}
}
