using System.Linq;
using System.Reflection;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using TMPro;
using UnityEngine;

namespace DesertWars.Tests.Quests
{
	/// <summary>The quest window as the player reaches it: the main menu's quest button, then the window's own buttons.</summary>
	public abstract class QuestTest : GameTest
	{
		protected static DesertWarsQuestsModule Quests { get { return Resolve<DesertWarsQuestsModule>(); } }
		protected static MoneyModule Money { get { return Resolve<MoneyModule>(); } }

		protected QuestScreen OpenQuests()
		{
			Object.FindObjectOfType<MainMenuScreen>().OpenQuests();
			Frames(2);
			return Gui.Get<QuestScreen>();
		}

		protected void CloseQuests()
		{
			Gui.GoBack();
			Frames(1);
		}

		/// <summary>The daily quest rows shown, in their order.</summary>
		protected static QuestPageItem[] Rows { get { return Gui.Get<QuestScreen>().GetComponentsInChildren<QuestPageItem>(); } }

		protected static QuestPageItem Row(string questId) { return Rows.Single(r => r.QuestDef.Id == questId); }

		/// <summary>Progresses the quest by the debug path's command.</summary>
		protected void Progress(string questId, int amount)
		{
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(questId, amount);
			Frames(1);
		}

		/// <summary>The quest of the first daily row of the type (the slots hold quests of each type).</summary>
		protected static QuestDef QuestOf(string questType) { return Rows.First(r => r.QuestDef.QuestType == questType).QuestDef; }

		/// <summary>The soft money the quest gives.</summary>
		protected static int Soft(QuestDef def) { return Resolve<Definitions>().ChestsRewardDefDict[def.RevenueId].Amount; }

		/// <summary>Progresses the quest to its amount.</summary>
		protected void Complete(string questId) { Progress(questId, Resolve<Definitions>().QuestDefDict[questId].Amount); }

		/// <summary>Taps the button, then runs a frame (the old rows of a rebuilt list go at its end).</summary>
		protected void Press(object screen, string button)
		{
			Part<UnityEngine.UI.Button>(screen, button).onClick.Invoke();
			Frames(1);
		}

	}
}
