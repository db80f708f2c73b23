/*
 * Serializable QuestState deriving from DesertWars.Shared.QuestState. The fields it declares are
 * keyed by their names.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class QuestState : global::DesertWars.Shared.QuestState
	{
		public string Id;
		public float Completed;
		/// <summary>Ticks: when the cooldown started.</summary>
		public long Timestamp;
		public bool RevenueUsed;
	}
}
