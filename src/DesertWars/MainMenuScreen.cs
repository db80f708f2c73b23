/*
 * Main menu screen that connects the injected game modules to the chest, offer, quest and shop
 * indicators, and opens the other screens. Awake injects dependencies, builds four chest slots
 * from a template and subscribes to module events; OnDestroy removes those subscriptions. Update
 * polls the modules every frame to refresh the king chest progress, the notification signs, the
 * battle chest price reset and its countdown. Button handlers either show popups through the Gui
 * or send SharedLogicCommand calls and pass the returned rewards to the chest animator.
 * OnScreenEvent restores the main camera and refreshes the signs each time the screen is shown.
 */
using System;
using System.Text;
using DarkTonic.MasterAudio;
using LordaraLib.ConfigHelpers;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using LordaraLib.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DesertWars
{
    public class MainMenuScreen : MonoBehaviour, IScreen
    {
        [Header("Chests")]
        [SerializeField]
        private TextMeshProUGUI _chestTimer;
        
        /// <summary>
        /// Template for the chest slot rows. Awake clones it four times beside itself and then
        /// deactivates it, so the template never appears as a fifth slot.
        /// </summary>
        [SerializeField]
        private GameObject _chestSlotPrefab;
        
        [SerializeField]
        private Color _kingChestInactiveColor;
        
        [SerializeField]
        private Color _kingChestActiveColor;
        
        [SerializeField]
        private Image _kingChestIcon;
        
        [SerializeField]
        private Button _kingChestButton;
        
        [SerializeField]
        private Slider _kingChestSlider;

        /// <summary>
        /// Effects switched on or off by whether the king chest can be opened. They are refreshed
        /// after an open and whenever the screen is shown.
        /// </summary>
        [SerializeField] 
        private GameObject[] _kingChestCanOpenEffects;
        
        [SerializeField]
        private TextMeshProUGUI _kingChestCounter;
        
        /// <summary>
        /// Shown while the king chest is in cooldown; UpdateKingChest toggles it every frame.
        /// </summary>
        [SerializeField]
        private GameObject _cooldownBlocker;
        
        [SerializeField]
        private TextMeshProUGUI _cooldownText;
        
        [SerializeField]
        private Roulette _roulette;

        [SerializeField]
        private PackageOfferBanner _offerBanner;
        
        [SerializeField] 
        private Button _spinBattleChestButton;
        
        [SerializeField] 
        private Button _battleChestInfoButton;
        
        /// <summary>
        /// Label showing the current battle chest roll price. It is rewritten on enable and after
        /// each price reset in Update.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI _rollChestPrice;

        // SIGNS

        [Header("Signs")]
        [SerializeField]
        private GameObject _carUpgradeSign;
        
        [SerializeField]
        private GameObject _hasAnyUnlockSign;
        
        [SerializeField]
        private GameObject _hasAnyUnlockBlink;
        
        [SerializeField]
        private GameObject _freeStuffInShopSign;
        
        [SerializeField]
        private GameObject _freeStuffInShopText;
        
        [SerializeField]
        private GameObject _freeStuffInShopBlink;
        
        [SerializeField]
        private GameObject _newQuestIndicator;
        
        [SerializeField]
        private GameObject _newQuestBlink;
        
        // END SIGNS

        private bool _isFreeCrateSeen;
        private bool _isFreeMoneySeen;
        private bool _isAdsCrateSeen;
        private bool _isAdsMoneySeen;

        // INJECTIONS

        [Dependency]
        private Gui _gui;
        
        [Dependency]
        private LordaraLib.Localization.LocalizationData _localizationData;
        
        [Dependency]
        private DesertWarsOffersModule _offersModule;
        
        [Dependency]
        private SharedTime _sharedTime;
        
        [Dependency]
        private PremiumModule _premiumModule;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency] 
        private KingChestModule _kingChestModule;

        [Dependency] 
        private LevelInitializer _levelInitializer;

        [Dependency] 
        private SwitchCamerasWithAnim _switchCamerasWithAnim;

        [Dependency] 
        private CameraStack _stack;

        [Dependency] 
        private DesertWarsQuestsModule _questModule;

        [Dependency] 
        private AudioMixerSettingsLoader _audioMixer;

        [Dependency] 
        private DesertWarsPurchaser _purchaser;

        [Dependency]
        private UpgradesModule _upgradesModule;

        [Dependency]
        private CarsModule _carsModule;

        [Dependency] 
        private WeaponsModule _weaponsModule;

        [Dependency]
        private RateGameModule _rateGameModule;

        [Dependency]
        private DesertWarsNotificationsManager _notificationsManager;

        [Dependency]
        private ChestSlotsModule _chestSlotsModule;

        [Dependency]
        private DesertWarsPremiumShopModule _premiumShopModule;

        [Dependency]
        private FreeStuffModule _freeStuffModule;

        [Dependency]
        private DesertWarsChestModule _chestModule;

        [Dependency] 
        private ChestAnimator _chestAnimator;

        [Dependency]
        private Definitions _defs;

        // ENDINJECTIONS

        private Action<OfferState> _onBuyOffer;

        private void Awake()
        {
            // Injection must come first, because every module used below, including those in the
            // subscriptions that follow, is read from the [Dependency] fields it fills.
            ContainerHolder.Container.BuildUp(this);
            
            _upgradesModule.OnUpgradeFinished.Subscribe(CheckForUpgrading);
            _localizationData.OnChangeLocale += UpdateOffers;

            _chestSlotsModule.OnSlotsChanged.Subscribe(CheckForUnlocks);

            _premiumShopModule.OnPurchase.Subscribe(CheckForUnlocks);

            // Four slots are created, with indices 0 to 3 passed to Init. Only the first one gets
            // its Tutorial component enabled.
            for (int i = 0; i < 4; i++)
            {
                var slot = Instantiate(_chestSlotPrefab);
                // The clone is parented to the template's parent, so the clones sit in the same
                // layout as the template.
                slot.transform.SetParent(_chestSlotPrefab.transform.parent);
                if (i == 0)
                {
                    slot.GetComponent<Tutorial>().enabled = true;
                }
                slot.GetComponent<ChestSlot>().Init(i);
            }
            
            _chestSlotPrefab.SetActive(false);
            
            _kingChestButton.onClick.AddListener(OnKingChestClick);
            _spinBattleChestButton.onClick.AddListener(SpinBattleChestRoulette);
            _battleChestInfoButton.onClick.AddListener(() => _gui.Show<BattleCratePopup>(withFade: false));

            // When the module reports new offers, the update command runs before the UpdateOffers
            // call below, so the banner reads the refreshed offer state.
            if (_offersModule.HasNewOffers())
            {
                SharedLogicCommand.DesertWarsOffersModule.UpdateOffers();
            }

            // The delegate is kept in a field so OnDestroy can unsubscribe the same instance; a
            // fresh lambda there would not match it.
            _onBuyOffer = _ =>
            {
                UpdateOffers();
            };
            _offersModule.OnBuyOffer.Subscribe(_onBuyOffer);

            UpdateOffers();
            
            // The price reset is sent once on creation. Update sends it again whenever
            // CanResetPrice reports true.
            SharedLogicCommand.ChestSlotsModule.ResetPrice();
        }

        private void UpdateOffers()
        {
            // Called on creation, on every locale change and after any offer purchase, so the
            // banner follows the current locale and offer state.
            if (_offersModule.HasOffer(OfferType.PackageOffer))
            {
                var packageOffer = _offersModule.GetCurrentOffer(OfferType.PackageOffer);
                _offerBanner.SetOffer(packageOffer);
            }
            else
            {
                _offerBanner.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            // The unlock sign is recomputed on each enable, in addition to the slot-change and
            // purchase events it is subscribed to.
            CheckForUnlocks();
            
            // StringCache.builder is a shared builder, so its length is cleared before formatting.
            // Update repeats the same sequence after a price reset.
            StringCache.builder.Length = 0;
            _rollChestPrice.SetText(StringCache.builder.ConcatFormat("{0} <sprite name=money_chest>", _chestSlotsModule.GetCurrentChestPrice()));
        }
        
        private void Start()
        {
            // Passing true includes inactive buttons, so every button under this object, hidden or
            // not, also plays the click sound. Start runs after Awake, so the chest slot clones
            // are included if they sit under this object.
            foreach (var btn in GetComponentsInChildren<Button>(true))
            {
                btn.onClick.AddListener(OnClickSoundPlay);
            }
            
            Debug.Log(Application.persistentDataPath);
        }
        
        private void OnClickSoundPlay()
        {
            MasterAudio.PlaySound("UiClick");
        }

        /// <summary>
        /// Undoes the Awake subscriptions on modules that outlive this screen. Without this,
        /// destroyed instances would keep receiving callbacks.
        /// </summary>
        private void OnDestroy()
        {
            _kingChestButton.onClick.RemoveAllListeners();
            _upgradesModule.OnUpgradeFinished.Unsubscribe(CheckForUpgrading);
            _localizationData.OnChangeLocale -= UpdateOffers;
            _chestSlotsModule.OnSlotsChanged.Unsubscribe(CheckForUnlocks);
            _premiumShopModule.OnPurchase.Unsubscribe(CheckForUnlocks);
            _offersModule.OnBuyOffer.Unsubscribe(_onBuyOffer);
        }
        
        private void CheckForUnlocks()
        {
            // The sign lights up if any car or weapon can be upgraded, or if either unlock query
            // returns a non-empty array.
            var hasAnyUnlocks =
                _carsModule.HasCarReadyForUpgrade() || 
                _carsModule.HasCarReadyForUnlock().Length > 0 || 
                _weaponsModule.HasWeaponReadyForUpgrade() ||
                _weaponsModule.HasWeaponReadyForUnlock().Length > 0;
            
            _hasAnyUnlockSign.SetActiveFast(hasAnyUnlocks);
            _hasAnyUnlockBlink.SetActiveFast(hasAnyUnlocks);
        }

        private void OnKingChestClick()
        {
            // During cooldown a click does nothing. Outside cooldown, a chest that cannot be
            // opened yet shows the info popup instead.
            if (_kingChestModule.IsInCooldown(_sharedTime.Now))
            {
                return;
            }

            if (!_kingChestModule.CanOpen())
            {
                _gui.Show<SuperChestPopupScreen>(withFade: false);
                return;
            }
            
            // The open command returns the rewards. They are shown as a Champion chest using the
            // chest definition tagged "chest_crown".
            var rewards = SharedLogicCommand.KingChestModule.TryOpenChest();
            var chest = _chestModule.GetChestByTag("chest_crown");
            _chestAnimator.ShowChest(ChestType.Champion, chest, rewards);
            // CanOpen is read again after the open command, so the effects reflect the chest state
            // after opening.
            for (int i = 0; i < _kingChestCanOpenEffects.Length; i++)
            {
                _kingChestCanOpenEffects[i].SetActiveFast(_kingChestModule.CanOpen());
            }
            CheckForUnlocks();
        }

        /// <summary>
        /// Runs every frame and polls the modules, rather than using events, for the king chest,
        /// quest, free stuff, price and timer displays.
        /// </summary>
        private void Update()
        {
            UpdateKingChest();
            
            // The quest indicator and its blink light up when any of the three completion flags is
            // set.
            _newQuestIndicator.SetActiveFast(_questModule.AnyCompletedQuests || _questModule.AnyCompletedCareerQuests || _questModule.AnyCompleteSteps);
            _newQuestBlink.SetActiveFast(_questModule.AnyCompletedQuests || _questModule.AnyCompletedCareerQuests || _questModule.AnyCompleteSteps);
            _freeStuffInShopSign.SetActiveFast(_freeStuffModule.HasAnyFreeStuff(_sharedTime.Now));
            _freeStuffInShopText.SetActiveFast(_freeStuffModule.HasAnyFreeStuff(_sharedTime.Now));
            _freeStuffInShopBlink.SetActiveFast(_freeStuffModule.HasAnyFreeStuff(_sharedTime.Now));
            
            // When the module allows a price reset, the command runs and the price label is
            // redrawn with the new value, using the same shared-builder sequence as OnEnable.
            if (_chestSlotsModule.CanResetPrice(_sharedTime.Now))
            {
                SharedLogicCommand.ChestSlotsModule.ResetPrice();
                
                StringCache.builder.Length = 0;
                _rollChestPrice.SetText(StringCache.builder.ConcatFormat("{0} <sprite name=money_chest>", _chestSlotsModule.GetCurrentChestPrice()));
            }

            // The remaining time is formatted with the localization data and inserted into the
            // localized "battle_crate_timer" format string.
            var remainTime = _chestSlotsModule.RemainTime(_sharedTime.Now);
            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat(_localizationData.Get("battle_crate_timer"), StringCache.FormatTime(remainTime, _localizationData).ToString());
            _chestTimer.SetText(_stringBuilder);
        }

        /// <summary>
        /// Capacity and maximum capacity are both 128, so the buffer never grows, and appending
        /// past 128 characters throws ArgumentOutOfRangeException. Update and UpdateKingChest share
        /// it, and each clears Length before use.
        /// </summary>
        private readonly StringBuilder _stringBuilder = new StringBuilder(128, 128);

        private void UpdateKingChest()
        {
            // The cast to float comes before the division so the progress isn't floored to zero by
            // integer division. For example, 10 stars gives 10 / 25 = 0.4 of the slider, and 25
            // stars fills it.
            _kingChestSlider.value = (float)_kingChestModule.Stars / 25;
            _stringBuilder.Length = 0;
            
            // The counter reads as current stars over 25, for example "10/25", with the star count
            // coloured.
            _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>/{1}", _kingChestModule.Stars, 25);
            _kingChestCounter.SetText(_stringBuilder);
            
            _kingChestIcon.color = !_kingChestModule.CanOpen() ? _kingChestInactiveColor : _kingChestActiveColor;
            
            // The blocker and the cooldown text refresh every frame. The text shows the module's
            // cooldown split into hours, minutes and seconds.
            _cooldownBlocker.SetActiveFast(_kingChestModule.IsInCooldown(_sharedTime.Now));
            _cooldownText.SetText($"{_localizationData.Get("NextKingchestInTime")} \n{_kingChestModule.cooldown.Hours}h {_kingChestModule.cooldown.Minutes}m {_kingChestModule.cooldown.Seconds}s");
        }
        
        private void ShowBattleChestInfo()
        {
            
        }

        private void SpinBattleChestRoulette()
        {
            // If no roll is available, the battle crate popup is shown instead of spinning.
            if (!_chestSlotsModule.CanRollForChest())
            {
                _gui.Show<BattleCratePopup>(withFade: false);
                return;
            }
            
            // The tag is read before the roll command, so the chest shown is the one whose tag was
            // current when the roll was sent.
            var chestTag = _chestSlotsModule.GetCurrentChestTag();
            var rewards = SharedLogicCommand.ChestSlotsModule.RollForChest();
            
            // Null rewards end the method here, before the event system is disabled, so input is
            // left untouched.
            if (rewards == null)
                return;
            
            // Input is turned off for the whole spin and turned back on only inside the completion
            // callback, after the chest animator has received the rolled chest.
            var es = EventSystem.current;
            es.enabled = false;
            
            var chestDef = _chestModule.GetChestByTag(chestTag);
            // The roulette spins to the chest's rarity cast to ChestType. When it finishes, the
            // callback shows that chest with the rewards returned by the roll.
            _roulette.Spin((ChestType)chestDef.ChestRarity, () =>
            {
                _chestAnimator.ShowChest((ChestType)chestDef.ChestRarity, chestDef, rewards);
                es.enabled = true;
            });
        }

        public void OpenGarage()
        {
            _gui.Show<SetupCarScreen>(GuiScreenType.AvoidsBackgroundFade, withFade: false);
        }

        public void Play()
        {
            // The game mode is a static value set before the level loads, so the level reads
            // GrabPoints. MatchPlayerStatistic also checks this value.
            GameModePicker.GameMode = GameMode.GrabPoints;
            _levelInitializer.LoadLevel();
        }

        public void OpenSettings()
        {
            _gui.Show<SettingsScreen>(withFade: false);
        }

        public void OpenLeadeboard()
        {
            _gui.Show<LeaderboardScreen>(withFade: false);
        }
        
        public void OpenProfile()
        {
            _gui.Show<ProfileScreen>(withFade: false);
        }

        public void OpenPremium()
        {
            // The shop tab is chosen by priority: a free crate opens the chests tab, otherwise
            // free money opens the crystals tab, otherwise the premium tab opens.
            if (_freeStuffModule.HasFreeCrate(_sharedTime.Now))
            {
                var screen = _gui.Show<PremiumShopScreen>(GuiScreenType.AvoidsBackgroundFade, withFade: false);
                // CameFrom is a static on the shop screen. It is set after Show and before the tab
                // call.
                PremiumShopScreen.CameFrom = "MainMenu";
                screen.ShowChestsScreen();
                return;
            }
            else if (_freeStuffModule.HasFreeMoney(_sharedTime.Now))
            {
                var screen = _gui.Show<PremiumShopScreen>(GuiScreenType.AvoidsBackgroundFade, withFade: false);
                PremiumShopScreen.CameFrom = "MainMenu";
                screen.ShowCrystalsScreen();
                return;
            }
            else
            {
                var screen = _gui.Show<PremiumShopScreen>(GuiScreenType.AvoidsBackgroundFade, withFade: false);
                PremiumShopScreen.CameFrom = "MainMenu";
                screen.ShowPremiumScreen();
            }
        }
        
        public void OpenChestShop()
        {
            var screen = _gui.Show<PremiumShopScreen>(GuiScreenType.AvoidsBackgroundFade, withFade: false);
            PremiumShopScreen.CameFrom = "MainMenu";
            screen.ShowChestsScreen();
        }

        public void OpenChat() { }

        public void OpenQuests()
        {
            _gui.Show<QuestScreen>(GuiScreenType.AvoidsBackgroundFade, withFade: false);
        }
        
        /// <summary>
        /// This overload matches the upgrade-finished event's signature. The info argument is
        /// ignored, and the sign is read from the module's current upgrade instead.
        /// </summary>
        private void CheckForUpgrading(UpgradeInfo info)
        {
            CheckForUpgrading();
        }
        
        private void CheckForUpgrading()
        {
            // The car upgrade sign stays lit while CurrentUpgrade has a value.
            _carUpgradeSign.SetActiveFast(_upgradesModule.CurrentUpgrade.HasValue);
        }

        private void CheckRateGame()
        {
            // Checked each time this screen is shown; the rate game screen opens on top when the
            // module says to offer it.
            if (_rateGameModule.IsOfferToRateGame())
            {
                _gui.Show<RateGameScreen>(withFade: false);
            }
        }

        /// <summary>
        /// Only the Showed event is handled; every other screen event returns immediately.
        /// </summary>
        public void OnScreenEvent(ScreenEvent evt)
        {
            if (evt != ScreenEvent.Showed)
                return;

            _switchCamerasWithAnim.Hide();
            
            // The main camera is found by tag and enabled after the camera switch is hidden, so
            // the menu renders through it again.
            var mainCamera = GameObject.FindWithTag("MainCamera");
            mainCamera.GetComponent<Camera>().enabled = true;

            CheckForUpgrading();
            CheckForUnlocks();

            CheckRateGame();

            for (int i = 0; i < _kingChestCanOpenEffects.Length; i++)
            {
                _kingChestCanOpenEffects[i].SetActiveFast(_kingChestModule.CanOpen());
            }
        }
    }
}
