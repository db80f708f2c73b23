/*
 * Command naming the questId to reroll, serialized under the key questId.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsQuestsModule_RerollQuest
	{
		public string questId;
	}
}
