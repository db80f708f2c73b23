/*
 * Starts in the main menu and checks the garage's looks and audio: when the blur image effect is
 * on, that the car's shadow projector samples its own camera's render texture, the podium's shader
 * swap, and how the music controller fades and keeps tracks. Tracks lists every AudioSource under
 * the MusicController, inactive ones included, so tests can count which ones are enabled.
 */
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace DesertWars.Tests.Misc
{
	/// <summary>The main menu's looks and sound: the garage camera's blur, the car's projected shadow, the music, the volumes.</summary>
	public class MenuLooksTests : GameTest
	{
		static AudioSource[] Tracks { get { return Object.FindObjectOfType<MusicController>().GetComponentsInChildren<AudioSource>(true); } }

		[Fact]
		public void GarageBlursBehindTheListedScreensOnly()
		{
			StartInMenu();
			var blur = Object.FindObjectOfType<UnityStandardAssets.ImageEffects.BlurOptimized>();
			Assert.False(blur.enabled);

			// Premium turns the blur on, going back turns it off, and Settings leaves it off, so
			// only some screens blur the garage.
			Object.FindObjectOfType<MainMenuScreen>().OpenPremium();
			Assert.True(blur.enabled);

			Gui.GoBack();
			Assert.False(blur.enabled);
			Object.FindObjectOfType<MainMenuScreen>().OpenSettings();
			Assert.False(blur.enabled);
		}

		[Fact]
		public void GarageCarShadowIsProjectedFromItsOwnCameraTexture()
		{
			StartInMenu();
			var shadow = Object.FindObjectOfType<ProjectorShadowController>();
			var material = shadow.GetComponent<Projector>().material;
			var texture = shadow.GetComponent<Camera>().targetTexture;

			Assert.Equal(new[] { 1024, 1024 }, new[] { texture.width, texture.height });
			Assert.Same(texture, material.GetTexture("_ShadowTex"));
			// The prefab material's texture slot stays empty while the projector's material holds
			// the camera texture, so the projector draws with a separate material.
			Assert.Null(Part<Material>(shadow, "_materialPrefab").GetTexture("_ShadowTex"));
		}

		[Fact]
		public void PodiumWearsTheShowroomShaderAndReflectionsWhileEnabled()
		{
			StartInMenu();
			var podium = Object.FindObjectOfType<ShaderSwitcher>();
			var stand = podium.GetComponentInChildren<MeshRenderer>();
			Assert.Equal("Garage/Showroom", stand.sharedMaterial.shader.name);
			Assert.Equal(UnityEngine.Rendering.ReflectionProbeUsage.Simple, stand.reflectionProbeUsage);

			// Deactivating the podium puts the Standard shader and blended probes back on the same
			// renderer.
			podium.gameObject.SetActive(false);

			Assert.Equal("Standard", stand.sharedMaterial.shader.name);
			Assert.Equal(UnityEngine.Rendering.ReflectionProbeUsage.BlendProbes, stand.reflectionProbeUsage);
		}

		[Fact]
		public void MenuPlaysTheMenuTrackFadedIn()
		{
			StartInMenu();
			Frames(31);

			var playing = Tracks.Single(t => t.enabled);
			Assert.Equal("Menu", playing.name);
			Assert.Equal(1f, playing.volume);
			Assert.Empty(Errors);
		}

		[Fact]
		public void BattleTrackPickedAgainKeepsPlaying()
		{
			StartInMenu();
			var music = Resolve<MusicController>();
			// A fixed seed makes the six random picks the same on every run, including any repeat
			// of the track already playing.
			UnityEngine.Random.seed = 1;
			for (int i = 0; i < 6; i++)
			{
				music.PlayRandomBattleMusic();
				Frames(45);
				var playing = Tracks.Where(t => t.enabled).ToArray();
				Assert.Single(playing);
				Assert.Equal(1f, playing[0].volume);
			}
		}

		[Fact]
		public void BattleTrackPickedAgainStaysUpWhenTheSceneChangesDuringItsFade()
		{
			StartInMenu();
			var music = Resolve<MusicController>();
			music.PlayRandomBattleMusic();
			Frames(45);
			// Picks again until only one track is enabled right after a pick. That happens when
			// the playing track itself was picked and no second track began fading in.
			do { Frames(45); music.PlayRandomBattleMusic(); } while (Tracks.Count(t => t.enabled) > 1);
			var playing = Tracks.Single(t => t.enabled);
			Frames(5);

			// Five frames into that pick's fade, the active scene changes. The track must come
			// through still enabled and at full volume.
			UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName("main_menu_bg_new"));
			Frames(45);
			Assert.True(playing.enabled);
			Assert.Equal(1f, playing.volume);
		}

		[Fact]
		public void SavedVolumesReachTheMixerAndTheMasterVolume()
		{
			PlayerPrefs.SetFloat("Sounds", -20);
			PlayerPrefs.SetFloat("SoundsNormalized", 0.4f);
			StartInMenu();
			Frames(1);

			var mixer = Part<AudioMixer>(Resolve<AudioMixerSettingsLoader>(), "_audioMixer");
			float sounds, music;
			Assert.True(mixer.GetFloat("Sounds", out sounds));
			Assert.True(mixer.GetFloat("Music", out music));
			// Music, which this test never saves, reads 0 on the mixer. The saved SoundsNormalized
			// value becomes MasterAudio's master level.
			Assert.Equal(new[] { -20f, 0f }, new[] { sounds, music });
			Assert.Equal(0.4f, MasterAudio.MasterVolumeLevel);
		}
	}
}
