/*
 * Defines the tasks that a TaskQueue runs to start the game, load battle scenes and prepare debug
 * battles. Each task does its work in Run and calls OnComplete(this) so the queue can move on; the
 * scene loaders do this from a coroutine started on the injected UpdateProvider. LevelInitializer
 * picks a scene and queues the steps in order: hide the menu screens, show the loading screen,
 * load and activate the scene, hide the garage and menu background, wait for the player to spawn,
 * and hide the loading screen. TaskDebugUpdateDefs can replace the upgrade definitions from JSON
 * files and fills static player and enemy team lists from a preset chosen on the command line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using LordaraLib;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.TaskQueueLib;
using LordaraLib.UI;
using LordaraLib.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace DesertWars
{
    /// <summary>
    /// Prepares a debug battle from files in the working directory. Any error is written to the
    /// results file, which is then started as a process before the application quits.
    /// </summary>
    public class TaskDebugUpdateDefs : Task
    {
        [Dependency]
        private Definitions _defs;

		public static int playerTeamCount = 0;
		public static List<CarState> playerTeam = new List<CarState>();
		public static int enemyTeamCount = 0;
		public static List<CarState> enemyTeam = new List<CarState>();

        public static int runCount = 0;
        /// <summary>
        /// Defaults to 1 and is replaced by command-line argument index 4. GetCommandLineArgs puts
        /// the executable path at index 0.
        /// </summary>
        public static int maxRuns = 1;
        /// <summary>
        /// Selects a line of presets.txt and is read from command-line argument index 3. It also
        /// names the results file.
        /// </summary>
        public static int presetId = 0;
        public static string resultsFile = string.Empty;
        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);

            //читаем апгрейды машин
            if (File.Exists("./CarUpgrades.json"))
            {
                string text = File.ReadAllText("./CarUpgrades.json");
                _defs.CarUpgradeDefs = JsonConvert.DeserializeObject<List<CarUpgradeDef>>(text);
            }
            //читаем апгрейды оружия
            if (File.Exists("./WeaponUpgrades.json"))
            {
                string text = File.ReadAllText("./WeaponUpgrades.json");
                _defs.WeaponUpgradeDefs = JsonConvert.DeserializeObject<List<WeaponUpgradeDef>>(text);
            }
            // This is called whether or not either JSON file existed. The upgrade dictionary
            // lookups below run only after it.
            _defs.OnAfterDeserialize();

            // With the arguments "game.exe a b 2 10" the length is 5, so maxRuns becomes 10,
            // presetId becomes 2 and resultsFile becomes "results_preset_2.txt". With fewer than
            // four arguments both keep their current values.
            string[] args = System.Environment.GetCommandLineArgs();
            if(args.Length >= 5)
                maxRuns = int.Parse(args[4]);
            if(args.Length >= 4)
                presetId = int.Parse(args[3]);
            resultsFile = "results_preset_" + presetId + ".txt";

            //читаем пресеты команд
            string[] presets = null;
            if (File.Exists("./presets.txt"))
            {
                presets = File.ReadAllLines("./presets.txt");
            }
            else
            {
                File.WriteAllText(resultsFile, "Отсутствует presets.txt");
                System.Diagnostics.Process.Start(resultsFile);
                // Application.Quit does not stop this method, so each error report returns after
                // it.
                Application.Quit();
                return;
            }

            // Split with no arguments splits on whitespace. A valid line holds six car-and-weapon
            // upgrade pairs: car i sits at token 2i and its weapon at token 2i+1. The message
            // reports the token count halved, so 10 tokens are reported as 5.
            string[] presetTokens = presets[presetId].Split();
            if (presetTokens.Length != 12)
            {
                File.WriteAllText(resultsFile, "Пресет №" + presetId + " содержит неправильное количество тачек (" + ((presetTokens.Length)/2f) + " вместо 6)");
                System.Diagnostics.Process.Start(resultsFile);
                Application.Quit();
                return;
            }
			playerTeam.Clear();
			for (int i = 0; i < 3; i++)
			{
				string carUpgrade = presetTokens[i*2];
				if (!_defs.CarUpgradeDefDict.ContainsKey(carUpgrade))
				{
					File.WriteAllText(resultsFile, "Несуществующий апгрейд машины №" + i + " (" + carUpgrade + ") в пресете №" + presetId);
					System.Diagnostics.Process.Start(resultsFile);
					Application.Quit();
					return;
				}
				// Each CarState stores both upgrade ids from the preset and the item ids those
				// upgrades point to.
				var carId = _defs.CarUpgradeDefDict[carUpgrade].ItemId;

				string weaponUpgrade = presetTokens[i*2 + 1];
				if (!_defs.WeaponUpgradeDefDict.ContainsKey(weaponUpgrade))
				{
					File.WriteAllText(resultsFile, "Несуществующий апгрейд оружия №" + i + " (" + weaponUpgrade + ") в пресете №" + presetId);
					System.Diagnostics.Process.Start(resultsFile);
					Application.Quit();
					return;
				}
				var weaponId = _defs.WeaponUpgradeDefDict[weaponUpgrade].ItemId;

				playerTeam.Add(new CarState{CarId = carId, UpgradeId = carUpgrade, MainWeaponId = weaponId, MainWeaponUpgradeId = weaponUpgrade});
			}
			enemyTeam.Clear();
			// Cars 3 to 5 read tokens 6 to 11, and error messages number them 3 to 5 as well.
			for (int i = 3; i < 6; i++)
			{
				string carUpgrade = presetTokens[i*2];
				if (!_defs.CarUpgradeDefDict.ContainsKey(carUpgrade))
				{
					File.WriteAllText(resultsFile, "Несуществующий апгрейд машины №" + i + " (" + carUpgrade + ") в пресете №" + presetId);
					System.Diagnostics.Process.Start(resultsFile);
					Application.Quit();
					return;
				}
				var carId = _defs.CarUpgradeDefDict[carUpgrade].ItemId;

				string weaponUpgrade = presetTokens[i*2 + 1];
				if (!_defs.WeaponUpgradeDefDict.ContainsKey(weaponUpgrade))
				{
					File.WriteAllText(resultsFile, "Несуществующий апгрейд оружия №" + i + " (" + weaponUpgrade + ") в пресете №" + presetId);
					System.Diagnostics.Process.Start(resultsFile);
					Application.Quit();
					return;
				}
				var weaponId = _defs.WeaponUpgradeDefDict[weaponUpgrade].ItemId;

				enemyTeam.Add(new CarState{CarId = carId, UpgradeId = carUpgrade, MainWeaponId = weaponId, MainWeaponUpgradeId = weaponUpgrade});
			}

			// On success the results file is truncated, so no error text is left behind from this
			// or an earlier run.
			File.WriteAllText(resultsFile, string.Empty);

			// OnComplete is reached only when the whole preset is valid. Every error path quits
			// without completing the task.
			OnComplete(this);
        }
    }

    public class TaskInitDebugMenu : Task
    {
        private static BotGenerator _botGenerator;

        public override void Run()
        {
			// Finishes at once and does no other work.
			OnComplete(this);
        }

        private static int _tier = -1;
    }


    /// <summary>
    /// Chooses a battle scene and runs the task queue that moves from the menu into it.
    /// </summary>
    public class LevelInitializer : MonoBehaviour
    {
        /// <summary>
        /// Length of one slot in the time-based scene rotation used by GetCurrentSceneName.
        /// </summary>
        public const double MatchmakingPeriodInMinutes = 3;

        [Dependency]
        private DesertWarsQuestsModule _questModule;
        [Dependency]
        private WeaponsModule _weaponsModule;
        [Dependency]
        private CarsModule _carsModule;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private ExperienceModule _expModule;

        private TaskQueue taskQueue;
        private string _currentLevel;
        private bool pickerOpen;


        void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void LoadLevel()
        {
            // New players cycle through the scenes by wins, advancing one scene every two wins.
            // With 4 scenes and 5 wins, 5/2 = 2 and 2 % 4 = 2.
            if(_expModule.IsNoob)
                LoadLevel(SceneNames.Scenes[(_expModule.MatchesWon / 2) % SceneNames.Scenes.Length]);
            else
                LoadLevel(GetCurrentSceneName(_sharedTime.Now));
        }
        /// <summary>
        /// Turns a time into a scene by counting 3-minute periods since a fixed epoch. Callers
        /// passing the same time therefore get the same scene. For example, 7 minutes after the
        /// epoch gives 2.33 periods; with 3 scenes, 2.33 % 3 = 2.33, which truncates to index 2. At
        /// 9.5 minutes the value is 3.17 % 3 = 0.17, which gives index 0.
        /// </summary>
        public static string GetCurrentSceneName(DateTime now)
        {
            var startDateTime = new DateTime(1985, 6, 25);
            TimeSpan timeDiff = now - startDateTime;
            double diffInMinutes = timeDiff.TotalMinutes;
            double diffInPeriods = diffInMinutes / MatchmakingPeriodInMinutes;
            int sceneIndex = (int)(diffInPeriods % SceneNames.Scenes.Length);
            return SceneNames.Scenes[sceneIndex];
        }

        public void LoadLevel(string levelName)
        {
            _currentLevel = levelName;

            // Each call builds a new queue and stores it in the field, which refers only to the
            // latest one.
            taskQueue = new TaskQueue();

            taskQueue.AddTask(new TaskHideScreen<PlayerStatsOverlay>());
            taskQueue.AddTask(new TaskHideScreen<MainMenuScreen>());
            taskQueue.AddTask(new TaskHideScreen<SettingsScreen>());
            taskQueue.AddTask(new TaskHideScreen<SetupCarScreen>());
            taskQueue.AddTask(new TaskHideScreen<QuestScreen>());
            taskQueue.AddTask(new TaskHideScreen<DesertWarsLeaderboard>());
			taskQueue.AddTask(new TaskHideScreen<PremiumShopScreen>());
            taskQueue.AddTask(new TaskCloseScreen<ChatScreen>());
            // The load task is created first because TaskShowLoadingScreen receives this same
            // instance, and the instance is then queued to run next.
            var taskLoadScene = new TaskLoadScene(levelName, true);
            taskQueue.AddTask(new TaskShowLoadingScreen(taskLoadScene, levelName));
            taskQueue.AddTask(taskLoadScene);
            taskQueue.AddTask(new TaskSetVisibilityByTag(false, "Garage"));
            taskQueue.AddTask(new TaskSetVisibilityByTag(false, "MenuBg"));
            // The loading screen is hidden only after the player has spawned, not as soon as the
            // scene has loaded.
            taskQueue.AddTask(new TaskWaitForPlayerSpawn());
            taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());

            taskQueue.OnQueueComplete = () => {
            };
            taskQueue.RunQueue();
        }

        /// <summary>
        /// Unlike LoadLevel, this passes reload = true so the scene is unloaded and loaded fresh.
        /// It does not hide the menu screens or close chat, and it does not update _currentLevel.
        /// </summary>
        public void ReloadLevel(string levelName)
        {
            taskQueue = new TaskQueue();

            var taskLoadScene = new TaskLoadScene(levelName, true, true);
            taskQueue.AddTask(new TaskShowLoadingScreen(taskLoadScene, levelName));
            taskQueue.AddTask(taskLoadScene);

            taskQueue.AddTask(new TaskSetVisibilityByTag(false, "Garage"));
            taskQueue.AddTask(new TaskSetVisibilityByTag(false, "MenuBg"));
            taskQueue.AddTask(new TaskWaitForPlayerSpawn());
            taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());

            taskQueue.OnQueueComplete = () => {
            };
            taskQueue.RunQueue();
        }
    }

    public class TaskCloseScreen<T> : Task where T : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;

        public override void Run()
        {
            // Dependencies are injected when the task runs, not when it is constructed. The task
            // completes synchronously.
            ContainerHolder.Container.BuildUp(this);
            _gui.Close<T>();
            OnComplete(this);
        }
    }

    public class TaskHideScreen<T> : Task where T : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;

        /// <summary>
        /// Injects dependencies when it runs, hides the screen of type T, and completes in the same
        /// call.
        /// </summary>
        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            _gui.Hide<T>(false);
            OnComplete(this);
        }
    }

    public class TaskLoadScene : Task
    {
        [Dependency]
        private UpdateProvider _updateProvider;
        [Dependency]
        private Gui _gui;

        private string _levelName;
        private bool _setActive;
        private bool _reload;

        /// <summary>
        /// The loading screen reads this through the closure set in LoadScene. It rises from 0 to 1
        /// as the async load progresses.
        /// </summary>
        public float progress = 0;

        public TaskLoadScene(string levelName, bool setActive, bool reload = false)
        {
            _levelName = levelName;
            _setActive = setActive;
            _reload = reload;
        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);

            // Run returns before loading finishes. Completion is reported from the end of the
            // coroutine.
            _updateProvider.StartCoroutine(LoadScene());
        }

        IEnumerator LoadScene()
        {
            var loadingScreen = _gui.Get<LoadingScreen>();
            loadingScreen.GetProgress = () => { return progress; };

            // Unloading first makes the isLoaded check below fail, so a reload always runs a new
            // async load.
            if (_reload)
                SceneManager.UnloadScene(_levelName);

            Scene scene = SceneManager.GetSceneByName(_levelName);
            // If the scene is already loaded, the async load is skipped and progress goes straight
            // to 1.
            if (!scene.isLoaded)
            {
                var loadOperation = SceneManager.LoadSceneAsync(_levelName, LoadSceneMode.Additive);
                while (!loadOperation.isDone)
                {
                    yield return null;
					progress = loadOperation.progress;
                }
            }
			// The loop exits on isDone without reading progress again, so progress is set to 1
			// here.
			progress = 1;

            if (_setActive)
            {
                // The handle obtained before loading was taken while the scene was not loaded, so
                // it is looked up again before SetActiveScene.
                scene = SceneManager.GetSceneByName(_levelName);
                SceneManager.SetActiveScene(scene);
            }

            OnComplete(this);
        }
    }

    /// <summary>
    /// Chooses the start-up scene from the tutorial state: the tutorial mission first, then the
    /// first team deathmatch, and the menu background once both are finished or when the tutorial
    /// is disabled.
    /// </summary>
    public class TaskPickLevel : Task
    {
        [Dependency]
        private UpdateProvider _updateProvider;
        [Dependency]
        private Gui _gui;
        [Dependency]
        private TutorialModule _tutorialModule;
        [Dependency]
        private DesertWarsConfig _config;

        float progress = 0;

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);

            _updateProvider.StartCoroutine(LoadScene());
        }

        IEnumerator LoadScene()
        {
            string levelName = string.Empty;

			if (!_config.DisableTutorial && !_tutorialModule.TutorialMissionFinished)
			{
				levelName = "Desert_Cosmodrome";
				GameModePicker.GameMode = GameMode.TutorialMission;
                SetVisibilityByTag("Garage", false);
			}
			else if (!_config.DisableTutorial && !_tutorialModule.FirstBattleFinished)
			{
				levelName = "Desert_Cosmodrome";
				GameModePicker.GameMode = GameMode.TeamDeathmatch;
                SetVisibilityByTag("Garage", false);
            }
			else
			{
				levelName = "main_menu_bg_new";
			}

            var loadingScreen = _gui.Get<LoadingScreen>();
            loadingScreen.GetProgress = () => { return progress; };

            Scene scene = SceneManager.GetSceneByName(levelName);
            if (!scene.isLoaded)
            {
                var loadOperation = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
                while (!loadOperation.isDone)
                {
                    yield return null;
                    progress = loadOperation.progress;
                }
            }
            progress = 1;

            // Only the battle scene becomes the active scene. The menu background is loaded
            // additively and the active scene is left unchanged.
            if (levelName == "Desert_Cosmodrome")
            {
                scene = SceneManager.GetSceneByName(levelName);
                SceneManager.SetActiveScene(scene);
            }
			
            OnComplete(this);
        }
        /// <summary>
        /// Toggles the children of every tagged object but not the tagged objects themselves.
        /// FindGameObjectsWithTag returns only active objects, so keeping the parents active lets a
        /// later call find them again to restore visibility.
        /// </summary>
        void SetVisibilityByTag(string tag, bool visible)
        {
            var objectsToToggle = GameObject.FindGameObjectsWithTag(tag);
            for (int j = 0; j < objectsToToggle.Length; j++)
            {
                for (int i = 0; i < objectsToToggle[j].transform.childCount; i++)
                {
                    Transform tr = objectsToToggle[j].transform.GetChild(i);
                    tr.gameObject.SetActive(visible);
                }
            }
        }
    }

    public class TaskSetVisibilityByTag : Task
    {
        private string _tag;
        private bool _visible;

        /// <summary>
        /// The argument order is (visible, tag), the reverse of TaskPickLevel.SetVisibilityByTag.
        /// </summary>
        public TaskSetVisibilityByTag(bool visible, string tag)
        {
            _tag = tag;
            _visible = visible;
        }

        public override void Run()
        {
            // Works like TaskPickLevel.SetVisibilityByTag: only the children are toggled, so the
            // tagged parents stay findable. The task completes synchronously.
            var objectsToToggle = GameObject.FindGameObjectsWithTag(_tag);
            for (int j = 0; j < objectsToToggle.Length; j++)
            {
                for (int i = 0; i < objectsToToggle[j].transform.childCount; i++)
                {
                    Transform tr = objectsToToggle[j].transform.GetChild(i);
                    tr.gameObject.SetActive(_visible);
                }
            }

            OnComplete(this);
        }
    }
    public class TaskShowScreen<T> : Task where T : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;

        private GuiScreenType _guiScreenType;

        /// <summary>
        /// Screens open as GuiScreenType.Screen unless another type is passed.
        /// </summary>
        public TaskShowScreen(GuiScreenType guiScreenType = GuiScreenType.Screen)
        {
            _guiScreenType = guiScreenType;
        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            _gui.Show<T>(_guiScreenType, false);
            OnComplete(this);
        }
    }
}
