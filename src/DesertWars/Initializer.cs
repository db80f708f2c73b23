using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.TaskQueueLib;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars
{
	/// <summary>
	/// The game's start, in the first scene: builds the container, loads the player's state, picks the first level
	/// and, when that is the menu, sets up the garage and shows the main menu.
	/// </summary>
	public class Initializer : MonoBehaviour
	{
		public static Initializer Instance;

		[Dependency] private CarsModule _carsModule;
		[Dependency] private DesertWarsOffersModule _offersModule;

		private TaskQueue _taskQueue;

		private void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			_taskQueue = new TaskQueue();
			_taskQueue.AddTask(new TaskInitDependencyInjection());
			string[] args = System.Environment.GetCommandLineArgs();
			if (args.Length >= 5 && int.TryParse(args[3], out _) && int.TryParse(args[4], out _))
				_taskQueue.AddTask(new TaskDebugUpdateDefs());
			_taskQueue.AddTask(new TaskLoadSharedLogic());
			_taskQueue.AddTask(new TaskShowScreen<LoadingScreen>(GuiScreenType.Overlay));
			_taskQueue.AddTask(new TaskPickLevel());
			_taskQueue.OnQueueComplete = OnLevelPicked;
			_taskQueue.RunQueue();
		}

		/// <summary>
		/// A battle (the tutorial mission, the first battle) leaves its own scene active and runs from there; the menu
		/// background loads beside "Main", which stays active.
		/// </summary>
		private void OnLevelPicked()
		{
			ContainerHolder.Container.Resolve<QuestNotificationsManager>();
			_taskQueue = new TaskQueue();
			if (SceneManager.GetActiveScene().name == SceneNames.Menu)
			{
				LoadMenuCarsAndStuff();
				_taskQueue.AddTask(new TaskShowScreen<MainMenuScreen>());
				_taskQueue.AddTask(new TaskShowScreen<PlayerStatsOverlay>(GuiScreenType.Overlay));
			}
			else
				SceneManager.sceneLoaded += OnMenuLoaded;
			_taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());
			_taskQueue.OnQueueComplete = () => Debug.Log("Initializer: done");
			_taskQueue.RunQueue();
		}

		/// <summary>A player who starts in a battle meets the garage when the menu background first loads.</summary>
		private void OnMenuLoaded(Scene scene, LoadSceneMode mode)
		{
			if (scene.name != "main_menu_bg_new")
				return;
			SceneManager.sceneLoaded -= OnMenuLoaded;
			LoadMenuCarsAndStuff();
		}

		/// <summary>
		/// Puts the player's active car on the garage and the current offer's car on its slot, as menu cars.
		/// </summary>
		public void LoadMenuCarsAndStuff()
		{
			ContainerHolder.Container.BuildUp(this);
			var car = SpawnMenuCar(ContainerHolder.Container.Resolve<Transform>("Garage"), _carsModule.ActiveCarClone);
			SetupCarScreen.GarageCar = car;
			SetupCarScreen.CurrentCar = car;

			var offer = _offersModule.GetCurrentOffer(OfferType.PackageOffer);
			if (offer == null)
				return;
			var rewards = new List<ChestsRewardDef>();
			_offersModule.GetRewards(offer.OfferId, rewards);
			var carReward = rewards.Find(r => r.ItemType == "tokens" && _carsModule.GetFirstUpgrade(r.ItemId) != null);
			if (carReward != null)
				SpawnMenuCar(ContainerHolder.Container.Resolve<Transform>("CarOfferSlot"), new CarState { CarId = carReward.ItemId });
		}

		private static BodyChanger SpawnMenuCar(Transform slot, CarState carState)
		{
			foreach (Transform old in slot)
				Destroy(old.gameObject);
			var body = Instantiate(Resources.Load<GameObject>("Car"), slot, false).GetComponent<BodyChanger>();
			body.ApplyCarState(carState);
			// A showpiece on its slot: it does not fall or drive.
			body.GetComponent<Rigidbody>().isKinematic = true;
			return body;
		}
	}
}
