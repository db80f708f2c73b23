/*
 * Builds the battle and debug scenes, and the match's screens, HUD and pickup crates.
 * RegisterBattleScenes maps both battle scene names to BuildBattleScene and the debug name to
 * BuildDebugScene. Each scene starts from BuildArena, which lays out the ground, team spawns,
 * pickup points, bot points, camera rig and aiming area, then adds arena physics. BuildBattleScene
 * passes the arena's pickup points to every game mode through Mode. RegisterMatchPrefabs gives
 * Engine one builder per screen or crate; these assemble objects with Screen, Child and Parts and
 * wire fields through Set by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using EVP;
using TestPlugins.DesertWars.Protobuff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Host
	{
		/// <summary>A match mode's object, inactive until picked, with the matchmaking connector that runs its match.</summary>
		static T Mode<T>(GameModePicker picker, CubeSpawnPoint[] cubes) where T : GameModeBase
		{
			// The child is named after the mode type, for example "TeamDeathmatchGameMode", and
			// carries the grab-points connector for every mode.
			var go = Child(picker.gameObject, typeof(T).Name, typeof(T), typeof(ConnectAndJoinToGrabPoints));
			go.SetActive(false);
			// Every mode receives the same cubes array instance, not a copy.
			Set(go.GetComponent<T>(), "_cubeSpawnPoints", cubes);
			// Overview is an empty child transform; its position is not set here.
			Set(go.GetComponent<T>(), "overviewCameraPosition", Child(go, "Overview").transform);
			return go.GetComponent<T>();
		}

		/// <summary>The debug scene (DebugGameMode with its one-player connector); nothing in the game loads it.</summary>
		public const string DebugScene = "DebugScene";

		/// <summary>Where the pickups of a battle appear, by type: TeamDeathmatchGameMode spawns on them.</summary>
		static readonly PickableType[] CubePoints =
		{
			PickableType.Health, PickableType.Health, PickableType.Damage, PickableType.Damage,
			PickableType.Barrier, PickableType.Barrier, PickableType.RemainingHealth, PickableType.Barrel,
		};

		static void RegisterBattleScenes()
		{
			// Desert01 and City01 share one builder, so both build identical arenas.
			Engine.RegisterScene(SceneNames.Desert01, BuildBattleScene);
			Engine.RegisterScene(SceneNames.City01, BuildBattleScene);
			Engine.RegisterScene(DebugScene, BuildDebugScene);
		}

		/// <summary>
		/// A battle scene: the mode picker with the game modes (inactive until picked, each with the matchmaking
		/// connector), and the arena.
		/// </summary>
		static void BuildBattleScene()
		{
			var cubes = BuildArena();
			var picker = new GameObject("GameModePicker", typeof(GameModePicker)).GetComponent<GameModePicker>();
			// The picker's mode list is TeamDeathmatch first, then GrabPoints. The tutorial is
			// kept out of this list and set in its own field.
			var modes = new GameModeBase[] { Mode<TeamDeathmatchGameMode>(picker, cubes), Mode<GrabPointsGameMode>(picker, cubes) };
			var tutorial = Child(picker.gameObject, "TutorialMission", typeof(TutorialGameMode), typeof(ConnectAndJoinTutorial));
			tutorial.SetActive(false);
			Set(picker, "gameModes", modes);
			Set(picker, "tutorialGameMode", tutorial.GetComponent<TutorialGameMode>());
			// Runs last, once the picker already holds its modes and its tutorial.
			AddTutorialMission(picker);
		}

		/// <summary>The debug scene: the player's spawn point, one preset of two bots at half health, the round banner.</summary>
		static void BuildDebugScene()
		{
			// The returned pickup points are dropped, because the debug mode takes none.
			BuildArena();
			var mode = new GameObject("DebugGameMode", typeof(DebugGameMode), typeof(ConnectAndJoinDebugScene)).GetComponent<DebugGameMode>();
			mode.playerStawnPoint = Child(mode.gameObject, "PlayerSpawn").transform;
			var preset = new BotSpawnPreset { name = "Two", spawnPoints = new List<BotSpawnPreset.PositionAndHealth>() };
			for (int i = 0; i < 2; i++)
			{
				var point = Child(mode.gameObject, "Bot " + i).transform;
				// Worked example: i=0 gives (-3, 0, 20) and i=1 gives (3, 0, 20), so the two bots
				// stand 6 apart.
				point.position = new Vector3(i * 6 - 3, 0, 20);
				// A health of 0.5 applies to each bot in the preset.
				preset.spawnPoints.Add(new BotSpawnPreset.PositionAndHealth { point = point, health = 0.5f });
			}
			mode.botSpawnPresets = new[] { preset };

			// The round banner and the keys (F5, F6) that try it.
			var banner = new GameObject("RoundResults", typeof(RectTransform), typeof(Animator), typeof(RoundResultsAnimation.RoundResultsAnimation));
			banner.SetActive(false);
			// Two presets, green first and red second.
			Set(banner.GetComponent<RoundResultsAnimation.RoundResultsAnimation>(), "_presets", new[]
			{
				new RoundResultsAnimation.Preset { BackgroundColor = Color.green },
				new RoundResultsAnimation.Preset { BackgroundColor = Color.red },
			});
			// The test object's only link is the banner, set here by field name.
			Set(new GameObject("RoundResultsTest", typeof(RoundResultsAnimation.RoundResultsTestScript)).GetComponent<RoundResultsAnimation.RoundResultsTestScript>(),
				"_roundResultsAnimation", banner.GetComponent<RoundResultsAnimation.RoundResultsAnimation>());
		}

		/// <summary>
		/// What every battle arena holds: the ground, the teams' spawn points behind their force fields, the pickup points,
		/// the bots' patrol points and speed zones, the camera rig, the aiming area and the pickup spawner. Returns the
		/// pickup points.
		/// </summary>
		static CubeSpawnPoint[] BuildArena()
		{
			var ground = new GameObject("Ground", typeof(BoxCollider));
			ground.transform.position = new Vector3(0, -0.5f, 0);
			// A default 1-unit box scaled 1 tall and centred at y=-0.5 puts the top surface
			// exactly at y=0, over 200 by 200.
			ground.transform.localScale = new Vector3(200, 1, 200);
			var spawns = Tagged("SpawnPoints");
			var spawnPoints = spawns.AddComponent<SpawnPoints>();
			var fields = new List<SpawnForceField>();
			foreach (var team in new[] { Team.Alpha, Team.Beta })
			{
				// Alpha gets side -1 and Beta gets +1, which mirrors every position below along z.
				float side = team == Team.Alpha ? -1 : 1;
				for (int i = 0; i < 3; i++)
				{
					var point = Child(spawns, team + " " + i, typeof(SpawnPoint));
					point.GetComponent<SpawnPoint>().Team = team;
					// For Alpha, x runs -8, 0, 8 at z=-60. Each point faces -side along z, which
					// is toward the centre.
					point.transform.position = new Vector3(i * 8 - 8, 0, side * 60);
					point.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -side));
				}
				var field = Child(spawns, "ForceField " + team, typeof(BoxCollider)).GetComponent<BoxCollider>();
				// The field stands at z=±50, 10 units nearer the centre than its team's spawns.
				field.transform.position = new Vector3(0, 0, side * 50);
				fields.Add(new SpawnForceField { ForceField = field, Team = team });
				// The enter and leave triggers share the field's position and a 30x10x10 size, and
				// each is handed the field's collider.
				var enter = Child(spawns, "ForceField " + team + " enter", typeof(BoxCollider), typeof(UnblockForcefieldOnEnter));
				enter.GetComponent<BoxCollider>().isTrigger = true;
				enter.transform.position = field.transform.position;
				enter.transform.localScale = new Vector3(30f, 10f, 10f);
				Set(enter.GetComponent<UnblockForcefieldOnEnter>(), "forceFieldCollider", field);
				var leave = Child(spawns, "ForceField " + team + " leave", typeof(BoxCollider), typeof(BlockForcefieldOnLeave));
				leave.GetComponent<BoxCollider>().isTrigger = true;
				leave.transform.position = field.transform.position;
				leave.transform.localScale = new Vector3(30f, 10f, 10f);
				Set(leave.GetComponent<BlockForcefieldOnLeave>(), "forceFieldCollider", field);
			}
			// Assigned after the loop, so the array is Alpha then Beta. AddArenaPhysics reads it.
			spawnPoints.ForceFields = fields.ToArray();

			var pickups = new GameObject("PickupPoints");
			// One point per CubePoints entry, 8 in all, each typed and named by that entry, for
			// example "Health 0".
			var cubes = new CubeSpawnPoint[CubePoints.Length];
			for (int i = 0; i < cubes.Length; i++)
			{
				cubes[i] = Child(pickups, CubePoints[i] + " " + i, typeof(CubeSpawnPoint)).GetComponent<CubeSpawnPoint>();
				cubes[i].type = CubePoints[i];
				// Points alternate x=-20 and 20 while z steps by 5, from (-20, 0, -20) at i=0 to
				// (20, 0, 15) at i=7.
				cubes[i].transform.position = new Vector3(i % 2 == 0 ? -20 : 20, 0, i * 5 - 20);
			}

			var patrol = new GameObject("BotPoints");
			for (int i = 0; i < 6; i++)
				Child(patrol, "Point " + i, typeof(BotRandomPoint)).transform.position = new Vector3(i % 2 == 0 ? -30 : 30, 0, i * 16 - 40);
			// Two speed zones on the centre line at z=-25 and 25, each a default 1-unit trigger
			// box.
			foreach (var z in new[] { -25, 25 })
			{
				var zone = new GameObject("SpeedZone", typeof(BoxCollider), typeof(BotSpeedLimit));
				zone.GetComponent<BoxCollider>().isTrigger = true;
				zone.transform.position = new Vector3(0, 0, z);
			}

			var rig = Tagged("CameraController");
			rig.AddComponent<VehicleCameraController>();
			// The MainCamera tag makes this the camera Camera.main returns.
			Child(rig, "Camera", typeof(Camera), typeof(CameraSpeedEffects), typeof(CameraShake), typeof(CameraShakeRandom)).tag = "MainCamera";
			// GetChild(0) relies on the camera being the rig's first child, the one just made.
			AddBattleRendering(rig.transform.GetChild(0).gameObject);

			var aim = Tagged("TargetArea");
			aim.AddComponent<RectTransform>();
			var area = aim.AddComponent<TargetArea>();
			area.ammoBlock = Child(aim, "Ammo");
			// Ten ammo bars, "Bar 0" to "Bar 9", all under the Ammo block.
			var bars = new GameObject[10];
			for (int i = 0; i < bars.Length; i++)
				bars[i] = Child(area.ammoBlock, "Bar " + i);
			Set(area, "_ammoBars", bars);

			Tagged("PickableSpawn").AddComponent<AnimatedPickableSpawn>();
			// Must run after ForceFields is assigned above, because it adds one crate pusher per
			// field.
			AddArenaPhysics(spawnPoints);
			return cubes;
		}

		static void RegisterMatchPrefabs()
		{
			Engine.RegisterPrefab("HUD", BuildHud);
			Engine.RegisterPrefab("ResultsScreen", () =>
			{
				var screen = Screen<ResultsScreen>();
				// Three premium stars and three matching tweens are built as numbered children.
				Set(screen.GetComponent<ResultsScreen>(), "_premiumStars", Parts<Image>(screen, "PremiumStar", 3));
				Set(screen.GetComponent<ResultsScreen>(), "_premiumStarsTweens", Parts<TweenAnimation>(screen, "PremiumStarTween", 3));
				return screen;
			});
			Engine.RegisterPrefab("MatchStatisticScreen", () =>
			{
				var screen = Screen<MatchStatisticScreen>();
				// The player row is built as a child of the screen, and the screen uses it as its
				// row prefab.
				var row = Child(screen, "PlayerRow", typeof(RectTransform), typeof(MatchPlayerStatistic)).GetComponent<MatchPlayerStatistic>();
				Set(row, "_playerColor", Color.green);
				Set(row, "_enemyColor", Color.red);
				Set(screen.GetComponent<MatchStatisticScreen>(), "_playerStatsPrefab", row);
				// Allies fill the green team and Enemies the red, each starting with an empty
				// member list.
				Set(screen.GetComponent<MatchStatisticScreen>(), "_greenTeam", StatisticTeam(screen, "Allies"));
				Set(screen.GetComponent<MatchStatisticScreen>(), "_redTeam", StatisticTeam(screen, "Enemies"));
				return screen;
			});
			Engine.RegisterPrefab("HealthBar", () =>
			{
				var widget = Screen<HealthBar>();
				// AlignToWorldObject keeps the bar over its car, as it does for the car's widgets.
				widget.AddComponent<LordaraLib.UI.AlignToWorldObject>();
				var bar = widget.GetComponent<HealthBar>();
				Set(bar, "_highDamageParent", Child(widget, "HighDamage", typeof(RectTransform)).transform);
				Set(bar, "_lowDamageParent", Child(widget, "LowDamage", typeof(RectTransform)).transform);
				// The curve runs from 0.5 at time 0 to 0 at time 1.
				Set(bar, "_highDamageCurve", new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 0)));
				return widget;
			});
			Engine.RegisterPrefab("RespawnScreen", () =>
			{
				var screen = Screen<RespawnScreen>();
				// The stored value is the child GameObject itself, not its Button.
				Set(screen.GetComponent<RespawnScreen>(), "_paidRespawnButton", Child(screen, "PaidRespawn", typeof(Button)));
				return screen;
			});
			Engine.RegisterPrefab("VictoryScreen", () =>
			{
				var screen = Screen<VictoryScreen>();
				// The Animator is added with no controller assigned here.
				screen.AddComponent<Animator>();
				return screen;
			});
			// Each crate name maps to one type; for example, pickable_heal gives Health.
			Engine.RegisterPrefab("pickable_heal", () => Pickup("pickable_heal", PickableType.Health));
			Engine.RegisterPrefab("pickable_damage", () => Pickup("pickable_damage", PickableType.Damage));
			Engine.RegisterPrefab("pickable_barrier", () => Pickup("pickable_barrier", PickableType.Barrier));
			Engine.RegisterPrefab("pickable_barrel", () => Pickup("pickable_barrel", PickableType.Barrel));
			Engine.RegisterPrefab("pickable_godmode", () => Pickup("pickable_godmode", PickableType.GodMode));
		}

		/// <summary>
		/// The battle HUD: the panels the modes switch by name, the health bar over a sized parent with its segments, the
		/// team panels of three, the ammo bars, and the effect icon its pool copies (it hides itself).
		/// </summary>
		static GameObject BuildHud()
		{
			var root = Screen<HUD>();
			root.AddComponent<CanvasGroup>();
			var hud = root.GetComponent<HUD>();
			// The two mode panels are plain children the HUD holds by field.
			Set(hud, "_skirmishPanel", Child(root, "SkirmishPanel", typeof(RectTransform)));
			Set(hud, "_grabPointsPanel", Child(root, "GrabPointsPanel", typeof(RectTransform)));
			hud.statsButton = Child(root, "StatisticButton", typeof(Button));
			hud._healthBarGroup = Child(root, "Health", typeof(RectTransform));
			// The bar and barrier images are children of the health group, not of the root.
			Set(hud, "_healthBar", Child(hud._healthBarGroup, "Bar", typeof(Image)).GetComponent<Image>());
			Set(hud, "_barrier", Child(hud._healthBarGroup, "Barrier", typeof(Image)).GetComponent<Image>());
			var segments = Child(root, "Segments", typeof(HorizontalLayoutGroup));
			Set(hud, "_barsLayout", segments.GetComponent<HorizontalLayoutGroup>());
			// Eight segments under a horizontal layout, stored as GameObjects rather than
			// RectTransforms.
			Set(hud, "_bars", Parts<RectTransform>(segments, "Segment", 8).Select(t => t.gameObject).ToArray());
			Set(hud, "_ammoBars", Parts<RectTransform>(root, "AmmoBar", 10).Select(t => t.gameObject).ToArray());
			// Each side gets three icons, three counts and three respawn markers, built as
			// numbered children.
			hud._playerTeamIcons = Parts<Image>(root, "AllyIcon", 3);
			hud._playerTeamCubes = Parts<TextMeshProUGUI>(root, "AllyCount", 3);
			Set(hud, "_playerTeamOnRespawn", Parts<RectTransform>(root, "AllyRespawn", 3).Select(t => t.gameObject).ToArray());
			hud._enemyTeamIcons = Parts<Image>(root, "EnemyIcon", 3);
			hud._enemyTeamCubes = Parts<TextMeshProUGUI>(root, "EnemyCount", 3);
			Set(hud, "_enemyTeamOnRespawn", Parts<RectTransform>(root, "EnemyRespawn", 3).Select(t => t.gameObject).ToArray());
			hud.effectsBlock = Child(root, "Effects", typeof(RectTransform));
			// The icon template lives inside the effects block.
			Set(hud, "_effectIconPrefab", Child(hud.effectsBlock, "EffectIcon", typeof(EffectIcon)).GetComponent<EffectIcon>());
			// Driving buttons are added last, after every HUD field is set.
			AddDrivingButtons(hud);
			return root;
		}

		static MatchStatisticTeam StatisticTeam(GameObject screen, string name)
		{
			return new MatchStatisticTeam { Container = Child(screen, name, typeof(RectTransform)).transform, Members = new List<MatchPlayerStatistic>() };
		}

		/// <summary>Numbered children of the parent, each carrying the part.</summary>
		static T[] Parts<T>(GameObject parent, string name, int count) where T : Component
		{
			// Names run from "name 0" upward; a count of 0 returns an empty array.
			var parts = new T[count];
			for (int i = 0; i < count; i++)
				parts[i] = Child(parent, name + " " + i, typeof(T)).GetComponent<T>();
			return parts;
		}

		/// <summary>A pickup crate: a networked body with its model and the trigger a car drives into.</summary>
		static GameObject Pickup(string name, PickableType type)
		{
			var crate = new GameObject(name, typeof(PhotonView), typeof(Rigidbody), typeof(BoxCollider), typeof(PickupItem));
			// A mass of 200 gives the crate its weight; the trigger below is a separate child from
			// the solid collider on the root.
			crate.GetComponent<Rigidbody>().mass = 200;
			var item = crate.GetComponent<PickupItem>();
			item._pickableType = type;
			Set(item, "_model", Child(crate, "Model"));
			var trigger = Child(crate, "Trigger", typeof(BoxCollider));
			trigger.GetComponent<BoxCollider>().isTrigger = true;
			Set(item, "_trigger", trigger);
			return crate;
		}
	}
}
