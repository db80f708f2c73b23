/*
 * Builds the quest window, its daily quest row and the reward popup as prefabs for Engine. The
 * daily page loads QuestPageItem back by name, so that prefab's registered name must match. The
 * career page builds a step template holding a quest template, wires both, and deactivates each
 * once it is wired. QuestTab then links each tab to its page through the page's CanvasGroup.
 */
using System;
using DesertWars;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Host
	{
		/// <summary>
		/// The quest window: its two tabs (daily quests, career) over their pages, the career's step and quest-row
		/// templates kept as inactive children, the daily row a prefab of its own; the reward popup's two reward slots.
		/// </summary>
		static void RegisterQuestPrefabs()
		{
			Engine.RegisterPrefab("QuestPageItem", () =>
			{
				var item = Screen<QuestPageItem>();
				var rewards = new TextMeshProUGUI[3];
				for (int i = 0; i < rewards.Length; i++)
					rewards[i] = Child(Child(item, "Reward" + i), "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
				Set(item.GetComponent<QuestPageItem>(), "_rewards", rewards);
				return item;
			});
			Engine.RegisterPrefab("QuestScreen", () =>
			{
				var screen = Screen<QuestScreen>();
				var daily = Child(screen, "QuestPage", typeof(CanvasGroup), typeof(QuestPage));
				Set(daily.GetComponent<QuestPage>(), "_questContainer", Child(daily, "Quests").transform);
				Set(daily.GetComponent<QuestPage>(), "_questPrefab", Resources.Load<QuestPageItem>("QuestPageItem"));

				var career = Child(screen, "CareerPage", typeof(CanvasGroup), typeof(CareerPage));
				var steps = Child(career, "Steps", typeof(RectTransform), typeof(HorizontalLayoutGroup));
				var step = Child(career, "Step", typeof(RectTransform), typeof(CareerStepItem));
				Set(career.GetComponent<CareerPage>(), "_stepsContainer", steps.GetComponent<RectTransform>());
				Set(step.GetComponent<CareerStepItem>(), "_questsContainer", Child(step, "Quests", typeof(RectTransform)).GetComponent<RectTransform>());
				var quest = Child(step, "Quest", typeof(CareerStepQuestItem));
				// The quest template goes inactive before it is handed to the step.
				quest.SetActive(false);
				Set(step.GetComponent<CareerStepItem>(), "_questPrefab", quest.GetComponent<CareerStepQuestItem>());
				Set(career.GetComponent<CareerPage>(), "_stepPrefab", step.GetComponent<CareerStepItem>());
				// The step goes inactive only after its container and quest template are set.
				step.SetActive(false);

				// Tabs are ordered daily then career. Each reads its page's CanvasGroup, which is
				// why both pages carry one.
				screen.GetComponent<QuestScreen>().tabs = new[] { QuestTab(screen, "DailyTab", daily), QuestTab(screen, "CareerTab", career) };
				return screen;
			});
			Engine.RegisterPrefab("QuestRewardPopupScreen", () =>
			{
				var popup = Screen<QuestRewardPopupScreen>();
				// Two reward slots, Money first and Card second.
				Set(popup.GetComponent<QuestRewardPopupScreen>(), "_rewards", new[] { Child(popup, "Money"), Child(popup, "Card") });
				return popup;
			});
		}

		static TabElement QuestTab(GameObject screen, string name, GameObject page)
		{
			var tab = Child(screen, name, typeof(TabElement)).GetComponent<TabElement>();
			// The tab holds the page's CanvasGroup, not the page object.
			Set(tab, "_canvasGroup", page.GetComponent<CanvasGroup>());
			return tab;
		}
	}
}
