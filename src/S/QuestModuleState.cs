using System.Collections.Generic;
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class QuestModuleState
	{
		/// <summary>The regular quests in their slots, then every career quest.</summary>
		public List<QuestState> Quests = new List<QuestState>();
		/// <summary>The career steps reached, in order.</summary>
		public List<CareerStepState> CareerSteps = new List<CareerStepState>();
		/// <summary>Ticks: the last reroll.</summary>
		public long RerollTime;
	}
}
