/*
 * Plays the tutorial mission from start to end. Touch input is given by setting
 * AxisTouchButton.ButtonStates, and contacts by calling the rings' and zones' private trigger
 * handlers through reflection with the player car's hitbox. The constructor turns gravity off, and
 * the explicit Dispose restores it, releases every touch button and then runs the base Dispose.
 * This keeps both the gravity change and any held input out of the next test. StartMission waits
 * for the player car and its first hint, and DriveTheCourse builds on it to bring the mission to
 * the fight. The static properties look up the mission, its HUD, the cars, the rings and the zones
 * on each read.
 */
using System;
using System.Linq;
using System.Reflection;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.Utils;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace DesertWars.Tests.Tutorials
{
	/// <summary>
	/// A new player's first start: the tutorial mission in the battle scene, driven as the player would, the host raising
	/// the rings' trigger contacts where the car drives through them.
	/// </summary>
	public class TutorialMissionTests : GameTest, IDisposable
	{
		/// <summary>
		/// The field initialiser runs before the constructor body, so this holds the gravity from
		/// before it was zeroed.
		/// </summary>
		readonly Vector3 _gravity = Physics.gravity;

		public TutorialMissionTests()
		{
			// The arena's ground holds the cars up, which the stand-in's physics, detecting no contacts, cannot.
			Physics.gravity = Vector3.zero;
		}

		void IDisposable.Dispose()
		{
			Physics.gravity = _gravity;
			// Every button a test pressed is released, so the next test starts with no input held.
			foreach (var button in AxisTouchButton.ButtonStates.Keys.ToArray())
				AxisTouchButton.ButtonStates[button] = false;
			Dispose();
		}

		static TutorialGameMode Mission { get { return UnityEngine.Object.FindObjectOfType<TutorialGameMode>(); } }
		static TutorialMissionHud MissionHud { get { return Gui.Get<TutorialMissionHud>(); } }
		static bool HintShown { get { return MissionHud.transform.Find("Panel").gameObject.activeSelf; } }
		/// <summary>
		/// Passing true includes inactive objects, so the hint text can be read while the panel is
		/// hidden.
		/// </summary>
		static string Hint { get { return MissionHud.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text; } }
		static Transform Pointer { get { return MissionHud.transform.Find("Pointer"); } }
		static CarScript Me { get { return CarScript.Player; } }
		/// <summary>
		/// This is null while the player's car is the only one in PlayersList.
		/// </summary>
		static CarScript Enemy { get { return CarScript.PlayersList.FirstOrDefault(c => c != Me); } }
		/// <summary>
		/// Passing true keeps inactive rings in the array, so the indices stay fixed as rings are
		/// turned on and off.
		/// </summary>
		static Trigger[] Rings { get { return Mission.waypointsPath.GetComponentsInChildren<Trigger>(true); } }
		static Trigger[] Zones { get { return Mission.inclinationPath.GetComponentsInChildren<Trigger>(true); } }
		static Transform Button(string name) { return Gui.Get<HUD>()._movementButtons.transform.Find(name).Find("TouchArea"); }

		/// <summary>The engine's trigger message, as a contact of the car's hitbox raises it.</summary>
		static void Contact(Trigger trigger, string message)
		{
			// GetMethod looks the private handler up by name, and the hitbox is passed as the
			// collider argument.
			typeof(Trigger).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trigger, new object[] { Me.damageable.hitBox });
		}

		static void DriveThrough(Trigger ring)
		{
			// The car is moved onto the ring first, so its position matches the place of the
			// contact.
			Me.transform.position = ring.transform.position;
			Contact(ring, "OnTriggerEnter");
		}

		void StartMission()
		{
			Start();
			Assert.True(Run(() => Me != null && HintShown, 20f));
		}

		/// <summary>Pedal, the first ring, the steering lesson, then the other rings in order.</summary>
		void DriveTheCourse()
		{
			StartMission();
			// The pedal stays held until Dispose releases it.
			AxisTouchButton.ButtonStates["Accelerator"] = true;
			Frames(2);
			DriveThrough(Rings[0]);
			Assert.True(Run(() => Hint == "Tap left to steer."));
			AxisTouchButton.ButtonStates["Left"] = true;
			Assert.True(Run(() => Time.timeScale == 1f));
			foreach (var ring in Rings.Skip(1))
			{
				DriveThrough(ring);
				// Two frames let the mission open the next ring before the car drives through it.
				Frames(2);
			}
		}

		[Fact]
		public void MissionPutsTheTutorialCarOnTheCourseWithTheFightPartsHidden()
		{
			StartMission();

			Assert.Equal("TutorialSedan", Me._upgradeDef.ItemId);
			Assert.Equal(Mission.playerStawnPoint.position, Me.transform.position);
			Assert.False(Enemy.gameObject.activeSelf);
			Assert.False(Enemy.GetComponent<BotBrain>().enabled);
			var hud = Gui.Get<HUD>();
			Assert.False(hud.statsButton.activeSelf || hud.scoresGroup.activeSelf || hud._barrelCounter.activeSelf || hud._healthBarGroup.activeSelf);
			Assert.False(hud.transform.Find("SkirmishPanel").gameObject.activeSelf);
			Assert.False(TagRegistry.GetObjectByTag("HudLabels").activeSelf);
			Assert.Equal("Hold the pedal to drive.", Hint);
			Assert.Equal(Button("Accelerator").position, Pointer.position);
			// Driving input stays off until the pedal is pressed; the next test shows it turning
			// on.
			Assert.False(Me.GetComponent<EVP.VehicleStandardInput>().enabled);
			Assert.Equal(new[] { true, false, false, false }, Rings.Select(r => r.gameObject.activeSelf));
			Assert.Empty(Errors);
		}

		[Fact]
		public void RingsOpenOneAtATimeWithTheGameSlowedUntilThePlayerSteers()
		{
			StartMission();
			AxisTouchButton.ButtonStates["Accelerator"] = true;
			Frames(2);
			Assert.True(Me.GetComponent<EVP.VehicleStandardInput>().enabled);
			Assert.False(HintShown);

			DriveThrough(Rings[0]);
			Frames(90);
			Assert.Equal(new[] { false, true, false, false }, Rings.Select(r => r.gameObject.activeSelf));
			// The zones follow the rings: the second zone is active for the leg leading to
			// Rings[1].
			Assert.Equal(new[] { false, true, false, false }, Zones.Select(r => r.gameObject.activeSelf));
			// The game runs at a tenth of normal speed, to three decimals, while the steering hint
			// waits.
			Assert.Equal(0.1f, Time.timeScale, 3);
			Assert.Equal("Tap left to steer.", Hint);
			Assert.Equal(Button("Left").position, Pointer.position);

			AxisTouchButton.ButtonStates["Left"] = true;
			Assert.True(Run(() => Time.timeScale == 1f));
			Frames(1);
			Assert.Equal("Drive through the rings.", Hint);
			Assert.False(Pointer.gameObject.activeSelf);
			Assert.True(Run(() => !HintShown));
		}

		[Fact]
		public void LeavingTheZoneOnTheWayPutsTheCarBackAtTheLastRing()
		{
			StartMission();
			AxisTouchButton.ButtonStates["Accelerator"] = true;
			Frames(2);
			DriveThrough(Rings[0]);
			AxisTouchButton.ButtonStates["Left"] = true;
			Assert.True(Run(() => Time.timeScale == 1f));

			Me.transform.position = new Vector3(60, 0, 60);
			// The car leaves Zones[1], the zone of the current leg, from a spot off the course.
			Contact(Zones[1], "OnTriggerExit");
			Frames(1);

			// The car is put back within 2 units and 1 degree of the last ring it passed.
			Assert.True(Vector3.Distance(Rings[0].transform.position, Me.transform.position) < 2f);
			Assert.True(Quaternion.Angle(Rings[0].transform.rotation, Me.transform.rotation) < 1f);
		}

		[Fact]
		public void OnlyThePlayersCarPassesARing()
		{
			StartMission();
			AxisTouchButton.ButtonStates["Accelerator"] = true;
			Frames(2);

			// This is written out here because Contact always passes the player's hitbox, and this
			// test needs the enemy's.
			typeof(Trigger).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Rings[0], new object[] { Enemy.damageable.hitBox });
			Frames(10);

			Assert.True(Rings[0].gameObject.activeSelf);
			// Ten frames after the enemy's contact the first ring is still open and the second
			// still shut.
			Assert.False(Rings[1].gameObject.activeSelf);
		}

		[Fact]
		public void BeatingTheEnemyFinishesTheMissionAndThePlayerPlaysOnIntoTheMainMenu()
		{
			DriveTheCourse();
			Assert.Equal("An enemy is coming!", Hint);
			Assert.True(Enemy.gameObject.activeSelf);
			Assert.True(Run(() => Hint == "Destroy the enemy car.", 20f));
			Assert.True(TagRegistry.GetObjectByTag("HudLabels").activeSelf);
			// Kept in a local so the wait below keeps watching this car even if the Enemy lookup
			// would give another.
			var enemy = Enemy;

			// The test gives no input beyond the two held buttons, so the enemy is destroyed
			// without further help from it.
			Assert.True(Run(() => !enemy.damageable.isAlive, 30f));
			Assert.True(Run(() => Gui.TopScreen is VictoryScreen));
			Assert.True(Resolve<TutorialModule>().TutorialMissionFinished);
			Assert.All(Mission.bubbles, b => Assert.True(b.activeSelf));
			// After the victory, the game moves on to the first real battle in TeamDeathmatch.
			Assert.True(Run(() => GameModePicker.GameMode == GameMode.TeamDeathmatch, 20f));
			Assert.True(Run(() => GameModePicker.instance != null && GameModePicker.instance.GameModeObject.MatchStarted, 60f));

			// The long wait covers playing out that battle and loading the main menu.
			Assert.True(Run(() => Gui.TopScreen is MainMenuScreen && !Gui.IsLoading, 240f));
			Assert.True(Resolve<TutorialModule>().FirstBattleFinished);
			// The garage has the active car, which the car and weapon cards show their stats against.
			Assert.Equal(GameObject.FindWithTag("Garage").transform, SetupCarScreen.GarageCar.transform.parent);
			UnityEngine.Object.FindObjectOfType<MainMenuScreen>().OpenGarage();
			Frames(2);
			// The car list is opened first, then the main-gun list. In each, the last card is
			// tapped before going back, and Errors catches any failure while the cards compare
			// their stats with the garage car.
			foreach (var open in new Func<Component>[] { () => Gui.Get<SetupCarScreen>().DoChangeCar(), () => Gui.Get<SetupCarScreen>().DoChangeMainGun() })
			{
				var list = open();
				Frames(2);
				list.GetComponentsInChildren<ItemView>(true).Last().GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				Frames(1);
				Gui.GoBack();
			}
			Frames(1);
			Assert.Empty(Errors);
		}
	}
}
