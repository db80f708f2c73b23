namespace DesertWars.Shared
{
	/// <summary>What the quest texts need of a quest's state; S.QuestState derives from it.</summary>
	public class QuestState
	{
		/// <summary>Localization key of the car or weapon the quest names, or empty.</summary>
		public string AdditionalQuestParameter;
	}
}
