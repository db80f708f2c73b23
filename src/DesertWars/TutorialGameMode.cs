/*
 * Runs the single-player tutorial as one long coroutine. Start waits for the tutorial connection,
 * injects the [Dependency] fields and spawns the player car and a passive bot with Photon view
 * ids. It then walks the player through numbered mission steps: pressing the accelerator, driving
 * through a chain of waypoint rings with a slowed-time steering lesson, watching a scripted bot
 * animation and destroying the bot. Trigger lambdas report back through a shared flag and the
 * restore position, and MatchEndSequence slows time, shows the victory screen, tears down both
 * cars, disconnects and hands off to the loading screen.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using LordaraLib.Utils;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using EVP;

namespace DesertWars
{
	public class TutorialGameMode : MonoBehaviour
	{
		private string cubePrefabName = "pickable_barrel";
		private string steerAxis = "Horizontal";
		private string throttleAndBrakeAxis = "Vertical";
		private IEnumerator Start()
		{
			
			// Bubbles stay hidden for the whole tutorial and are switched back on only at its end.
			foreach (GameObject bubble in bubbles)
			{
				bubble.SetActive (false);
			}

			GameStatistics.OnTutorialStatStep("Started");

			ConnectAndJoinTutorial joiner = GetComponent<ConnectAndJoinTutorial>();

			// Polled once per frame until ConnectAndJoinTutorial sets started; nothing below runs
			// before that.
			while (!joiner.started)
				yield return null;

			// Fills the [Dependency] fields, so _gui, _localizationData and _namesHolderRegistry
			// can be used only after this line.
			ContainerHolder.Container.BuildUp(this);

			Gui gui = ContainerHolder.Container.Resolve<Gui>();
			HUD hud = gui.Show<HUD>();
			hud.ClearHud();

			CarState carState = new CarState()
			{
				CarId = "TutorialSedan",
				UpgradeId = "TutorialSedan_1",
				MainWeaponId = "Vulcan",
				MainWeaponUpgradeId = "Vulcan_1"
			};

			hud.SetStatusText(string.Empty);

			hud.SetTime(0);

			// The car is created with Instantiate, so its view is given to the local player and
			// gets a newly allocated id by hand.
			carGo = Instantiate(Resources.Load("Car")) as GameObject;
			PhotonView view = carGo.GetComponent<PhotonView>();
			view.ownerId = PhotonNetwork.player.ID;
			view.viewID = PhotonNetwork.AllocateViewID();

			CarScript car = carGo.GetComponent<CarScript>();
			car.SpawnCar(carState, Team.Blue, 0, false);

			VehicleController playerVehicleController = carGo.GetComponent<VehicleController> ();

			CarRestoreScript carRestore = carGo.GetComponent<CarRestoreScript>();
			// Kept off during the scripted tutorial, but positions are still stored into it at
			// each ring for ResetCar.
			carRestore.enabled = false;

			// Shared with the trigger lambdas below: they set it, and the waypoint loop waits on
			// it and then clears it.
			bool currentWaypointPassed = false;
			waypoints = new Trigger[waypointsPath.childCount];
			for (int i = 0; i < waypoints.Length; i++)
			{
				waypoints[i] = waypointsPath.GetChild(i).GetComponent<Trigger>();
				waypoints[i].gameObject.SetActive(false);
				// The handler reads the field currentWaypointIndex when it fires, not the loop's
				// i, so the stored rotation belongs to the ring the tutorial is currently on.
				waypoints[i].OnEnter += c =>
				{
					if (CarScript.Player != null && c == CarScript.Player.damageable.hitBox)
					{
						currentWaypointPassed = true;
	                    carRestore.StorePosition(carGo.transform.position, waypoints[currentWaypointIndex].transform.rotation);
					}
				};
			}

			waypoints[0].gameObject.SetActive(true);

			// ActivateInclinationTrigger indexes this array by waypoint index, so inclinationPath
			// needs at least as many children as waypointsPath.
			inclinationTriggers = new Trigger[inclinationPath.childCount];
			for (int i = 0; i < inclinationTriggers.Length; i++)
			{
				inclinationTriggers[i] = inclinationPath.GetChild(i).GetComponent<Trigger>();
				inclinationTriggers[i].gameObject.SetActive(false);
				// When the player's hit box leaves the active inclination zone, the car is sent
				// back through ResetCar.
				inclinationTriggers[i].OnExit += c =>
				{
					if (CarScript.Player != null &&  c == CarScript.Player.damageable.hitBox)
					{
						carRestore.ResetCar();
					}
				};
			}

			inclinationTriggers[0].gameObject.SetActive(true);

			carGo.transform.position = playerStawnPoint.position;
			carGo.transform.rotation = playerStawnPoint.rotation;
			// Kept inactive until the mission HUD has been created, then reactivated further down.
			carGo.SetActive(false);


			botGo = Instantiate(Resources.Load("Car")) as GameObject;
			// From here on, view refers to the bot's PhotonView, and the later UnregisterUnit call
			// relies on that.
			view = botGo.GetComponent<PhotonView>();

			view.ownerId = PhotonNetwork.player.ID;
			view.viewID = PhotonNetwork.AllocateViewID();
			// Gives the bot a localized "Enemy" name under its unit id.
			_namesHolderRegistry.RegisterUnit(UnitIdUtils.GetUnitId(view.viewID), _localizationData.Get("Enemy"));

			CarState botCarState = new CarState()
			{
				CarId = "Golf",
				UpgradeId = "TutorialGolf_1",
				MainWeaponId = "Vulcan",
				MainWeaponUpgradeId = "Vulcan_1"
			};

			CarScript botCar = botGo.GetComponent<CarScript>();
			botCar.SpawnCar(botCarState, Team.Red, 0, true);
			botCar.transform.position = botStawnPoint.position;
			botCar.transform.rotation = botStawnPoint.rotation;
			botCar.damageable.OnDestroyObject += () => Destroy(botCar.gameObject);

			BotBrain botBrain = botCar.GetComponent<BotBrain>();
			// BotBrain is polled once per frame until it is present. It is then disabled along
			// with target selection and path following, so the bot stays passive until the fight.
			while (botBrain == null)
			{
				botBrain = botCar.GetComponent<BotBrain>();
				yield return null;
			}

			botBrain.enabled = false;

			TargetSelector targetSelector = botCar.GetComponentInChildren<TargetSelector>();
			targetSelector.enabled = false;

			VehiclePath vehiclePath = botCar.GetComponentInChildren<VehiclePath>();
			vehiclePath.enabled = false;

			botGo.SetActive(false);


			TutorialMissionHud missionHud = _gui.Show<TutorialMissionHud>();
			missionHud.gameObject.SetActive (false);
			hud.gameObject.SetActive(false);

			carGo.SetActive(true);

			TargetSelector carTargetSelector = null;
			// The same per-frame polling for the player's TargetSelector, which stays off until
			// the shooting step.
			while (carTargetSelector == null)
			{
				carTargetSelector = carGo.GetComponentInChildren<TargetSelector>();
				yield return null;
			}
			carTargetSelector.enabled = false;

			yield return new WaitForSeconds(1.0f);

			missionHud.gameObject.SetActive(true);
			hud.gameObject.SetActive(true);

			var skirmishPanel = hud.gameObject.FindInChildren("SkirmishPanel");
			skirmishPanel.SetActive(false);

			// The shooting labels, stats button, scores, barrel counter and health bar are hidden
			// here, and some are brought back later as steps need them.
			var shootingArea = TagRegistry.GetObjectByTag("HudLabels");
			shootingArea.SetActive(false);
			hud.statsButton.SetActive(false);

			hud.scoresGroup.SetActive(false);
			hud._barrelCounter.SetActive(false);
			hud._healthBarGroup.SetActive(false);

			VehicleStandardInput playerInput = carGo.GetComponent<VehicleStandardInput>();

			ActivateWaypoint(currentWaypointIndex);
			ActivateInclinationTrigger(currentWaypointIndex);

			Transform acceleratorButton = hud._movementButtons.transform.Find("Accelerator").Find("TouchArea");
			// missionStepIndex++ passes the current step and then advances it, so each ShowStep
			// call shows the next step in order, starting at 0.
			missionHud.ShowStep(missionStepIndex++, acceleratorButton, false);
			playerInput.enabled = false;

			// Until the on-screen Accelerator is held, standard input is off and throttle is
			// forced to 0 every frame, so the car does not drive off.
			while (!AxisTouchButton.ButtonStates["Accelerator"])
			{
				playerVehicleController.throttleInput = 0.0f;
				yield return null;
			}

			playerInput.enabled = true;
			missionHud.HideAll();
			carRestore.StorePosition(carGo.transform.position, carGo.transform.rotation);	

			// One pass per ring: activate ring i and its inclination trigger, wait for the OnEnter
			// lambda, store a restore position, then advance.
			while (currentWaypointIndex < waypoints.Length)
			{	
				ActivateWaypoint(currentWaypointIndex);
				ActivateInclinationTrigger(currentWaypointIndex);
				// On the second ring, time slows down until the Left button is pressed.
				if (currentWaypointIndex == 1)
				{
					Transform leftButton = hud._movementButtons.transform.Find("Left").Find("TouchArea");
					missionHud.ShowStep(missionStepIndex++, leftButton, false);

					while (!AxisTouchButton.ButtonStates["Left"])
					{
						// Each frame moves timeScale toward 0 by the fraction unscaledDeltaTime of
						// the remaining gap, with a floor of 0.1; at 60 fps the first frame turns
						// 1.0 into about 0.983.
						if (Time.timeScale > 0.1f)
							Time.timeScale = Mathf.Lerp(Time.timeScale, 0, Time.unscaledDeltaTime);

						if (Time.timeScale < 0.1f)
							Time.timeScale = 0.1f;

						yield return null;
					}

					// Time is then raised by unscaled seconds and clamped to 1, so climbing back
					// from 0.1 takes about 0.9 s of real time.
					while (Time.timeScale < 1)
					{
						Time.timeScale = Time.timeScale + Mathf.Clamp01(Time.unscaledDeltaTime);
						Time.timeScale = Mathf.Clamp01(Time.timeScale);
						yield return null;
					}

					missionHud.ShowStep(missionStepIndex++, null, true);
				}

				while (!currentWaypointPassed)
					yield return null;

				// Stored again from the car's position on the frame the loop sees the pass, using
				// the ring's rotation.
				carRestore.StorePosition(carGo.transform.position, waypoints[currentWaypointIndex].transform.rotation);

				currentWaypointIndex++;
				currentWaypointPassed = false;

			}

			// The loop leaves currentWaypointIndex equal to waypoints.Length, so the last ring and
			// its matching inclination trigger are switched off by explicit index.
			waypoints[waypoints.Length-1].gameObject.SetActive(false);
			inclinationTriggers[waypoints.Length-1].gameObject.SetActive(false);

			GameStatistics.OnTutorialStatStep("Finished_Rings");

			missionHud.ShowStep(missionStepIndex++);

			botGo.SetActive(true);
				
			// Bot cutscene: the camera also frames the bot, the player car is braked with its
			// input and movement buttons off, and the bot plays the botCubePickup clip.
			GameObject camControllerGo = GameObject.FindGameObjectWithTag("CameraController");
			VehicleCameraController camController = camControllerGo.GetComponent<VehicleCameraController>();
			camController.smoothFollow.secondaryTarget = botCar.damageable.hitBox.transform;
			camController.smoothFollow.secondaryTargetMode = CameraSmoothFollow.SecondaryTargetMode.FastAndWide;
			camController.smoothFollow.returnDamping = 8f;

			VehicleBotInput botInput = botCar.GetComponentInChildren<VehicleBotInput>();
			VehicleController botVehicle = botGo.GetComponent<VehicleController>();
			botInput.enabled = false;

			playerInput.enabled = false;
			hud._movementButtons.gameObject.SetActive (false);

			playerVehicleController.Brake = true;
			playerInput.enabled = false;
			playerVehicleController.steerInput = 0.0f;

			Rigidbody botRigidbody = botGo.GetComponent<Rigidbody>();
			var animation = botGo.AddComponent<UnityEngine.Animation>();
			// Set before the clip is added, because the legacy Animation component plays only
			// clips marked legacy.
			botCubePickup.legacy = true;
			animation.clip = botCubePickup;
			animation.AddClip(botCubePickup,"botCubePickup");
			animation.Play("botCubePickup");
			botVehicle.throttleInput = 0.0f;
			botVehicle.handbrakeInput = 1;

			botCar.WeaponController.gameObject.SetActive (false);

			yield return new WaitForSeconds(1.0f);

			shootingArea.SetActive(true);

			TargetArea targetArea = shootingArea.GetComponentInChildren<TargetArea>(true);
			targetArea.gameObject.SetActive(false);

			Crosshair crosshair = shootingArea.GetComponentInChildren<Crosshair>(true);
			crosshair.gameObject.SetActive(false);


			TutorialCarOrientation playerCarRotator = carGo.AddComponent<TutorialCarOrientation>();
			playerCarRotator.TargetAngle = 144f;

			// A kinematic body is not moved by forces or collisions, so only the animation moves
			// the bot until physics is given back further down.
			botGo.GetComponent<Rigidbody>().isKinematic = true;
			float timer = 0.5f;
			// For 0.5 s of scaled time, the bot's throttle is reset to 0 every frame.
			while (timer > 0.0f)
			{
				botVehicle.throttleInput = 0.0f;
				timer -= Time.deltaTime;
				yield return null;
			}

			yield return new WaitForSeconds(0.7f);

			missionHud.ShowStep(missionStepIndex++);

			while (animation.IsPlaying("botCubePickup"))
				yield return null;

			targetArea.gameObject.SetActive(true);
			crosshair.gameObject.SetActive(true);
			hud._movementButtons.gameObject.SetActive (false);
			playerVehicleController.Brake = false;
			camController.smoothFollow.secondaryTarget = null;
			camController.smoothFollow.secondaryTargetMode = CameraSmoothFollow.SecondaryTargetMode.SlowAndNarrow;

			botVehicle.Brake = true;
			botInput.enabled = false;
			yield return new WaitForSeconds(0.5f);

			camController.smoothFollow.returnDamping = 0.5f;

			missionHud.ShowStep(missionStepIndex++);
			carTargetSelector.enabled = true;
			// Looked up the same way as carTargetSelector; the loop below waits until its
			// targetCar is set.
			TargetSelector playerTargetSelector = carGo.GetComponentInChildren<TargetSelector>();
			yield return new WaitForSeconds(1.0f);
			hud._healthBarGroup.SetActive(true);
			playerInput.enabled = true;
			hud._movementButtons.gameObject.SetActive (true);
			yield return new WaitForSeconds(1.0f);
			botCar.WeaponController.gameObject.SetActive (true);
			while (playerTargetSelector.targetCar == null)
				yield return null;

			// The bot gets its physics back only once the player has a target.
			botGo.GetComponent<Rigidbody>().isKinematic = false;

			missionHud.ShowStep(missionStepIndex++);

			while (botCar.damageable.isAlive)
				yield return null;

			missionHud.HideAll();
			GameStatistics.OnTutorialStatStep("Killed_Enemy");

			// view is still the bot's PhotonView, so this removes the "Enemy" name registered
			// earlier.
			_namesHolderRegistry.UnregisterUnit(UnitIdUtils.GetUnitId(view.viewID));
				
			playerInput.enabled = false;
			{
				// For 1.5 s of scaled time the player car is held braked, and its input is
				// disabled again on every frame.
				float brakeTimer = 1.5f;
	            while (brakeTimer > 0.0f)
	            {
	                playerInput.enabled = false;
	                playerVehicleController.Brake = true;
	                brakeTimer -= Time.deltaTime;
	                yield return null;
	            }
			}

			SharedLogicCommand.TutorialModule.SetTutorialMissionFinished();

			// Started as its own coroutine, so the quest increment and bubble reactivation below
			// run at once rather than after the victory screen.
			StartCoroutine (MatchEndSequence(true));

			SharedLogicCommand.DesertWarsQuestsModule.IncrementQuestByType("FinishTutorialMission", 1);

			foreach (GameObject bubble in bubbles) {
				bubble.SetActive(true);
			}
		}

		/// <summary>
		/// Leaves exactly one waypoint active; waypointIndex must be a valid index.
		/// </summary>
		void ActivateWaypoint(int waypointIndex)
		{
			for (int i = 0; i < waypoints.Length; i++)
				waypoints[i].gameObject.SetActive(false);

			waypoints[waypointIndex].gameObject.SetActive(true);
		}

		void ActivateInclinationTrigger(int waypointIndex)
		{
			// Does the same as ActivateWaypoint for inclination triggers, using the waypoint
			// index, which must also be valid for this array.
			for (int i = 0; i < inclinationTriggers.Length; i++)
				inclinationTriggers[i].gameObject.SetActive(false);

			inclinationTriggers[waypointIndex].gameObject.SetActive(true);
		}

		private void OnDestroy()
		{
			// Closes both HUDs opened by Start when this component is destroyed.
			_gui.Close<TutorialMissionHud>();
			_gui.Close<HUD>();
		}

		[Dependency]
		private CarsModule _carsModule;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private LocalizationData _localizationData;

		[Dependency]
		private SpritesDatabase _spritesDatabase;

		[Dependency]
		private DefinitionsContainer _definitionsContainer;

		[Dependency]
		private NamesHolderRegistry _namesHolderRegistry;

		private Trigger [] waypoints;
		private Trigger [] inclinationTriggers;

		/// <summary>
		/// The next mission step to show; it is only ever increased.
		/// </summary>
		private int missionStepIndex = 0;

		/// <summary>
		/// Scene references set in the Inspector; the children of waypointsPath and inclinationPath
		/// become the ring and inclination triggers in child order.
		/// </summary>
		public Transform playerStawnPoint;
		public Transform botStawnPoint;
		public Transform waypointsPath;
		public Transform inclinationPath;
		public GameObject [] bubbles;
		public AnimationClip botCubePickup;

		protected IEnumerator MatchEndSequence(bool victory)
		{
			_gui.Get<HUD>().statsButton.SetActive(true);
			_gui.Hide<HUD>();
			_gui.Close<TutorialMissionHud>();

			// timeScale drops by 1.5 per real second until it is at most 0.25, so starting from
			// 1.0 this takes about 0.5 s.
			while (Time.timeScale > 0.25f)
			{
				float currentTimescale = Time.timeScale;
				currentTimescale -= Time.unscaledDeltaTime * 1.5f;
				Time.timeScale = Mathf.Clamp(currentTimescale, 0.0f, 1.0f);
				yield return null;
			}

			MasterAudio.PlaySound("Victory");

			VictoryScreen victoryScreen = _gui.Show<VictoryScreen>();
			Animator animator = victoryScreen.GetComponent<Animator>();
			var state = animator.GetCurrentAnimatorStateInfo(0);
			// Waits on the victory screen animator's first layer until its current state is 99%
			// through.
			while(state.normalizedTime < 0.99)
			{
				state = animator.GetCurrentAnimatorStateInfo(0);
				yield return null;
			}
			_gui.Hide<VictoryScreen>();

			// timeScale is restored only after the victory screen, so everything up to here runs
			// slowed down.
			Time.timeScale = 1.0f;
			Destroy(botGo);

			Destroy(carGo);

			PhotonNetwork.Disconnect();

			GameModePicker.GameMode = GameMode.TeamDeathmatch;
			_gui.Show<LoadingScreen>();
		}
			
		/// <summary>
		/// Read by the waypoint OnEnter lambdas when they fire, as well as by the loop in Start.
		/// </summary>
		private int currentWaypointIndex = 0;
		private GameObject carGo;
		private GameObject botGo;
	}
}
