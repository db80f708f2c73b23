using System;
using System.Collections.Generic;
using DesertWars;
using UnityEngine;

namespace Example
{
	public static partial class Host
	{
		/// <summary>Rings of the tutorial mission's course, in driving order.</summary>
		static readonly Vector3[] TutorialRings =
		{
			new Vector3(0, 0, -20), new Vector3(-12, 0, 0), new Vector3(0, 0, 20), new Vector3(12, 0, 35),
		};

		/// <summary>The menu tutorial's steps that show a hint, each placed on the control it points at.</summary>
		static readonly TutorialStep[] MenuTutorialSteps = { TutorialStep.HardMoneyPopUp };

		static void RegisterTutorialPrefabs()
		{
			Engine.RegisterPrefab("TutorialBackground", () =>
			{
				var screen = Screen<TutorialBackground>();
				var background = screen.GetComponent<TutorialBackground>();
				screen.AddComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0);
				Set(background, "image", screen.GetComponent<UnityEngine.UI.Image>());
				var arrow = Child(screen, "Arrow", typeof(RectTransform));
				arrow.SetActive(false);
				Set(background, "arrow", arrow.transform);
				var sprite = Child(arrow, "Sprite", typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<RectTransform>();
				sprite.sizeDelta = new Vector2(60, 80);
				Set(background, "arrowSprite", sprite);
				var blink = sprite.gameObject.AddComponent<PlanetCommander.ImageBlinkAlpha>();
				Set(blink, "_targetImage", sprite.GetComponent<UnityEngine.UI.Image>());
				Set(blink, "_minAlpha", 0.4f);
				var popups = Child(screen, "Popups", typeof(RectTransform), typeof(CanvasGroup), typeof(AnimatedShowHide));
				Set(popups.GetComponent<AnimatedShowHide>(), "_canvasGroup", popups.GetComponent<CanvasGroup>());
				foreach (var step in MenuTutorialSteps)
				{
					var popup = Child(popups, step.ToString(), typeof(RectTransform), typeof(TutorialPopup));
					popup.GetComponent<TutorialPopup>().step = step;
					popup.SetActive(false);
					var text = Child(popup, "Text", typeof(TMPro.TextMeshProUGUI), typeof(LocalizeTextmeshProUGUI));
					Set(text.GetComponent<LocalizeTextmeshProUGUI>(), "_key", "tutorial_" + step);
					var shine = Child(popup, "Shine", typeof(RectTransform));
					shine.transform.localPosition = new Vector3(-150, 0, 0);
					var sweep = popup.AddComponent<PlanetCommander.ImageBlinkEffect>();
					Set(sweep, "_parent", popup.transform);
					Set(sweep, "_target", shine.transform);
				}
				return screen;
			});
			Engine.RegisterPrefab("TutorialMissionHud", () =>
			{
				var screen = Screen<TutorialMissionHud>();
				var hud = screen.GetComponent<TutorialMissionHud>();
				var panel = Child(screen, "Panel", typeof(RectTransform));
				Set(hud, "_panel", panel);
				Set(hud, "_text", Child(panel, "Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
				Set(hud, "_pointer", Child(screen, "Pointer", typeof(RectTransform)).GetComponent<RectTransform>());
				return screen;
			});
		}

		/// <summary>
		/// The weapon list, whose item card carries the menu tutorial's pointer for that step (the list turns it on); the
		/// card's template waits in an inactive holder, so it is not shown as a card itself.
		/// </summary>
		static GameObject WithItemTutorial(GameObject screen, TutorialStep step)
		{
			var templates = Child(screen, "Templates");
			templates.SetActive(false);
			var item = Child(templates, "ItemView", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(ItemView));
			item.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 240);
			var button = item.GetComponent<UnityEngine.UI.Button>();
			button.targetGraphic = item.GetComponent<UnityEngine.UI.Image>();
			Set(screen.GetComponent<WeaponSelectScreen>(), "_itemViewPrefab", item.GetComponent<ItemView>());
			var tutorial = item.GetComponent<Tutorial>();
			Set(tutorial, "Step", step);
			var side = tutorial.GetType().GetField("arrowSide", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			side.SetValue(tutorial, Enum.Parse(side.FieldType, "Top"));
			Set(tutorial, "ParentScreen", screen);
			Set(tutorial, "targetGameObject", item);
			Set(tutorial, "button", button);
			return screen;
		}

		/// <summary>The HUD's on-screen pedals and steering, each pressed on its touch area (the tutorial points at them).</summary>
		static void AddDrivingButtons(HUD hud)
		{
			hud._movementButtons = Child(hud.gameObject, "MovementButtons", typeof(RectTransform));
			foreach (var name in new[] { "Accelerator", "Brake", "Left", "Right" })
				Child(Child(hud._movementButtons, name, typeof(RectTransform)), "TouchArea", typeof(RectTransform),
					typeof(UnityEngine.UI.Image), typeof(UnityStandardAssets.CrossPlatformInput.AxisTouchButton));
		}

		/// <summary>
		/// What the first scene holds beside the start (after it, as it needs the container): the screen resolution cap,
		/// and the music player with the menu track and the battle tracks, each silent until played.
		/// </summary>
		static void AddStartSceneParts()
		{
			new GameObject("DPISwitcher", typeof(DPISwitcher));
			var music = new GameObject("MusicController").AddComponent<MusicController>();
			Func<string, AudioSource> track = name =>
			{
				var source = Child(music.gameObject, name, typeof(AudioSource)).GetComponent<AudioSource>();
				source.enabled = false;
				source.volume = 0;
				return source;
			};
			Set(music, "_menuMusic", track("Menu"));
			Set(music, "_battleMusic", new[] { track("Battle 1"), track("Battle 2") });
		}

		/// <summary>
		/// The garage's looks: the menu camera's blur behind screens, the car's projected shadow, the podium's showroom
		/// shader and reflections.
		/// </summary>
		static void AddMenuRendering(GameObject camera)
		{
			camera.AddComponent<MainCameraBlurController>();
			var podium = new GameObject("Podium", typeof(ShaderSwitcher));
			var stand = Child(podium, "Stand", typeof(MeshRenderer), typeof(SetMeshRendererSettings));
			stand.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Stand" };
			Set(podium.GetComponent<ShaderSwitcher>(), "_targetShader", Shader.Find("Garage/Showroom"));
			Set(podium.GetComponent<ShaderSwitcher>(), "_renderers", new Renderer[] { stand.GetComponent<MeshRenderer>() });
			Set(stand.GetComponent<SetMeshRendererSettings>(), "_renderer", stand.GetComponent<MeshRenderer>());
			Set(stand.GetComponent<SetMeshRendererSettings>(), "_reflectionProbeUsage", UnityEngine.Rendering.ReflectionProbeUsage.Simple);
			var shadow = new GameObject("CarShadow", typeof(Camera), typeof(Projector), typeof(ProjectorShadowController));
			shadow.transform.position = new Vector3(0, 10, 0);
			shadow.transform.rotation = Quaternion.Euler(90, 0, 0);
		}

		/// <summary>
		/// A battle's looks: the rig's camera as the battle's main camera, shaken by hits; the sun's camera rendering the
		/// planar shadows (of the arena's lamps, the cars), turned from its anchor toward the player; the lamps' flares
		/// drawn over the battle camera's image; each spawn force field in its team's colour.
		/// </summary>
		static void AddBattleRendering(GameObject camera)
		{
			camera.tag = "MainCamera";
			camera.AddComponent<CameraShakeRandom>();
			var sun = new GameObject("Sun", typeof(Camera), typeof(PlanarShadowRenderer), typeof(ShadowRotator));
			sun.GetComponent<Camera>().enabled = false;
			sun.transform.rotation = Quaternion.Euler(50, 45, 0);
			var anchor = new GameObject("SunAnchor");
			anchor.transform.position = new Vector3(-40, 60, -40);
			Set(sun.GetComponent<ShadowRotator>(), "anchor", anchor.transform);

			var quad = new Mesh();
			quad.SetVertices(new List<Vector3> { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) });
			quad.SetUVs(0, new List<Vector2> { Vector2.zero, Vector2.right, Vector2.one, Vector2.up });
			quad.SetTriangles(new List<int> { 0, 1, 2, 0, 2, 3 }, 0);
			Set(camera.AddComponent<FlaresRenderer>(), "_flareMesh", quad);
			foreach (var x in new[] { -20, 20 })
			{
				var lamp = new GameObject("Lamp", typeof(FlareProxy), typeof(MeshRenderer), typeof(PlanarShadowCaster));
				lamp.transform.position = new Vector3(x, 6, 0);
				lamp.transform.rotation = Quaternion.Euler(0, 180, 0);
			}

			foreach (var field in GameObject.FindWithTag("SpawnPoints").GetComponent<SpawnPoints>().ForceFields)
			{
				var look = field.ForceField.gameObject.AddComponent<SwitchMaterial>();
				Set(look, "_team", field.Team);
				Set(look, "_renderer", field.ForceField.gameObject.AddComponent<MeshRenderer>());
			}
		}

		/// <summary>
		/// What the tutorial mission's mode object (picker's tutorialGameMode) holds in a battle scene: the spawn points,
		/// the rings with the zone the car must keep to on the way to each, the hint bubbles, the bot's crate run; and the
		/// shooting area ("HudLabels": the aiming area and a crosshair) the mission hides until the fight.
		/// </summary>
		static void AddTutorialMission(GameModePicker picker)
		{
			var mode = picker.GetComponentInChildren<TutorialGameMode>(true);
			var mission = mode.gameObject;
			mode.playerStawnPoint = Child(mission, "PlayerSpawn").transform;
			mode.playerStawnPoint.position = new Vector3(0, 0, -40);
			mode.botStawnPoint = Child(mission, "BotSpawn").transform;
			// Ahead of the last ring along the heading the player's car is turned to (144 degrees), facing back at it.
			mode.botStawnPoint.position = TutorialRings[TutorialRings.Length - 1] + Quaternion.Euler(0, 144, 0) * Vector3.forward * 15;
			mode.botStawnPoint.rotation = Quaternion.Euler(0, -36, 0);
			mode.waypointsPath = Child(mission, "Rings").transform;
			mode.inclinationPath = Child(mission, "Zones").transform;
			var from = mode.playerStawnPoint.position;
			foreach (var at in TutorialRings)
			{
				var ring = Child(mode.waypointsPath.gameObject, "Ring", typeof(BoxCollider), typeof(Trigger));
				ring.GetComponent<BoxCollider>().isTrigger = true;
				ring.transform.position = at;
				ring.transform.rotation = Quaternion.LookRotation(at - from);
				var zone = Child(mode.inclinationPath.gameObject, "Zone", typeof(BoxCollider), typeof(Trigger));
				zone.GetComponent<BoxCollider>().isTrigger = true;
				zone.transform.position = (at + from) / 2;
				from = at;
			}
			mode.bubbles = new[] { Child(mission, "Bubble Rings"), Child(mission, "Bubble Fight") };
			mode.botCubePickup = new AnimationClip { name = "botCubePickup" };

			var labels = Tagged("HudLabels");
			labels.AddComponent<RectTransform>();
			labels.transform.position = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
			var aim = GameObject.FindWithTag("TargetArea").GetComponent<RectTransform>();
			aim.SetParent(labels.transform, false);
			aim.anchorMin = new Vector2(0.2f, 0.2f);
			aim.anchorMax = new Vector2(0.8f, 0.8f);
			aim.sizeDelta = Vector2.zero;
			Child(labels, "Crosshair", typeof(RectTransform), typeof(Crosshair));
		}
	}
}
