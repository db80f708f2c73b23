/*
 * Completes finished upgrades in the background and announces them. Start is a coroutine: it
 * injects dependencies and subscribes to finished-upgrade events. Then, once per second, it checks
 * three conditions: the player is in the main menu, an upgrade is in progress, and that upgrade is
 * complete at the shared clock's time. When all three hold, it sends the command to use the ready
 * upgrade. Each finished event plays a sound and queues a notification keyed by the upgrade
 * definition's id.
 */
using DarkTonic.MasterAudio;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using System.Collections;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class UpgradesModuleUpdater : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;
        [Dependency]
        private UpgradesModule _upgradesModule;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private DesertWarsNotificationsManager _notificationsManager;

        private IEnumerator Start()
        {
            ContainerHolder.Container.BuildUp(this);
            _upgradesModule.OnUpgradeFinished.Subscribe(OnUpgradeFinished);

            while (true)
            {
                // Realtime waiting ignores Time.timeScale. The loop runs until the coroutine stops
                // with the object.
                yield return new WaitForSecondsRealtime(1); // Check every second
                if (!SceneManagerExtensions.IsInMainMenu)
                    continue;

                if (!_upgradesModule.CurrentUpgrade.HasValue)
                    continue;

                if (!_upgradesModule.IsUpgradeCompleted(_sharedTime.Now))
                    continue;

                // If the module still reports the upgrade as current, this command is sent again
                // on the next one-second check.
                SharedLogicCommand.UpgradesModule.UseReadyUpgrade();
            }
        }

        private void OnDestroy()
        {
            _upgradesModule.OnUpgradeFinished.Unsubscribe(OnUpgradeFinished);
        }

        private void OnUpgradeFinished(UpgradeInfo upgradeInfo)
        {
            MasterAudio.PlaySound("Upgrade");
            _notificationsManager.AddNotification(NotificationType.AttributeUpgrade, upgradeInfo.Def.Id);
        }
    }
}
