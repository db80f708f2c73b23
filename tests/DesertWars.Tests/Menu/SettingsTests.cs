/*
 * Tests of the settings screen, which is opened from the top bar's button and read from
 * Gui.TopOverlay one frame later. They set sliders, toggles and buttons, then check the audio
 * mixer, PlayerPrefs, the quality and locale services and the dialogs that come up. Some also
 * restart the game or start it online to see that settings are kept or wiped.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using LordaraLib.Localization;
using LordaraLib.QualitySwitcher;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Menu
{
	/// <summary>The settings screen opened from the top bar: sound, quality, input, language, sign-in, links, tabs, promo codes, account.</summary>
	public class SettingsTests : MenuTest
	{
		SettingsScreen OpenSettings()
		{
			// One frame passes after the press before the overlay is taken as the settings screen.
			Press(Bar, "_settingsButton");
			Frames(1);
			return (SettingsScreen)Gui.TopOverlay;
		}

		[Fact]
		public void SoundAtTheBottomMutesQualityAndInputAreKept()
		{
			InMenu();
			var settings = OpenSettings();

			// At -40 the sound slider is treated as mute. The mixer and prefs get -100 and the
			// normalized value becomes 0, while music at -20 passes through unchanged.
			Part<Slider>(settings, "_soundVolume").value = -40;
			Part<Slider>(settings, "_musicVolume").value = -20;
			// Quality toggle 2 selects quality 2, and turning the joystick on saves Input as 1.
			Part<Toggle[]>(settings, "_qualityToggles")[2].isOn = true;
			settings.SetJoystick(true);

			float sound, music;
			Part<AudioMixer>(settings, "_audioMixer").GetFloat("Sounds", out sound);
			Part<AudioMixer>(settings, "_audioMixer").GetFloat("Music", out music);
			Assert.Equal(-100f, sound);
			Assert.Equal(-20f, music);
			Assert.Equal(-100f, PlayerPrefs.GetFloat("Sounds"));
			// The default of 1 in this read means the 0 must have been written by the screen.
			Assert.Equal(0f, PlayerPrefs.GetFloat("SoundsNormalized", 1));
			Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
			Assert.Equal(2, Resolve<QualitySettingsManager>().CurrentQuality);
			Assert.Equal(1, PlayerPrefs.GetInt("Input"));
			Assert.Empty(Errors);

			// The game's audio has the one mixer, and the next start shows the saved volumes.
			Part<AudioMixer>(Resolve<AudioMixerSettingsLoader>(), "_audioMixer").GetFloat("Music", out music);
			Assert.Equal(-20f, music);
			Restart();
			Frames(1);
			Assert.Equal(-20f, Part<Slider>(OpenSettings(), "_musicVolume").value);
		}

		[Fact]
		public void TappingALanguageSwitchesTheLocaleAndItsHighlight()
		{
			InMenu();
			var settings = OpenSettings();
			settings.ShowLanguageScreen();

			var items = Part<System.Collections.Generic.List<LanguageItem>>(settings, "_languageItems");
			// Tapping German sets de_DE, paints its name yellow and every other name white.
			// Italian is not offered at all.
			var german = items.Single(i => i.Language == "de_DE");
			german.Button.onClick.Invoke();

			Assert.Equal("de_DE", Resolve<LocalizationData>().CurrentLocale);
			Assert.Equal(Color.yellow, german.Name.color);
			Assert.All(items.Where(i => i != german), i => Assert.Equal(Color.white, i.Name.color));
			Assert.DoesNotContain(items, i => i.Language == "it_IT");
			Assert.Empty(Errors);
		}

		[Fact]
		public void SignInLabelOffersWhatItsClickDoesAndLinksOpen()
		{
			InMenu();
			var settings = OpenSettings();
			var label = Part<TMPro.TextMeshProUGUI>(settings, "_googlePlayButtonLabel");
			// If already signed in, one click signs out, so each run starts from the enable label.
			// Each later click toggles the state and the label.
			if (Resolve<GooglePlayLoginIntegration>().LoggedIn) settings.OnClickGooglePlay();
			Assert.Equal(Loc("google_play_games_enable"), label.text);

			settings.OnClickGooglePlay();
			Assert.True(Resolve<GooglePlayLoginIntegration>().LoggedIn);
			Assert.Equal(Loc("google_play_games_disable"), label.text);
			Assert.Equal(Loc("google_play_games_enabled"), Text(settings, "_googlePlayStatus"));

			settings.OnClickGooglePlay();
			Assert.False(Resolve<GooglePlayLoginIntegration>().LoggedIn);
			Assert.Equal(Loc("google_play_games_enable"), label.text);

			settings.ToUClick();
			settings.PPClick();
			settings.JoinFacebook();
			settings.JoinVK();
			// Each of the four link handlers logs one http OpenURL.
			Assert.Equal(4, Log.Count(l => l.StartsWith("Application.OpenURL: http")));
			settings.OnClickChangeName();
			Assert.IsType<ChangeNameScreen>(Gui.TopOverlay);
		}

		[Fact]
		public void ATabShowsAloneAmongItsPanel()
		{
			InMenu();
			var settings = OpenSettings();

			// ShowTab(1) leaves only tab 1 visible, at alpha 1, and only that tab catches
			// raycasts.
			settings.ShowTab(1);

			var alphas = settings.tabs.Select(t => Part<CanvasGroup>(t, "_canvasGroup").alpha).ToArray();
			Assert.Equal(new[] { 0f, 1f, 0f }, alphas);
			Assert.Equal(new[] { false, true, false }, settings.tabs.Select(t => Part<CanvasGroup>(t, "_canvasGroup").blocksRaycasts).ToArray());

			Menu.OpenQuests();
			var quests = (QuestScreen)Gui.TopScreen;
			var career = quests.GetComponentInChildren<CareerPage>(true);
			// On the quest screen, tab 1 activates the career page and tab 0 deactivates it.
			quests.ShowTab(1);
			Assert.True(Part<bool>(career, "_isActive"));
			quests.ShowTab(0);
			Assert.False(Part<bool>(career, "_isActive"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void APromoCodeGivesItsGiftOnceAndABadOrEmptyCodeGivesNothing()
		{
			InMenu();
			var money = Resolve<MoneyModule>();
			int soft = money.Ingame;

			EnterPromo("SPRING", "ingame", "700");
			Assert.Equal(Loc("promocode_activated"), Box);
			Assert.Equal(soft + 700, money.Ingame);

			// A second SPRING and an unknown code each show their own message, and neither changes
			// the money.
			EnterPromo("SPRING", null, null);
			Assert.Equal(Loc("promocode_already_activated"), Box);
			EnterPromo("NOSUCHCODE", null, null);
			Assert.Equal(Loc("promocode_bad_code"), Box);
			Assert.Equal(soft + 700, money.Ingame);

			// An empty code opens no dialog at all.
			EnterPromo("", null, null);
			Assert.Null(Dialog);
			Assert.Empty(Errors);
		}

		[Fact]
		public void DeletingTheAccountIsRefusedOffline()
		{
			InMenu();
			// Offline, deletion is refused with an "Offline mode" box.
			OpenSettings().DeleteData();

			Assert.IsType<MessageBoxScreen>(Dialog);
			Assert.Equal("Offline mode", Text(Dialog, "_caption"));
		}

		[Fact]
		public void DeletingTheAccountOnlineForgetsThePlayer()
		{
			// This test starts with the tutorial off instead of going through InMenu. Input is
			// saved so that its removal can be checked after deletion.
			Config.DisableTutorial = true;
			Start();
			Frames(1);
			PlayerPrefs.SetInt("Input", 1);

			OpenSettings().DeleteData();
			Press(Gui.TopOverlay, "_confirmButton");
			// The result of this wait is not asserted; the message checks below cover it.
			Run(() => Dialog is GenericMessageBoxScreen);

			Assert.Equal(Loc("please_restart"), Box);
			Assert.False(PlayerPrefs.HasKey("Input"));
			Assert.Empty(Errors);
		}
	}
}
