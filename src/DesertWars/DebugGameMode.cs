/*
 * Sets up a debug scene that times how long the player takes to destroy bots. Start waits for the
 * ConnectAndJoinDebugScene component to report started, injects dependencies, hides some HUD
 * panels and spawns the player's car at the spawn point. OnGUI draws one pair of buttons for each
 * bot spawn preset. Each button respawns the player car, destroys existing bots and starts one
 * SpawnBot coroutine per spawn point; the horizontal button also turns the bots 90 degrees. Update
 * holds the bots still and adds to destructionTimer from the player's first shot while any bot is
 * alive, and OnGUI shows that value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DesertWars.Interfaces;
using EVP;
using AlteDex;
using LordaraLib;
using LordaraLib.Localization;
using LordaraLib.ServerShared;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Debugging;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	public class DebugGameMode : MonoBehaviour
	{
		/// <summary>
		/// BuildUp in Start fills these fields. SpawnBot reads two of them and runs only from OnGUI
		/// buttons, which wait for carGo, so they are set by then.
		/// </summary>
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

		/// <summary>
		/// Pose for the player's car, used at first spawn and on every button press.
		/// </summary>
		public Transform playerStawnPoint;
		/// <summary>
		/// Each preset gives a button pair and a list of spawn points, each with a transform and a
		/// health fraction.
		/// </summary>
		public BotSpawnPreset[] botSpawnPresets;

		private string cubePrefabName = "pickable_barrel";
		private int missionStepIndex;
		private int currentWaypointIndex;

		private GameObject carGo;

		private string steerAxis = "Horizontal";
		private string throttleAndBrakeAxis = "Vertical";

		/// <summary>
		/// Ids have the form base_level; the text before the first underscore becomes CarId or
		/// MainWeaponId, so "Sedan_0" gives CarId "Sedan".
		/// </summary>
		[Header("Player")]
		public string PlayerCarUpgrade = "Sedan_0";
        public string PlayerWeaponUpgrade = "Vulcan_0";

		[Header("Bot")]
		public string BotCarUpgrade = "Sedan_0";
        public string BotWeaponUpgrade = "Vulcan_0";

		/// <summary>
		/// Bots from the last pressed preset; Update walks this list, and each button press empties
		/// it.
		/// </summary>
		private List<GameObject> bots = new List<GameObject>();
		private string[] buttonNamesHor = new string[] { "Setup 1 --", "Setup 2 --", "Setup 3 --", "Setup 4 --", "Setup 5 -- --", "Setup 6 --", "Setup 7 --", "Setup 8 --", "Setup 9 --", "Setup 10 --", "Setup 11 --" };
		private string[] buttonNamesVer = new string[] { "Setup 1 |", "Setup 2 |", "Setup 3 |", "Setup 4 |", "Setup 5 | |", "Setup 6 |", "Setup 7 |", "Setup 8 |", "Setup 9 |", "Setup 10 |", "Setup 11 |" };

		/// <summary>
		/// Seconds counted while the player has started shooting and at least one bot lives; each
		/// SpawnBot call resets it to zero.
		/// </summary>
		private float destructionTimer;
		/// <summary>
		/// Latched by Update on the first shot and cleared by SpawnBot.
		/// </summary>
		private bool startedShooting;
		private Texture2D _timerBackground;

		private void Awake()
		{
			GameModePicker.GameMode = GameMode.DebugScene;
		}

		private IEnumerator Start()
		{
			var joiner = this.GetComponent<ConnectAndJoinDebugScene>();
			// Checks the flag once per frame; BuildUp and all later setup wait on it.
			while (!joiner.started)
			{
				yield return null;
			}

			ContainerHolder.Container.BuildUp(this);

			var gui = ContainerHolder.Container.Resolve<Gui>();
			var hud = gui.Show<HUD>(GuiScreenType.HUD);
			hud.ClearHud();

			var skirmishPanel = hud.gameObject.FindInChildren("SkirmishPanel");
			skirmishPanel.SetActive(false);

			var grabPointsPanel = hud.gameObject.FindInChildren("GrabPointsPanel");
			grabPointsPanel.SetActive(false);

			var statisticButton = hud.gameObject.FindInChildren("StatisticButton");
			statisticButton.SetActive(false);

			var carState = new CarState
			{
				CarId = PlayerCarUpgrade.Split('_')[0],
				UpgradeId = PlayerCarUpgrade,
                MainWeaponId = PlayerWeaponUpgrade.Split('_')[0],
                MainWeaponUpgradeId = PlayerWeaponUpgrade,
			};

			hud.SetStatusText(string.Empty);
			hud.SetTime(0);

			// The player's PhotonView gets this client as owner and a newly allocated view id, in
			// the same way SpawnBot sets up bots.
			carGo = (Instantiate(Resources.Load("Car")) as GameObject);
			var view = carGo.GetComponent<PhotonView>();
			view.ownerId = PhotonNetwork.player.ID;
            view.viewID = PhotonNetwork.AllocateViewID();
			var car = carGo.GetComponent<CarScript>();
            car.SpawnCar(carState, Team.Red, 0, false);

            var playerVehicleController = carGo.GetComponent<VehicleController>();

			var carRestore = carGo.GetComponent<CarRestoreScript>();
			carRestore.enabled = false;

            // Set after SpawnCar, so the spawn point decides the final pose.
            carGo.transform.position = playerStawnPoint.position;
            carGo.transform.rotation = playerStawnPoint.rotation;
		}

		private void Update()
		{
			// With no bots, nothing is held still and the timer does not move.
			if (bots.Count > 0)
			{
				var anyBotAlive = false;

				for (int i = 0; i < bots.Count; i++)
				{
					var bot = bots[i];
					// Zeroed every frame so the bots stay fixed as targets.
					bot.GetComponent<Rigidbody>().velocity = Vector3.zero;
					bot.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

					// The result is true if any bot is alive; for three bots with one alive, the
					// timer keeps running.
					anyBotAlive = anyBotAlive || bot.GetComponent<Damageable>().isAlive;
				}

				if (!startedShooting && carGo.GetComponentInChildren<F3DFXController>().IsShooting)
				{
					startedShooting = true;
				}

				if (startedShooting)
				{
					if (anyBotAlive)
					{
						// At 60 fps each frame adds about 0.0167 s. Counting stops once every bot
						// is dead, so the label shows the time from the first shot to the last
						// kill.
						destructionTimer += Time.deltaTime;
					}
				}
			}
		}

		/// <summary>
		/// Fills a width by height array with one colour and uploads it; the caller owns the
		/// returned texture.
		/// </summary>
		private Texture2D MakeTex(int width, int height, Color col)
		{
			Color[] pix = new Color[width * height];
			for (int i = 0; i < pix.Length; ++i)
			{
				pix[i] = col;
			}
			var result = new Texture2D(width, height);
			result.SetPixels(pix);
			result.Apply();
			return result;
		}

		private void OnGUI()
		{
			// The buttons act on the player's car, which Start spawns once the joiner has started.
			if (carGo == null)
			{
				return;
			}

			// start buttons
			for (int i = 0; i < botSpawnPresets.Length; i++)
			{
				GUILayout.BeginHorizontal();
				// Resets the player car's state, pose and motion, removes old bots, then spawns
				// bots with each spawn point's own rotation.
				if (GUILayout.Button(botSpawnPresets[i].verticalName))
				{
					var carState = new CarState
					{
						CarId = PlayerCarUpgrade.Split('_')[0],
						UpgradeId = PlayerCarUpgrade,
						MainWeaponId = PlayerWeaponUpgrade.Split('_')[0],
						MainWeaponUpgradeId = PlayerWeaponUpgrade,
					};

					var car = carGo.GetComponent<CarScript>();
                    car.SpawnCar(carState, Team.Red, 0, false);

					carGo.transform.position = playerStawnPoint.position;
					carGo.transform.rotation = playerStawnPoint.rotation;

					carGo.GetComponent<Rigidbody>().velocity = Vector3.zero;
					carGo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

					// Old bots go first so that the timer tracks only the new set.
					for (int j = 0; j < bots.Count; j++)
					{
						Destroy(bots[j]);
					}
					bots.Clear();

					for (int j = 0; j < botSpawnPresets[i].spawnPoints.Count; j++)
					{
						var spawnPoint = botSpawnPresets[i].spawnPoints[j];

						// SpawnBot runs up to its first yield right away, so the timer and the
						// shooting latch reset during this click.
						StartCoroutine(SpawnBot(spawnPoint.point.position, spawnPoint.point.rotation, spawnPoint.health));
					}
				}

				if (GUILayout.Button(botSpawnPresets[i].horizontalName))
				{
					var carState = new CarState
					{
						CarId = PlayerCarUpgrade.Split('_')[0],
						UpgradeId = PlayerCarUpgrade,
						MainWeaponId = PlayerWeaponUpgrade.Split('_')[0],
						MainWeaponUpgradeId = PlayerWeaponUpgrade,
					};

					var car = carGo.GetComponent<CarScript>();
                    car.SpawnCar(carState, Team.Red, 0, false);

					carGo.transform.position = playerStawnPoint.position;
					carGo.transform.rotation = playerStawnPoint.rotation;

					carGo.GetComponent<Rigidbody>().velocity = Vector3.zero;
					carGo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

					for (int j = 0; j < bots.Count; j++)
					{
						Destroy(bots[j]);
					}
					bots.Clear();

					for (int j = 0; j < botSpawnPresets[i].spawnPoints.Count; j++)
					{
						var spawnPoint = botSpawnPresets[i].spawnPoints[j];

						// Same as the other button, but each bot is turned 90 degrees about its
						// own up axis.
						StartCoroutine(SpawnBot(spawnPoint.point.position, spawnPoint.point.rotation * Quaternion.AngleAxis(90, Vector3.up), spawnPoint.health));
					}
				}
				GUILayout.EndHorizontal();
			}
			// end buttons

			var timerRowStyle = new GUIStyle();
			// The texture is made on the first OnGUI call and reused, as OnGUI can run several times
			// per frame.
			if (_timerBackground == null)
			{
				_timerBackground = MakeTex(2, 2, Color.black);
			}
			timerRowStyle.normal.background = _timerBackground;

			GUILayout.BeginHorizontal(timerRowStyle);
			// GUI.color tints the label green and is set back to white after it, so later GUI
			// drawing is not tinted.
			GUI.color = Color.green;
			var timerLabelStyle = new GUIStyle(@"label");
			timerLabelStyle.fontSize = 30;

			GUILayout.Space(10);
			// Two decimals: 12.3456 shows as 12.35.
			GUILayout.Label(destructionTimer.ToString("0.00"), timerLabelStyle);
			GUI.color = Color.white;

			GUILayout.EndHorizontal();
		}

		private void OnDestroy()
		{
			// Textures are not released by garbage collection, so the one made by MakeTex is
			// destroyed here.
			Destroy(_timerBackground);
		}

		private IEnumerator SpawnBot(Vector3 position, Quaternion rotation, float health = 0f)
		{
			destructionTimer = 0;
			startedShooting = false;

			var botGo = Instantiate(Resources.Load("Car")) as GameObject;
			// The bot is listed before the coroutine yields, so a later button press can destroy
			// it even while it is still setting up.
			bots.Add(botGo);
			var view = botGo.GetComponent<PhotonView>();
			view.ownerId = PhotonNetwork.player.ID;
            view.viewID = PhotonNetwork.AllocateViewID();

			// The unit id derived from the view id gets the localized "Enemy" name.
			_namesHolderRegistry.RegisterUnit(UnitIdUtils.GetUnitId(view.viewID), _localizationData.Get("Enemy"));

			var botCarState = new CarState
            {
                CarId = BotCarUpgrade.Split('_')[0],
                UpgradeId = BotCarUpgrade,
                MainWeaponId = BotWeaponUpgrade.Split('_')[0],
                MainWeaponUpgradeId = BotWeaponUpgrade,
			};

			var botCar = botGo.GetComponent<CarScript>();
            botCar.SpawnCar(botCarState, Team.Blue, 0, true);

            botCar.transform.position = position;
            botCar.transform.rotation = rotation;

			BotBrain botBrain = botCar.GetComponent<BotBrain>();
			// Waits one frame per check until a BotBrain is present; the disabling steps below run
			// only after that.
			while (botBrain == null)
			{
				botBrain = botCar.GetComponent<BotBrain>();
				yield return null;
			}

			// AI input, target selection and path following are turned off and the inputs are
			// zeroed, so the bot stays a still target.
			var botInput = botGo.GetComponent<VehicleBotInput>();
			botInput.enabled = false;

			var botVehicleController = botGo.GetComponent<VehicleController>();
			botVehicleController.throttleInput = 0;
			botVehicleController.brakeInput = 0;
			botVehicleController.steerInput = 0;

			var targetSelector = botCar.GetComponentInChildren<TargetSelector>();
			targetSelector.enabled = false;

			var vehiclePath = botCar.GetComponentInChildren<VehiclePath>();
			vehiclePath.enabled = false;

			// health is a fraction of maxHitpoints, so 0.5 with 200 max gives 100 hitpoints; 0
			// keeps the hitpoints SpawnCar set.
			if (health != 0)
				botCar.damageable.hitpoints = botCar.damageable.maxHitpoints * health;
		}
	}
}
