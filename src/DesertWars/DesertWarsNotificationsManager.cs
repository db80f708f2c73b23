/*
 * Shows pending notifications as popups, polling once a second and also right after each
 * notification is added. AddNotification wraps a type, content id and amount in a container, waits
 * one frame, adds it through the shared-logic command path and then tries to show it.
 * ShowNotification reads the next notification from the injected module. It returns early while
 * the tutorial is unfinished or while the scene, the screens, the loading state or the time scale
 * forbid a popup, which leaves the notification pending for the next attempt. Otherwise it opens
 * the popup for that type and removes the notification.
 */
using SharedLogicClient = LordaraLib.SharedLogicClient;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars
{
    public class DesertWarsNotificationsManager : MonoBehaviour
    {
		[Dependency]
		private TutorialModule _tutorialModule;
		[Dependency]
		private DesertWarsConfig _config;

        [Dependency]
        private Dictionary<string, RevenueDef> _revenueDefDict;
        [Dependency]
        private Dictionary<string, LeaderboardLeague> _leaderboardLeagues;
        [Dependency]
        private DesertWarsLeaderboardModule _leaderboardLeagueModule;
        [Dependency]
        private Gui _gui;
        [Dependency]
        private NotificationModule _notificationModule;
        [Dependency]
        private Definitions _definitions;
        [Dependency]
        private LordaraLib.Localization.LocalizationData _localizationData;
        [Dependency]
        private Rarity _rarity;
		
		Coroutine _checkNotificationsCoroutine;
        
        void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            
            StartCoroutine(CheckNewNotifications());
        }

        /// <summary>
        /// Loops for as long as the component's coroutines keep running. WaitForSecondsRealtime
        /// ignores Time.timeScale, so polling goes on while the game is paused, even though
        /// ShowNotification itself waits for a time scale of 1.
        /// </summary>
        IEnumerator CheckNewNotifications()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(1);

                TryShowNotifications();
            }
        }
        public void AddNotification(NotificationType notificationType, string contentId = null, int contentAmount = 0)
        {
            AddNotification(new S.NotificationContainer { Type = notificationType, ContentId = contentId, ContentAmount = contentAmount });
        }
        public void AddNotification(S.NotificationContainer notification)
        {
            StartCoroutine(AddNotificationRoutine(notification));
        }
        IEnumerator AddNotificationRoutine(S.NotificationContainer notification)
        {
            // Waiting one frame means the notification is added on the next frame rather than
            // inside the caller's frame. The TryShowNotifications call after it avoids waiting up
            // to a second for the next poll.
            yield return null;

            SharedLogicClient.SharedLogicCommand.NotificationModule.AddNotification(notification);

            TryShowNotifications();
        }

        void TryShowNotifications()
        {
            ShowNotification();
        }

        private void ShowNotification()
        {
            // With nothing pending, the method returns before the tutorial check or any screen
            // check.
            if (_notificationModule.GetNotificationCount() == 0) return;

            S.NotificationContainer notification = _notificationModule.GetNotification();

            // Notifications are held while the tutorial step is at or before receive_reward_done,
            // unless the config disables the tutorial. Returning here leaves the notification
            // pending.
            if (_tutorialModule.CurrentStep <= TutorialStep.receive_reward_done && !_config.DisableTutorial)
                return;

            Component topScreen = _gui.TopScreen;

            // These stricter checks apply only to notifications without SkipScreenValidation. They
            // require the menu scene, no visible dialog, and a top screen that is either null or
            // one of the three listed screen types.
            if (!notification.SkipScreenValidation)
            {
                Scene currentScene = SceneManager.GetActiveScene();

                if (currentScene.name != SceneNames.Menu)
                    return;

                if (_gui.AnyVisibleDialog)
                    return;

                bool validTopScreen = true;

                if (topScreen != null)
                {
                    System.Type type = topScreen.GetType();
                    validTopScreen = (type == typeof(MainMenuScreen) || type == typeof(CarSelectScreen) || type == typeof(WeaponSelectScreen));
                }

                if (!validTopScreen)
                    return;
            }

            // The checks from here on also apply to notifications that skip screen validation. A
            // loading GUI, a victory, defeat or loading top screen, or a non-default time scale
            // still defers them.
            if (_gui.IsLoading)
                return;

            if (topScreen != null)
            {
                System.Type type = topScreen.GetType();
                if (type == typeof(VictoryScreen) ||
                    type == typeof(DefeatScreen) ||
                    type == typeof(LoadingScreen))
                    return;
            }

            // This is an exact comparison, so any paused or slowed time scale, such as 0 or 0.5,
            // keeps the notification pending.
            if (Time.timeScale != 1)
                return;
            switch (notification.Type)
            {
                case NotificationType.upgrade_completed:
                    UpgradeCompletedNotification(notification);
                    break;
                case NotificationType.leaderboard_reward:
                    NextLeagueNotification(notification);
                    break;
                case NotificationType.quest_completed:
                    QuestCompletedNotification(notification);
                    break;
                case NotificationType.experience_levelup:
                    LevelupNotification(notification);
                    break;
                default:
                    Debug.LogError("NotificationManager can't process type: " + notification.Type);
                    break;
            }

            // Removal follows every dispatch, including the default branch, which only logs. An
            // unhandled type is therefore logged once and dropped instead of being retried each
            // second.
            SharedLogicClient.SharedLogicCommand.NotificationModule.RemoveNotification();
        }
        /// <summary>
        /// ContentId must be a key in the league dictionary. The popup receives the next league's
        /// id together with the in-game and real reward amounts from the current league's revenue
        /// definition.
        /// </summary>
        private void NextLeagueNotification(S.NotificationContainer container)
        {
            LeaderboardLeague currentLeague = _leaderboardLeagues[container.ContentId];

            var screen = _gui.Show<LeaderboardRewardScreen>(GuiScreenType.CenterPopup);
            var revenueDef = _revenueDefDict[currentLeague.RevenueId];
            screen.Setup(_leaderboardLeagueModule.GetNextLeague(currentLeague).Id, revenueDef.Ingame, revenueDef.Real);
        }
        private void UpgradeCompletedNotification(S.NotificationContainer container)
        {
            // If an UpgradeScreen is already the top dialog, nothing is shown. ShowNotification
            // still removes the notification afterwards, so it is not shown later.
            if(_gui.TopDialog != null && _gui.TopDialog.GetType() == typeof(UpgradeScreen))
                return;

            // The same id is searched in both the car and the weapon upgrade lists. Each list that
            // matches opens its own popup, and an id found in neither list shows nothing.
            var carUpgradeDef = _definitions.CarUpgradeDefs.FirstOrDefault(x => x.Id == container.ContentId);
            if (carUpgradeDef != null)
            {
                var theScreen = _gui.Show<UpgradeScreen>(GuiScreenType.CenterPopup);
                theScreen.ShowUpgrade(new UpgradeInfo(carUpgradeDef), _definitions.CarUpgradeDefs);
                theScreen.ShowUpgradeCompleted();
            }
            var weaponUpgradeDef = _definitions.WeaponUpgradeDefs.FirstOrDefault(x => x.Id == container.ContentId);
            if (weaponUpgradeDef != null)
            {
                var theScreen = _gui.Show<UpgradeScreen>(GuiScreenType.CenterPopup);
                theScreen.ShowUpgrade(new UpgradeInfo(weaponUpgradeDef), _definitions.WeaponUpgradeDefs);
                theScreen.ShowUpgradeCompleted();
            }
        }

        /// <summary>
        /// Quest popups use their own QuestCompletePopup screen type rather than CenterPopup.
        /// </summary>
        private void QuestCompletedNotification(S.NotificationContainer container)
        {
            var screen = _gui.Show<QuestPopup>(GuiScreenType.QuestCompletePopup);
            screen.Show(_definitions.QuestDefDict[container.ContentId]);
        }

        private void LevelupNotification(S.NotificationContainer container)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id. ContentAmount
            // is passed to the level-up screen unchanged.
            ExperienceDef def = _definitions.ExperienceDefDict[container.ContentId];
            var screen = _gui.Show<LevelupScreen>(GuiScreenType.CenterPopup);
            screen.Setup(def, container.ContentAmount);
        }
    }
}
