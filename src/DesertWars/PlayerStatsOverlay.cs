/*
 * Keeps the top bar in step with player state: name and premium colour, the three currencies,
 * level and experience bars, league and honor points, and a coolness gauge for the active car.
 * Awake injects the [Dependency] fields. Start then subscribes handlers to module and GUI events,
 * wires the buttons and fills the money, experience, name, premium and league displays once, and
 * OnDestroy removes those subscriptions. Update redraws the experience number every frame and
 * routes the Escape key through open dialogs and overlays before falling back to BackButton. Text
 * is built in the shared StringCache.builder, which each writer clears before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DesertWars;
using DG.Tweening;
using Facebook.MiniJSON;
using Lordara.Modules;
using LordaraLib;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using S;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DesertWars
{
    public class PlayerStatsOverlay : MonoBehaviour
    {
        /// <summary>
        /// Every [Dependency] field is filled by the BuildUp call in Awake, so none of them can be
        /// read before Awake has run.
        /// </summary>
        [Dependency] private DesertWarsPurchaser _desertWarsPurchaser;
        [Dependency] private DesertWarsConfig _config;
        [Dependency] private RequestQueue _requestQueue;
        [Dependency] private Gui _gui;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private ExperienceModule _experienceModule;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private WeaponsModule _weaponsModule;
        [Dependency] private DefinitionsContainer _defs;
        [Dependency] private PlayerIdentity _playerIdentity;
        [Dependency] private DesertWarsLeaderboardModule _desertWarsLeaderboardModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] private HonorPointsCalculator _honorPointsCalculator;
        [Dependency] private UpgradesModule _upgradesModule;
        [Dependency] private DesertWarsNotificationsManager _notificationsManager;
        
        [SerializeField] private TextMeshProUGUI _caption;
        [SerializeField] private TextMeshProUGUI _leagueName;
        [SerializeField] private Color _defaultColor;
        [SerializeField] private Color _premiumColor;
        [SerializeField] private GameObject _premiumSign;

        [Header("Money")] 
        [SerializeField] private TextMeshProUGUI _ingameMoney;
        [SerializeField] private TextMeshProUGUI _realMoney;
        [SerializeField] private TextMeshProUGUI _chestMoney;

        [Header("Exp")] 
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private TextMeshProUGUI _expText;
        [SerializeField] private Image _expBar;

        [SerializeField] private DiagonalCutSlider _expSlider;
        [SerializeField] private DiagonalCutSlider _coolnessSlider;
        [SerializeField] private DiagonalCutSlider _leagueSlider;

        [SerializeField] private TextMeshProUGUI _myLeagueName;
        [SerializeField] private Image _myLeagueIcon;

        [Header("Buttons")] 
        [SerializeField] private Button _addMoneyButton;
        [SerializeField] private Button _chatButton;
        [SerializeField] private Button _profileButton;
        [SerializeField] private Button _levelButton;
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _ratingButton;
        [SerializeField] private Button _settingsButton;
        
        /// <summary>
        /// Sum of the highest car hit points and the highest weapon damage over all defs,
        /// recomputed on each active-car change and used as the coolness slider's top value.
        /// </summary>
        private float _maxCoolness = 0;
        /// <summary>
        /// The lambda is kept in a field so OnDestroy can unsubscribe the same delegate instance; a
        /// new lambda there would not match the one subscribed.
        /// </summary>
        private Action<string> _calculateCoolness;
        
        
        [Header("Exp")] 
        [SerializeField] private TextMeshProUGUI _expTxt;
        [SerializeField] private TextMeshProUGUI _earnedExpTxt;
        [SerializeField] private Image _lastExpSld;
        [SerializeField] private Image _earnedExpSld;                 

      
        [Header("League")] 
        [SerializeField] private TextMeshProUGUI _ratingTxt;
        [SerializeField] private TextMeshProUGUI _earnedRatingTxt;
        [SerializeField] private Image _lastRatingSld;
        [SerializeField] private Image _earnedRatingSld;
        
        /// <summary>
        /// Value shown by _earnedExpTxt each frame; UpdateExp sets it directly, while ShowGainedExp
        /// tweens it so the number counts up.
        /// </summary>
        private int expAmount;
        private string expString;

        
        private void Awake()
        {
            // Fills the injected fields before Start and OnEnable, which both read them.
            ContainerHolder.Container.BuildUp(this);
        }
        
        void Start()
        {
            _playerIdentity.OnPlayerNameChanged.Subscribe(OnPlayerNameUpdate);

            _premiumModule.OnBuyPremium.Subscribe(UpdatePremium);

            _moneyModule.OnIngameChanged.Subscribe(OnMoneyUpdate);
            _moneyModule.OnRealChanged.Subscribe(OnMoneyUpdate);

            _moneyModule.OnChestCoinsChanged.Subscribe(OnMoneyUpdate);

            _experienceModule.OnExperienceChanged.Subscribe(UpdateExp);
            _localizationData.OnChangeLocale += UpdateExp;

            _experienceModule.OnLevelUp.Subscribe(LevelUp);

            // The car id is discarded because the calculation reads the active car clone itself.
            _calculateCoolness = carId => CalculateCarCoolness();
            _carsModule.OnCarChanged.Subscribe(_calculateCoolness);

            _gui.OnChangeScreen += ShowBackButton;
            _upgradesModule.OnUpgradeFinished.Subscribe(ShowGainedExp);

            _addMoneyButton.onClick.AddListener(OpenBankScreen);
            _chatButton.onClick.AddListener(OpenChat);
            _profileButton.onClick.AddListener(OpenProfile);
            _levelButton.onClick.AddListener(OpenProfile);
            _backButton.onClick.AddListener(BackButton);
            _ratingButton.onClick.AddListener(OpenLeadeboard);
            _settingsButton.onClick.AddListener(OpenSettings);

            _desertWarsLeaderboardModule.OnHonorPointsChanged.Subscribe(OnHonorPointsChanged);

            // The events only fire on later changes, so the current values are pushed to the
            // displays here once.
            UpdateMoney();
            UpdateExp();
            OnPlayerNameUpdate();
            UpdatePremium();

            // Initial state for the main menu; ShowBackButton swaps these two on each screen
            // change.
            _backButton.gameObject.SetActive(false);
            _settingsButton.gameObject.SetActive(true);
            
            // Passing true includes inactive children, so the hidden back button also gets the
            // click sound, added alongside its own handler.
            foreach (var button in this.GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() => MasterAudio.PlaySound("UiClick"));
            }
            
            OnHonorPointsChanged();
        }
        
        /// <summary>
        /// The new level is used as an index into ExperienceDefs, so it must be a valid index
        /// there; the notification carries that def's id and the level.
        /// </summary>
        private void LevelUp(int level)
            
        {
            var def = _defs.Defs.ExperienceDefs[level];
            _notificationsManager.AddNotification(new NotificationContainer()
            {
                Type = NotificationType.LevelUp,
                ContentId = def.Id,
                ContentAmount = level
            });        
        }

        /// <summary>
        /// Refreshes the league name, the localized league name and icon, the league slider and the
        /// points text, which reads as points over the league's maximum.
        /// </summary>
        private void OnHonorPointsChanged()
        {
            StringCache.builder.Length = 0;
            _leagueName.SetText( StringCache.builder.Append(_localizationData.Get(_desertWarsLeaderboardModule.League.Name)));

            _myLeagueName.text = _honorPointsCalculator.GetLocalizedLeagueName();
            _myLeagueIcon.sprite = _honorPointsCalculator.GetLeagueIcon();
            
            // The slider is optional, so layouts without one still get the text and bar updates.
            if (_leagueSlider != null)
            {
                _leagueSlider.OnValueChange(_desertWarsLeaderboardModule.HonorPoints, _desertWarsLeaderboardModule.GetMinHonorPointsForLeague(_desertWarsLeaderboardModule.League), _desertWarsLeaderboardModule.GetMaxHonorPointForLeague(_desertWarsLeaderboardModule.League));
            }

            StringCache.builder.Length = 0;
            StringCache.builder.Append(_desertWarsLeaderboardModule.HonorPoints);
            _earnedRatingTxt.SetText(StringCache.builder);
            
            StringCache.builder.Length = 0;
            // The cast drops any fraction, so a maximum of 1500.7 shows as "/1500".
            StringCache.builder.ConcatFormat("/{0}", (int) _desertWarsLeaderboardModule.GetMaxHonorPointForLeague(_desertWarsLeaderboardModule.League));
            _ratingTxt.SetText(StringCache.builder);
            
            // The maximum is a float, so the fraction is not truncated. A maximum of zero gives
            // infinity or NaN.
            float amount = _desertWarsLeaderboardModule.HonorPoints / _desertWarsLeaderboardModule.GetMaxHonorPointForLeague(_desertWarsLeaderboardModule.League);
            
            // Both bars get the same fill, so the league display does not animate growth the way
            // ShowGainedExp does for experience.
            _earnedRatingSld.fillAmount = amount;
            _lastRatingSld.fillAmount = amount;

        }

        private void OnMoneyUpdate()
        {
            UpdateMoney();
        }

        void OnDestroy()
        {
            // Each handler added in Start is removed, so a destroyed overlay no longer receives
            // module or GUI events.
            if (_moneyModule != null)
            {
                _moneyModule.OnIngameChanged.Unsubscribe(OnMoneyUpdate);
                _moneyModule.OnRealChanged.Unsubscribe(OnMoneyUpdate);
                _moneyModule.OnChestCoinsChanged.Unsubscribe(OnMoneyUpdate);
            }

            if (_experienceModule != null)
            {
                _experienceModule.OnExperienceChanged.Unsubscribe(UpdateExp);
                
                _experienceModule.OnLevelUp.Unsubscribe(LevelUp);
            }
           
            if(_carsModule != null)
                _carsModule.OnCarChanged.Unsubscribe(_calculateCoolness);

            if (_gui != null)
            {
                _gui.OnChangeScreen -= ShowBackButton;
            }

            if (_playerIdentity != null)
            {
                _playerIdentity.OnPlayerNameChanged.Unsubscribe(OnPlayerNameUpdate);
            }

            if (_premiumModule != null)
            {
                _premiumModule.OnBuyPremium.Unsubscribe(UpdatePremium);
            }

            if (_upgradesModule != null)
            {
                _upgradesModule.OnUpgradeFinished.Unsubscribe(ShowGainedExp);
            }

            if (_localizationData != null)
            {
                _localizationData.OnChangeLocale -= UpdateExp;
            }

            // RemoveAllListeners also drops the click-sound listeners added in Start.
            _addMoneyButton.onClick.RemoveAllListeners();
            _chatButton.onClick.RemoveAllListeners();
            _profileButton.onClick.RemoveAllListeners();
            _levelButton.onClick.RemoveAllListeners();
            _backButton.onClick.RemoveAllListeners();
            _ratingButton.onClick.RemoveAllListeners();
            _settingsButton.onClick.RemoveAllListeners();

            _desertWarsLeaderboardModule.OnHonorPointsChanged.Unsubscribe(OnHonorPointsChanged);
        }

        /// <summary>
        /// Runs after Awake, so the purchaser is already injected; the polling loop is started
        /// again on each enable.
        /// </summary>
        void OnEnable()
        {
            UpdatePremium();
               
            StartCoroutine(CheckPremium());
        }
        
        /// <summary>
        /// Polls the subscription state every two seconds, catching changes that arrive without
        /// OnBuyPremium firing; Unity stops this loop when the GameObject is deactivated.
        /// </summary>
        IEnumerator CheckPremium()
        {
            while (true)
            {
                yield return new WaitForSeconds(2);

                UpdatePremium();
            }
        }
        
        /// <summary>
        /// Coolness is the active car's hit points plus its main weapon's damage, and the first
        /// upgrade of the main weapon is used when no weapon upgrade id is set. Example: 300 hit
        /// points and 50 damage give 350, and with top values of 500 and 100 the slider shows 350
        /// on a 0 to 600 range.
        /// </summary>
        private void CalculateCarCoolness()
        {
            CarState car = _carsModule.ActiveCarClone;
            CarUpgradeDef carDef = _defs.Defs.CarUpgradeDefDict[car.UpgradeId];
            WeaponUpgradeDef weapon = string.IsNullOrEmpty(car.MainWeaponUpgradeId) ? 
                _weaponsModule.GetFirstUpgrade(car.MainWeaponId) : _defs.Defs.WeaponUpgradeDefDict[car.MainWeaponUpgradeId];

            float currentCarCoolness = carDef.HitPoints + weapon.Damage;
            
            float maxCarHitPoints = 0;
            // The two maxima are taken separately over all defs, so the top need not be a
            // single real car and weapon combination.
            for (int i = 0; i < _defs.Defs.CarUpgradeDefs.Count; i++)
            {
                var carUpgradeDef = _defs.Defs.CarUpgradeDefs[i];
                var hp = carUpgradeDef.HitPoints;
                if(hp > maxCarHitPoints)
                    maxCarHitPoints = hp;
            }
            
            float maxWeaponDamage = 0;
            for (int i = 0; i < _defs.Defs.WeaponUpgradeDefs.Count; i++)
            {
                var weaponUpgradeDef = _defs.Defs.WeaponUpgradeDefs[i];
                var dmg = weaponUpgradeDef.Damage;
                if(dmg >= maxWeaponDamage)
                    maxWeaponDamage = dmg;
            }
            
            _maxCoolness = maxCarHitPoints + maxWeaponDamage;

            if (_coolnessSlider != null)
            {
                _coolnessSlider.OnValueChange(currentCarCoolness, 0, _maxCoolness);
            }
        }

        /// <summary>
        /// Rewriting the number every frame is what makes the tween on expAmount in ShowGainedExp
        /// appear as a counting figure.
        /// </summary>
        private void Update()
        {
            StringCache.builder.Length = 0;
            StringCache.builder.Append(expAmount);
            _earnedExpTxt.SetText(StringCache.builder);

            // Escape is handled only once the tutorial is finished.
            if(Input.GetKeyDown(KeyCode.Escape) && Tutorial.CurrentStep == TutorialStep.Finished)
            {
                if (_gui.IsLoading)
                    return;

                // A victory or defeat overlay absorbs Escape entirely.
                if (_gui.TopOverlay != null)
                {
                    var overlayType = _gui.TopOverlay.GetType();
                    if (overlayType == typeof(VictoryScreen) || overlayType == typeof(DefeatScreen))
                        return;
                }

                // Dialogs take precedence over screens: a rewards popup ignores Escape, a results
                // screen closes through its own Close method, and any other top dialog is closed
                // through Gui.
                if (_gui.AnyVisibleDialog)
                {
                    var dialogType = _gui.TopDialog.GetType();
                    if (dialogType == typeof(RewardsPopupScreen)) return;

                    if (dialogType == typeof(ResultsScreen))
                    {
                        ((ResultsScreen)_gui.TopDialog).Close();
                        return;
                    }

                    _gui.Close(_gui.TopDialog.gameObject);
                    return;
                }

                // The delete-data confirmation is an overlay, not a dialog, so it needs its own
                // check here.
                if (_gui.TopOverlay != null && _gui.TopOverlay.GetType() == typeof(DeleteDataConfirmationScreen))
                {
                    _gui.Close(_gui.TopOverlay.gameObject);
                    return;
                }

                // With nothing else to close, Escape behaves like the on-screen back button.
                BackButton();
            }
        }
        
        /// <summary>
        /// The level caption uses a localized format string with the level as {0}; since this also
        /// runs on locale change, the caption follows the language. Both bars are set to Exp over
        /// NextLevelExp, so 250 of 1000 gives 0.25. Setting expAmount here overwrites any value a
        /// running count tween last wrote.
        /// </summary>
        private void UpdateExp()
        {
            StringCache.builder.Length = 0;
            _levelText.SetText(StringCache.builder.ConcatFormat(_localizationData.Get("player_stats_level"), _experienceModule.Level));
            
            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("/{0}", _experienceModule.NextLevelExp);
            _expTxt.SetText(StringCache.builder);
            
            expAmount = _experienceModule.Exp;
            float amount = (float) _experienceModule.Exp / (float) _experienceModule.NextLevelExp;
            
            _lastExpSld.fillAmount = amount;
            _earnedExpSld.fillAmount = amount;
            
        }
        
        /// <summary>
        /// Rewinds the display to the experience held before the upgrade, then, after a two-second
        /// delay, animates the earned bar and the number to the current values over one second. The
        /// last bar jumps to the end value only when the number tween completes.
        /// </summary>
        public void ShowGainedExp(UpgradeInfo upgradeInfo)
        {        
            StringCache.builder.Length = 0;
            var expGain = upgradeInfo.Def.ExpGain;
            expAmount = _experienceModule.Exp - expGain;
            
            StringCache.builder.ConcatFormat("/{0}", _experienceModule.NextLevelExp);
            _expTxt.SetText(StringCache.builder);
            
            float startExpRel = (float) (_experienceModule.Exp - expGain) / (float) _experienceModule.NextLevelExp;
            float currentExpRel = (float) _experienceModule.Exp / (float) _experienceModule.NextLevelExp;

            // Growth under 5% of the level is raised by 0.05 so the bar moves visibly; a start of
            // 0.40 and a current value of 0.42 animate to 0.47. The bar then ends past the true
            // ratio until UpdateExp runs again.
            if (currentExpRel - startExpRel < 0.05)
            {
                currentExpRel += 0.05f;
            }
            
            _lastExpSld.fillAmount = startExpRel;
            _earnedExpSld.fillAmount = startExpRel;
            
            Sequence sequence = DOTween.Sequence();
            
            sequence.Append(DOTween.To(
                () => _earnedExpSld.fillAmount,
                x => _earnedExpSld.fillAmount = x,
                currentExpRel,
                1).SetDelay(2));
            
            // Inserting at position 0 runs the count tween alongside the bar tween, both after the
            // same two-second delay.
            sequence.Insert(0, DOTween.To(
                () => expAmount,
                x => expAmount = x,
                _experienceModule.Exp,
                1).SetDelay(2).OnComplete(()=>
            {
                _lastExpSld.fillAmount = currentExpRel;
            }));
            
            sequence.Play();
        }
      
        private void UpdateMoney()
        {
            StringCache.builder.Length = 0;
            // The sprite tags make TextMeshPro draw a currency icon before each amount.
            _ingameMoney.SetText(StringCache.builder.ConcatFormat("<sprite name=money_soft> {0}", _moneyModule.Ingame));
            
            StringCache.builder.Length = 0;
            _realMoney.SetText(StringCache.builder.ConcatFormat("<sprite name=money_hard> {0}", _moneyModule.Real));
            
            StringCache.builder.Length = 0;
            _chestMoney.SetText(StringCache.builder.ConcatFormat("<sprite name=money_chest> {0}", _moneyModule.ChestCoins));
        }
        
        /// <summary>
        /// The argument is ignored and the name is read from PlayerIdentity; the null default lets
        /// Start call this with no argument.
        /// </summary>
        private void OnPlayerNameUpdate(string newName = null)
        {
            _caption.text = _playerIdentity.PlayerName;
        }    
        
        private void UpdatePremium()
        {
            _caption.color =  _desertWarsPurchaser.IsAnySubscriptionActive() ? _premiumColor : _defaultColor;

            _premiumSign.SetActive(_desertWarsPurchaser.IsAnySubscriptionActive());
        }
        
        private void ShowBackButton(Component from, Component to)
        {
            // The main menu is recognized by its GameObject name. A null top screen takes the else
            // branch and shows the back button.
            if (_gui.TopScreen != null && _gui.TopScreen.name == "MainMenuScreen")
            {
                _backButton.gameObject.SetActive(false);
                _settingsButton.gameObject.SetActive(true);
            }
            else
            {
                _backButton.gameObject.SetActive(true);
                _settingsButton.gameObject.SetActive(false);
            }
        }

        public void BackButton()
        {
            // Off the main menu this navigates back; on the main menu, or with no top screen, it
            // asks for confirmation before quitting the application.
            if (_gui.TopScreen != null && _gui.TopScreen.name != "MainMenuScreen")
            {
                _gui.GoBack();
            }
            else
            {
                GenericMessageBoxDef generic = new GenericMessageBoxDef();
                generic.Icon = "message_box_assert";
                generic.Caption = _localizationData.Get("Exit");
                generic.Description = _localizationData.Get("ExitFromGameConfirm");
                generic.ButtonALabel = _localizationData.Get("Yes");
                generic.ButtonAAction = () => { Application.Quit(); };
                generic.ButtonBLabel = _localizationData.Get("common_no");
                generic.ButtonBAction = () => { };
                
                GenericMessageBoxScreen.Show(generic);
            }
        }
        
        /// <summary>
        /// Static, so it resolves Gui from the container instead of using the injected field.
        /// CameFrom is set after Show but before ShowCrystalsScreen.
        /// </summary>
        public static void OpenBankScreen()
        {
            var gui = ContainerHolder.Container.Resolve<Gui>();
            var premiumScreen = gui.Show<PremiumShopScreen>(GuiScreenType.Overlay, false);
            PremiumShopScreen.CameFrom = "TopPlusButton";
            premiumScreen.ShowCrystalsScreen();
        }

        void OpenSettings()
        {
            var settings = _gui.Show<SettingsScreen>(GuiScreenType.Overlay, false);
            settings.ShowTab(0);
        }
        
        void OpenLeadeboard()
        {
            // In local-state mode the leaderboard is not opened, and a fixed English message is
            // shown instead.
            if (_config.UseLocalState)
            {
                MessageBoxDef popup = new MessageBoxDef();
                popup.Caption = "Offline mode";
                popup.Description = "Please disable offline mode in config";
                popup.ButtonALabel = "OK";
                popup.ButtonAAction = () => { };

                MessageBoxScreen.Show(popup);
                return;
            }
            
            _gui.Show<DesertWarsLeaderboard>(GuiScreenType.Overlay, false);
        }
        
        /// <summary>
        /// Shows the level hint box, then works out the time left on the active subscription (zero
        /// when there is none) only for the log line.
        /// </summary>
        void OpenProfile()
        {
            GenericMessageBoxDef generic = new GenericMessageBoxDef();
            generic.Icon = "message_box_info";
            generic.Caption = _localizationData.Get("Level");
            generic.Description = _localizationData.Get("levelup_hint");
            generic.ButtonALabel = _localizationData.Get("common_ok");
            generic.ButtonAAction = () => { };
            
            GenericMessageBoxScreen.Show(generic);
            TimeSpan time = TimeSpan.FromSeconds(0);
            SubscriptionInfo sub = _desertWarsPurchaser.GetActiveSubscriptionInfo();
            if (sub != null)
            {
                time = sub.getExpireDate() - DateTime.UtcNow;
            }
            
            Debug.Log("PREMIUM: " + _desertWarsPurchaser.IsAnySubscriptionActive() + " " + time);
            
        }
        
        public void OpenChat()
        {
            _gui.Show<ChatScreen>(GuiScreenType.Overlay, false);
        }
    }
}
