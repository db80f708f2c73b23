/*
 * Returns the player from a match to the main menu by building a TaskQueue and running it. The
 * queue shows a loading screen, pauses briefly and hides the battle screens. It then disconnects
 * from Photon, unloads the game scene, loads the menu background and shows the menu screens. It
 * can show battle results before the loading screen is hidden. When the queue finishes, the switch
 * flag is cleared and the tutorial or quest state decides whether to advance the tutorial or open
 * a quest popup.
 */
using DarkTonic.MasterAudio;
using DesertWars;
using LordaraLib.SimpleSettings;
using LordaraLib.SharedLogic.LogicSubsystem;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.TaskQueueLib;
using LordaraLib.UI;
using LordaraLib.Utils;
using UnityEngine;
using UnityEngine.Audio;
using UnityDI;
using UnityEngine.SceneManagement;

namespace DesertWars
{
    public class MenuInitializer : MonoBehaviour
    {
        [Dependency] private TutorialModule _tutorialModule;
        [Dependency] private DesertWarsQuestsModule _questsModule;
        [Dependency] private Gui _gui;
        [Dependency] private DesertWarsConfig _config;
        
        private TaskQueue _taskQueue;
        /// <summary>
        /// Set when a switch starts and cleared only in the queue's completion callback, so
        /// repeated calls are ignored until the whole queue has finished.
        /// </summary>
        private bool _isSwitching;

        private void Awake()
        {
            // Fills the [Dependency] fields, which the completion callback reads.
            ContainerHolder.Container.BuildUp(this);
        }

        public void GotoMainMenu(bool showResults)
        {
            if (_isSwitching)
                return;
            
            Scene scene = SceneManager.GetActiveScene();
            // Already in the menu scene, so there is no match to leave.
            if (scene.name == SceneNames.Menu)
                return;
            
            _isSwitching = true;
            _taskQueue = new TaskQueue();
            
            // The same instance is handed to the loading-screen task and then queued later as its
            // own step, after the game scene is unloaded.
            TaskLoadScene loadScene = new TaskLoadScene("main_menu_bg_new", false, false);
            
            _taskQueue.AddTask(new TaskShowLoadingScreen(loadScene, "Garage"));
            _taskQueue.AddTask(new TaskWaitForSeconds(0.70000005f));
            _taskQueue.AddTask(new TaskHideScreen<HUD>());
            _taskQueue.AddTask(new TaskHideScreen<MatchStatisticScreen>());
            _taskQueue.AddTask(new TaskHideScreen<RespawnScreen>());
            _taskQueue.AddTask(new TaskDisconnectPhoton());
            _taskQueue.AddTask(new TaskUnloadGameScene());
            _taskQueue.AddTask(loadScene);
            _taskQueue.AddTask(new TaskSetVisibilityByTag(true, "Garage"));
            _taskQueue.AddTask(new TaskSetVisibilityByTag(true, "MenuBg"));
            _taskQueue.AddTask(new TaskShowScreen<MainMenuScreen>());
            _taskQueue.AddTask(new TaskShowScreen<PlayerStatsOverlay>(GuiScreenType.Overlay));
            
            // Results are shown while the loading screen still covers the menu, and before it is
            // hidden.
            if (showResults)
                _taskQueue.AddTask(new TaskShowBattleResults());
            
            _taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());

            _taskQueue.OnQueueComplete = () =>
            {
                _isSwitching = false;
                // At the info-text tutorial step, the menu cars are loaded and the tutorial
                // advances. The early return skips the quest popup.
                if (!_config.DisableTutorial && _tutorialModule.CurrentStep == TutorialStep.OnlyInfoText) 
                {
                    Initializer.Instance.LoadMenuCarsAndStuff();
                    SharedLogicCommand.TutorialModule.NextStep();
                    return;
                }
                
                if (_tutorialModule.CurrentStep == TutorialStep.DailyQuestsTutorial) 
                {
                    if (_questsModule.AnyCompletedQuests || _questsModule.AnyCompletedCareerQuests || _questsModule.AnyCompleteSteps)
                    {
                        var questScreen = _gui.Show<QuestScreen>(GuiScreenType.Popup, false);
                        // Career goals take priority. The combat missions tab opens only when the
                        // only finished items are regular quests.
                        if(_questsModule.AnyCompletedCareerQuests || _questsModule.AnyCompleteSteps) {
                            questScreen.ShowCareerGoals();
                        } else {
                            questScreen.ShowCombatMissions();
                        }
                    }
                }
            };
            
            _taskQueue.RunQueue();
        }
    }
}
