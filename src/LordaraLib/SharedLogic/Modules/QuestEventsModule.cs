using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>Brings the quests up to date with the player (UpdateEvent, sent when the quest page opens).</summary>
	public class QuestEventsModule : SharedLogicModule<QuestEventsState>
	{
		public QuestEventsModule()
		{
			RegisterCommand<QuestEventsModule_UpdateEvent>(c => GetModule<DesertWarsQuestsModule>().UpdateQuests());
		}
	}
}
