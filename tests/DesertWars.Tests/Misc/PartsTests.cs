/*
 * Covers small pieces: the start-up resolution cap per quality level, the balance preset checker
 * run as a separate process, the league and segmented sliders, components that turn off outside
 * the menu scene, and helper components checked shortly after they are placed. SetField writes a
 * private instance field by reflection, so tests can configure a component before it runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DesertWars.Tests.Misc
{
	/// <summary>The start's resolution cap and balance presets, the sliders, per-scene parts and the small inert parts.</summary>
	public class PartsTests : GameTest
	{
		/// <summary>
		/// Only non-public instance fields declared on the runtime type are looked up. An unknown
		/// name yields a null FieldInfo, and the call then throws.
		/// </summary>
		static void SetField(object owner, string name, object value)
		{
			owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
		}

		[Theory]
		[InlineData(1, 460, 1210, 680)]
		[InlineData(0, 460, 939, 528)]
		[InlineData(2, 320, 1920, 1080)]
		public void ScreenIsScaledDownToTheQualitysDensity(int quality, float dpi, int width, int height)
		{
			// On a 1920x1080 screen, quality 2 at 320 dpi keeps the full size. Quality 1 and 0 at
			// 460 dpi scale to 1210x680 and 939x528, both keeping roughly the 16:9 ratio.
			PlayerPrefs.SetInt("QualityLevel", quality);
			Engine.SetScreen(1920, 1080, dpi);
			StartInMenu();

			Assert.Equal(new[] { width, height }, new[] { Screen.width, Screen.height });
		}

		[Theory]
		[InlineData("0 1", "")]
		[InlineData("1 1", "Пресет №1 содержит неправильное количество тачек (1 вместо 6)")]
		[InlineData("2 1", "Несуществующий апгрейд машины №0 (Tank_9) в пресете №2")]
		public void BalancePresetRunChecksThePresetGivenOnTheCommandLine(string presetAndRuns, string result)
		{
			var dir = Directory.CreateDirectory(Path.Combine(DataPath, "presets")).FullName;
			// The names come in pairs, so the first line's 12 names make six cars. The second
			// line's two names make the one car the expected message reports as 1 instead of 6.
			// The third line starts with Tank_9, which the message reports as a missing upgrade.
			File.WriteAllLines(Path.Combine(dir, "presets.txt"), new[]
			{
				"Sedan_1 Vulcan_1 Golf_1 ShotGun_1 Police_1 Rocket_1 Hummer_1 Laser_1 MiniCooper_1 Vulcan_2 Ambulance_1 Rocket_2",
				"Sedan_1 Vulcan_1",
				"Tank_9 Vulcan_1 Golf_1 ShotGun_1 Police_1 Rocket_1 Hummer_1 Laser_1 MiniCooper_1 Vulcan_2 Ambulance_1 Rocket_2",
			});
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll") + " 30 - " + presetAndRuns)
			{
				WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			start.Environment["XDG_DATA_HOME"] = dir;
			// The results file is named after the first character of presetAndRuns, the preset
			// number.
			var file = Path.Combine(dir, "results_preset_" + presetAndRuns[0] + ".txt");
			// The example's servers take the shipped config's ports: another start running beside it is waited for.
			for (int attempt = 0; attempt < 20 && !File.Exists(file); attempt++)
				using (var example = Process.Start(start))
				{
					// Output containing "in use" makes the loop pause 3 seconds. The loop stops
					// after 20 starts or as soon as the results file exists.
					if (example.StandardOutput.ReadToEnd().Contains("in use"))
						System.Threading.Thread.Sleep(3000);
					example.WaitForExit(60000);
				}

			Assert.Equal(result, File.ReadAllText(file));
		}

		[Fact]
		public void LeagueSliderShowsThePointsAgainstTheLeaguesTop()
		{
			StartInMenu();
			Frames(1);
			var slider = Part<DesertWars.DiagonalCutSlider>(UnityEngine.Object.FindObjectOfType<DesertWars.PlayerStatsOverlay>(), "_leagueSlider");
			var leaderboard = Resolve<LordaraLib.SharedLogic.Modules.DesertWarsLeaderboardModule>();

			Assert.Equal(leaderboard.HonorPoints + " " + leaderboard.GetMaxHonorPointForLeague(leaderboard.League), Part<TMPro.TextMeshProUGUI>(slider, "_points").text);
			// No points yet: the bar is empty, its diagonal corner too.
			Assert.Equal(0f, Part<UnityEngine.UI.Image>(slider, "_corner").fillAmount);
			Assert.Equal(0f, Part<RectTransform>(slider, "_fill").rect.width);
		}

		[Fact]
		public void SegmentedRingLightsItsShareOfSegments()
		{
			StartInMenu();
			var ring = new GameObject("Ring", typeof(RectTransform), typeof(DesertWars.CircularSegmentedSlider));
			var segment = new GameObject("Segment", typeof(UnityEngine.UI.Image));
			segment.transform.SetParent(ring.transform);
			var slider = ring.GetComponent<DesertWars.CircularSegmentedSlider>();
			SetField(slider, "_segmentImage", segment.GetComponent<UnityEngine.UI.Image>());
			SetField(slider, "_totalSegments", 12);
			SetField(slider, "_segmentsContainer", new GameObject("Segments").transform);

			// It is called twice with 0.5 on 12 segments. A count of 12 shows the second call
			// rebuilds rather than adds, 6 segments are lit, and each segment turns 360 / 12 = 30
			// degrees past the one before.
			slider.CreateSlider(0.5f);
			slider.CreateSlider(0.5f);

			var segments = Part<Transform>(slider, "_segmentsContainer").GetComponentsInChildren<UnityEngine.UI.Image>(true);
			Assert.Equal(12, segments.Length);
			Assert.Equal(6, segments.Count(s => s.color == Color.white));
			Assert.Equal(30f, segments[1].rectTransform.localRotation.eulerAngles.z, 3);
			// The template segment is hidden once its copies exist.
			Assert.False(segment.activeSelf);
		}

		[Fact]
		public void InertPartsDoTheirSmallWorkWhenPlaced()
		{
			StartInMenu();
			var list = new GameObject("List");
			new GameObject("EditorPlaceholder").transform.SetParent(list.transform);
			list.AddComponent<DesertWars.RemoveChildrenOnAwake>();
			var once = new GameObject("Once", typeof(OnStartDelete));
			var record = new GameObject("Record", typeof(ReplayKitButton));
			var sparks = new GameObject("Sparks", typeof(ParticleSystem));
			// AddComponent on an inactive object defers Awake and OnEnable, so the delay is
			// written before the component first runs.
			sparks.SetActive(false);
			SetField(sparks.AddComponent<DelayedParticleSystemCollision>(), "_delay", 0.5f);
			sparks.SetActive(true);
			var follower = new GameObject("Follower", typeof(DesertWars.SimplePlayerFollower));
			follower.transform.position = Vector3.one;
			Frames(1);

			Assert.Equal(0, list.transform.childCount);
			// Unity's overloaded == reports a destroyed object as null, which shows OnStartDelete
			// removed its object.
			Assert.True(once == null);
			Assert.False(record.activeSelf);
			Assert.Equal(Vector3.one, follower.transform.position);
			Assert.False(sparks.GetComponent<ParticleSystem>().collision.enabled);
			Frames(16);
			Assert.True(sparks.GetComponent<ParticleSystem>().collision.enabled);
			sparks.SetActive(false);
			Assert.False(sparks.GetComponent<ParticleSystem>().collision.enabled);

			var pid = new DesertWars.SimplePID(2f, 0.5f, 0.1f);
			// With gains 2, 0.5 and 0.1, a first update with error 1 over 0.5 gives 2·1 +
			// 0.5·(1·0.5) + 0.1·(1/0.5) = 2 + 0.25 + 0.2 = 2.45.
			Assert.Equal(2.45f, pid.Update(1f, 0.5f), 4);
			pid.Reset();
			// Reset forgets the last error, not the integral.
			Assert.Equal(2.7f, pid.Update(1f, 0.5f), 4);
		}

		[Fact]
		public void MenuOnlyPartsGoOffInBattle()
		{
			StartInMenu();
			// Builds an object whose SceneDependentComponent and SceneDependentObject are both set
			// to be off in battle, with its AudioSource as the controlled behaviour.
			Func<GameObject> make = () =>
			{
				var go = new GameObject("GarageOnly", typeof(AudioSource), typeof(DesertWars.SceneDependentComponent), typeof(DesertWars.SceneDependentObject));
				SetField(go.GetComponent<DesertWars.SceneDependentComponent>(), "_components", new Behaviour[] { go.GetComponent<AudioSource>() });
				SetField(go.GetComponent<DesertWars.SceneDependentComponent>(), "_activeInBattle", false);
				SetField(go.GetComponent<DesertWars.SceneDependentObject>(), "ActiveInBattle", false);
				return go;
			};
			var inMenu = make();
			Frames(1);
			Gui.Get<MainMenuScreen>().Play();
			Assert.True(Run(() => SceneManager.GetActiveScene().name == "Desert_Cosmodrome"));
			var inBattle = make();
			Frames(1);

			// The copy made in the menu keeps both the object and its audio on. The copy made
			// after Desert_Cosmodrome became active has both off after one frame.
			Assert.True(inMenu.activeSelf && inMenu.GetComponent<AudioSource>().enabled);
			Assert.False(inBattle.activeSelf || inBattle.GetComponent<AudioSource>().enabled);
		}
	}
}
