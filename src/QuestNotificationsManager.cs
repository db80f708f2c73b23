/*
 * Turns quest completion events into queued quest_completed notifications. It subscribes in Awake
 * and unsubscribes in OnDestroy, and the completion amount passed with each event is ignored.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

public class QuestNotificationsManager : MonoBehaviour
{
    [Dependency]
    private DesertWarsQuestsModule _questModule;
    [Dependency]
    private DesertWars.DesertWarsNotificationsManager _notificationsManager;
    [Dependency]
    private DesertWars.DefinitionsContainer _definitions;
	[Dependency]
	private TutorialModule _tutorialModule;
	[Dependency]
	private DesertWars.DesertWarsConfig _config;
	[Dependency]
	private Gui _gui;

    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        _questModule.OnQuestCompletedIncrement.Subscribe(Show);
    }

    void Show(string questId, float completed)
    {
        Show(_definitions.Defs.QuestDefDict[questId]);
    }

    void OnDestroy()
    {
        _questModule.OnQuestCompletedIncrement.Unsubscribe(Show);
    }

    public void Show(QuestDef def)
    {
		// This is the same tutorial gate that ShowNotification applies, so during the tutorial the
		// notification is never queued at all.
		if (_tutorialModule.CurrentStep <= TutorialStep.receive_reward_done && !_config.DisableTutorial)
            return;

        // SkipScreenValidation lets the popup appear outside the menu screens, but the loading,
        // result-screen and time-scale checks still apply.
        _notificationsManager.AddNotification(new S.NotificationContainer {
            Type = NotificationType.quest_completed,
            ContentId = def.Id, SkipScreenValidation = true });
    }
}
