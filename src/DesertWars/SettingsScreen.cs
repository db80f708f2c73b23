/*
 * Builds and runs a tabbed settings panel with three tabs: settings, language and promo codes. On
 * Start it gets its injected services, sets the volume sliders from the audio mixer, makes one
 * language entry per locale and marks the current one, sets up the sign-in labels and the quality
 * toggles, and adds a click sound to every button. Slider moves write to the mixer and to
 * PlayerPrefs. Locale and sign-in events redraw the language marks and sign-in labels until
 * OnDestroy unsubscribes. Data deletion and promo codes go through the request queue, and their
 * results appear in message boxes.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using MessagePack;
using LordaraLib.ClientConfig;
using LordaraLib.Localization;
using LordaraLib.QualitySwitcher;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using PromoModule = LordaraLib.SharedLogicClient.SharedLogicCommand.PromoModule;
using LordaraLib.UI;
using S;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

namespace DesertWars
{
	public class SettingsScreen : TabPanel
	{
		#region Dependencies

		[Dependency]
		private AndroidNotifications _androidNotifications;
		
		[Dependency]
		private PlayerIdentity _playerIdentity;

		[Dependency]
		private LocalizationData _localization;

		[Dependency]
		private GooglePlayLoginIntegration _googlePlayLoginIntegration;

		[Dependency]
		private QualitySettingsManager _qualitySettingsManager;

		[Dependency]
		private AudioMixerSettingsLoader _audioMixerLoader;
		
		[Dependency]
		private LevelInitializer _levelInitializer;
		
		[Dependency]
		private SpritesDatabase _spritesDatabase;
		
		[Dependency]
		private RequestQueue _requestQueue;

		#endregion
		
		#region Unity Editor
		
		public const string MusicKey = "Music";
		public const string SoundsKey = "Sounds";
		public const string SoundsKeyNormalized = "SoundsNormalized";
		public const string InputKey = "Input";

		[Header("Sound and music")] 
		[SerializeField]
		private AudioMixer _audioMixer;
		
		[SerializeField]
		private Slider _soundVolume;

		[SerializeField]
		private Slider _musicVolume;

		
		[Header("Language")]
		[SerializeField]
		private Transform _languageContainer;

		[SerializeField] 
		private LanguageItem _languageItem;
		
		private List<LanguageItem> _languageItems;

		#region Google play

		[Header("Google play / Game Center")] 
		[SerializeField]
		private TextMeshProUGUI _googlePlayStatus;
		
		[SerializeField]
		private TextMeshProUGUI _googlePlayButtonLabel;
		
		[SerializeField]
		private GameObject _socialNetworkButton;
		
		[SerializeField]
		private Image _googlePlayIcon;
		
		#endregion

		[Header("Graphics quality")]
		[SerializeField]
		private Toggle[] _qualityToggles;
		
		#endregion

		#region Misc Data

		[Header("Misc Data")] 
		[SerializeField]
		private TextMeshProUGUI _buildVersion;
		
		[SerializeField]
		private TextMeshProUGUI _playerId;

		#endregion
		
		#region PromoCodes
		
		[Header("PromoCodes")]
		[SerializeField]
		private TMP_InputField _promoCode;
		
		
		
		[SerializeField]
		private GameObject _promoCodesBtn;
			
		#endregion
		
		/// <summary>
		/// A slider left at this lowest value is turned into muteVolume when applied, so the
		/// far-left position silences the channel instead of staying at -40.
		/// </summary>
		private float minVolume = -40;
		private float muteVolume = -100;
		private AudioMixerGroup _soundsGroup;
		private AudioMixerGroup _musicGroup;
		/// <summary>
		/// Nothing in this class assigns this, so it keeps its default of 0 and both sliders span
		/// -40 to 0.
		/// </summary>
		private float maxVolume;

		[Dependency]
		private Gui _gui;
		
		private void Start()
		{
			// Injection has to run first, because every [Dependency] field used below is null
			// until BuildUp fills it.
			ContainerHolder.Container.BuildUp(this);

			_localization.OnChangeLocale += UpdateLanguageInstance;
			_localization.OnChangeLocale += UpdateSocialNetwork;
			
			// Sized for every locale, even though the skipped locale means one fewer item may be
			// added.
			_languageItems = new List<LanguageItem>(_localization.Languages.Count);

			_audioMixer.GetFloat(SoundsKey, out var soundVolume);
			
			_soundVolume.maxValue = maxVolume;
			_soundVolume.minValue = minVolume;

			// The slider value is set before its listener is added, so showing the stored mixer
			// value does not write it straight back to the mixer and PlayerPrefs.
			_soundVolume.value = soundVolume;
			
			_audioMixer.GetFloat(MusicKey, out var musicVolume);
			
			_musicVolume.maxValue = maxVolume;
			_musicVolume.minValue = minVolume;

			_musicVolume.value = musicVolume;
			
			_soundVolume.onValueChanged.AddListener(SetSoundVolume);
			_musicVolume.onValueChanged.AddListener(SetMusicVolume);

			_playerId.text = "ID: " + _requestQueue.PlayerId;
			_buildVersion.text = BuildVersionHelper.GetBuildVersion();

			for (int localeIndex = 0; localeIndex < _localization.Languages.Count; localeIndex++)
			{
				// This locale gets no entry, so the list can be shorter than Languages and its
				// positions stop matching locale indexes.
				if (_localization.Languages[localeIndex] == "it_IT")
				{
					continue;
				}

				var lang = _localization.Languages[localeIndex];

				var languageInstance = Object.Instantiate(_languageItem, _languageContainer, false);
				
				languageInstance.Name.text = _localization.Get(lang);
				// LanguageId keeps the index into the full Languages list, so the click handler
				// below still finds the right locale after entries are skipped.
				languageInstance.LanguageId = localeIndex;
				languageInstance.Language = _localization.Languages[localeIndex];
				
				languageInstance.SetSelected(_localization.Languages[localeIndex] == _localization.CurrentLocale);
				
				languageInstance.Button.onClick.AddListener(() =>
				{
					var localeId = _localization.Languages[languageInstance.LanguageId];
					// Setting CurrentLocale raises OnChangeLocale, and the handlers subscribed
					// above then redraw the selection marks and the sign-in labels.
					_localization.CurrentLocale = localeId;
				});
				
				_languageItems.Add(languageInstance);
			}
			
			// The template is hidden only after cloning, so the clones are made from an active
			// object.
			_languageItem.gameObject.SetActive(false);

			_googlePlayLoginIntegration.OnStateChanged += UpdateSocialNetwork;
			UpdateSocialNetwork();

			var qualityLevel = _qualitySettingsManager.CurrentQuality;
			for (var i = 0; i < _qualityToggles.Length; i++)
			{
				// The C# for-loop variable is shared by all closures, so each toggle gets its own
				// copy; without it every toggle would pass the final value of i.
				var qualityLevelIndex = i;
				
				// Toggles are set before their listeners exist, so marking the current level does
				// not call SetQualityByUserChoice.
				_qualityToggles[i].isOn = i == qualityLevel;
				
				_qualityToggles[i].onValueChanged.AddListener(isOn =>
				{
					// Only the toggle turning on acts, so the off event from the toggle that loses
					// selection does not change the quality.
					if (isOn)
					{
						_qualitySettingsManager.SetQualityByUserChoice(qualityLevelIndex);
					}
				});
			}

			// Passing true includes inactive children, so buttons on hidden tabs also get the
			// click sound.
			var buttons = GetComponentsInChildren<Button>(true);
			
			foreach (var button in buttons)
			{
				button.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); });
			}

			_promoCodesBtn.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);
		}
		
		private void UpdateLanguageInstance()
		{
			for (var i = 0; i < _languageItems.Count; i++)
			{
				_languageItems[i].SetSelected(_languageItems[i].Language == _localization.CurrentLocale);
			}
		}
		
		private void UpdateSocialNetwork()
		{
			// On iPhone the button is hidden once signed in and its label always reads "enable".
			// On other platforms the button stays visible and toggles between enable and disable,
			// with the icon shown.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// StringCache.builder is shared, so its length is reset before every reuse;
				// without the reset, new text would be added to the old.
				StringCache.builder.Length = 0;
				StringCache.builder.Append(_googlePlayLoginIntegration.LoggedIn	
					? _localization.Get("game_center_games_enabled")
					: _localization.Get("game_center_games_disabled"));
				
				_googlePlayStatus.SetText(StringCache.builder);
				
				_googlePlayButtonLabel.SetText(_localization.Get("game_center_games_enable"));
				
				_socialNetworkButton.SetActive(!_googlePlayLoginIntegration.LoggedIn);
				_googlePlayIcon.enabled = false;
			}
			else
			{
				StringCache.builder.Length = 0;
				StringCache.builder.Append(_googlePlayLoginIntegration.LoggedIn	
					? _localization.Get("google_play_games_enabled")
					: _localization.Get("google_play_games_disabled"));
				
				_googlePlayStatus.SetText(StringCache.builder);
				
				StringCache.builder.Length = 0;
				StringCache.builder.Append(_googlePlayLoginIntegration.LoggedIn	
					? _localization.Get("google_play_games_disable")
					: _localization.Get("google_play_games_enable"));
				
				_googlePlayButtonLabel.SetText(StringCache.builder);
				_googlePlayIcon.enabled = true;
			}
		}
		
		public void OnClickGooglePlay()
		{
			if (_googlePlayLoginIntegration.LoggedIn)
			{
				_googlePlayLoginIntegration.Logout();
				// Logout refreshes the labels right away. Login does not, and relies on
				// OnStateChanged to call UpdateSocialNetwork when the state changes.
				UpdateSocialNetwork();
			}
			else
			{
				_googlePlayLoginIntegration.Login(true);
			}
		}

		private int LocaleIndex => _localization.Languages.IndexOf(_localization.CurrentLocale);

		private void OnDestroy()
		{
			_googlePlayLoginIntegration.OnStateChanged -= UpdateSocialNetwork;
			_localization.OnChangeLocale -= UpdateLanguageInstance;
			_localization.OnChangeLocale -= UpdateSocialNetwork;
			
			_soundVolume.onValueChanged.RemoveAllListeners();
			_musicVolume.onValueChanged.RemoveAllListeners();
		}

		public void Close()
		{
			_gui.Hide(gameObject);
		}
		
		public void SetSoundVolume(float volume)
		{
			// Example: with minVolume -40, a slider at -40 sends -100 to the mixer and to
			// PlayerPrefs, while -20 passes through as -20.
			var vol = Mathf.Approximately(volume, minVolume) ? muteVolume : volume;
			
			_audioMixer.SetFloat(SoundsKey, vol);

			PlayerPrefs.SetFloat(SoundsKey, vol);
			// The normalized value maps the slider range to 0..1, so -20 on a -40..0 slider stores
			// 0.5, and the same value drives the MasterAudio master volume.
			PlayerPrefs.SetFloat(SoundsKeyNormalized, _soundVolume.normalizedValue);
			
			MasterAudio.MasterVolumeLevel = _soundVolume.normalizedValue;
		}
		
		public void SetMusicVolume(float volume)
		{
			var vol = Mathf.Approximately(volume, minVolume) ? muteVolume : volume;
			
			_audioMixer.SetFloat(MusicKey, vol);
			
			// Unlike sound, music stores no normalized value and leaves MasterAudio alone.
			PlayerPrefs.SetFloat(MusicKey, vol);
		}		
		
		public void OnClickChangeName()
		{
			_gui.Show<ChangeNameScreen>(GuiScreenType.PopupPanel);
		}

		
		public void ToggleNotifications()
		{
		}

		public void SendTestNotification()
		{
			_androidNotifications.SendNotification(1, "Title", "Description", 7000L);
		}

		public void SetButtons(bool isOn)
		{
			if (isOn)
			{
				// Buttons input is stored as 0 and joystick as 1 under the same key. Only the
				// toggle turning on writes, so the paired off event does not overwrite the choice.
				PlayerPrefs.SetInt(InputKey, 0);
				PlayerPrefs.Save();
			}
		}

		public void SetJoystick(bool isOn)
		{
			if (isOn)
			{
				PlayerPrefs.SetInt(InputKey, 1);
				PlayerPrefs.Save();
			}
		}

		public void ToUClick()
		{
			Application.OpenURL("http://studio.example/terms-of-use/");
		}

		public void PPClick()
		{
			Application.OpenURL("http://studio.example/privacy-policy/");
		}

		public void DeleteData()
		{
			var config = ContainerHolder.Container.Resolve<Config>();
			
			// With local state in use there is no server account to delete, so the user only gets
			// a notice and nothing is sent.
			if (config.UseLocalState)
			{
				var messageBoxDef = new MessageBoxDef
				{
					Caption = "Offline mode",
					Description = "Please disable offline mode in config",
					
					ButtonALabel = "OK",
					ButtonAAction = () => {}
				};

				MessageBoxScreen.Show(messageBoxDef);
				
				return;
			}
			
			var confirmScreen = _gui.Show<DeleteDataConfirmationScreen>(GuiScreenType.ConfirmationPopupPanel);
			confirmScreen.OnConfirm = () =>
			{
				_requestQueue.SendRequest("DeleteUser", new Request {DeleteUserRequest = new DeleteUserRequest()}, (r, d) =>
				{
					// PlayerPrefs are cleared only after the server replies, and the user is then
					// asked to restart.
					PlayerPrefs.DeleteAll();
					ShowRestartDialog();
				});
			};
		}
		
		private void ShowRestartDialog()
		{
			var messageBoxDef = new GenericMessageBoxDef
			{
				Icon = "message_box_assert",
				Caption = _localization.Get("attention"),
				Description = _localization.Get("please_restart")
			};

			GenericMessageBoxScreen.Show(messageBoxDef);
		}

		public void Awake()
		{
			// Awake runs before Start, so the first tab is showing before any content is filled
			// in. Tabs 0, 1 and 2 are the settings, language and promo-code tabs.
			ShowSettingsScreen();
		}
		
		public void ShowSettingsScreen()
		{
			ShowTab(tabs[0]);
		}
		
		public void ShowLanguageScreen()
		{
			ShowTab(tabs[1]);
		}
		
		public void ShowPromoCodesScreen()
		{
			ShowTab(tabs[2]);
		}
		
		public void Play()
		{
			_levelInitializer.LoadLevel();
		}

		public void JoinFacebook()
		{
			Application.OpenURL("https://www.facebook.com/ExampleStudio");
		}	
		
		public void JoinVK()
		{
			Application.OpenURL("https://vk.com/examplestudio");
		}
		
		
		public void SendPromocode()
        {
			var promoString = _promoCode.text;

			// A null or empty code is dropped without sending a request.
			if (string.IsNullOrEmpty(promoString))
			{
				return;
			}
			
			_requestQueue.SendRequest("Promo", new Request {UsePromo = new UsePromo {Promo = promoString}}, OnPromoCodeRequestComplete);
		}

		private void OnPromoCodeRequestComplete(Response response, DataCollection dataCollection)
		{
			// The reply payload is MessagePack-encoded and decoded here as UsePromoResponse.
			var promoResponse = MessagePackSerializer.Deserialize<UsePromoResponse>(dataCollection.Data);
			
			switch (promoResponse.PromoResponseCode)
			{
				case PromoCodeResponseCode.LimitReached:
					
					ShowPromoCodeResult("promocode_limit_reached");
					
					break;
				case PromoCodeResponseCode.AlreadyActivated:
					
					ShowPromoCodeResult("promocode_already_activated");
					
					break;
				case PromoCodeResponseCode.Activated:
					
					// The promo effect is applied on the client before the success message
					// appears.
					PromoModule.UsePromo(promoResponse.PromoCode, promoResponse.Function, promoResponse.Parameter);
					
					ShowPromoCodeResult("promocode_activated");
					
					break;
				case PromoCodeResponseCode.NotFounded:
					
					ShowPromoCodeResult("promocode_bad_code");
						
					break;
				default:
					// Any response code not listed above throws.
					throw new System.ArgumentOutOfRangeException();
			}
		}

		private void ShowPromoCodeResult(string result)
		{
			var messageBoxDef = new GenericMessageBoxDef
			{
				Caption = _localization.Get("attention"),
				Description = _localization.Get(result),
				ButtonALabel = _localization.Get("SystemOk"),
				ButtonAAction = () => {},
				AutoHide = true
			};

			GenericMessageBoxScreen.Show(messageBoxDef);
		}
	}
}
