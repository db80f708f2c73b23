/*
 * Shows a popup for one chest slot: its title, image, countdowns and progress sliders, plus
 * actions to start opening, speed up by ad, open instantly for hard currency, or go to the premium
 * shop. ShowChestInfo must run first, because it sets the slot id, slot info and chest definition
 * that Update and the button handlers read. While enabled, the popup listens to the chest slot
 * module so slot changes redraw it. Update rebuilds each countdown label every frame through one
 * shared StringBuilder. When the remaining time reaches zero, or an instant open succeeds,
 * ShowRewards sets the rewards flag, hides the popup and passes the chest and its rewards to the
 * chest animator.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LordaraLib;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace DesertWars
{
    public class ChestPopupScreen : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;
        [Dependency]
        private ChestSlotsModule _chestSlotsModule;
        [Dependency]
        private DesertWarsChestModule _chestModule;
        [Dependency]
        private PremiumModule _premiumModule;
        [Dependency]
        private CarsModule _carsModule;
        [Dependency]
        private WeaponsModule _weaponsModule;
        [Dependency]
        private DesertWarsNotificationsManager _notificationsManager;
        [Dependency]
        private TutorialModule _tutorialModule;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private LocalizationData _localizationData;
        [Dependency]
        private DesertWarsPurchaser _purchaser;
        [Dependency]
        private AdsManager _ads;
        [Dependency]
        private DialogUtils _dialogUtils;
        [Dependency]
        private ChestAnimator _chestAnimator;

        [SerializeField]
        private SpriteAtlas _chestAtlas;
        [SerializeField]
        private TextMeshProUGUI _chestTitle;
        [SerializeField]
        private Image _chestImage;
        [SerializeField]
        private GameObject _isOpeningContainer;
        [SerializeField]
        private Transform _rewardsContainer;
        [SerializeField]
        private Transform _rewardsDescriptionContainer;
        [SerializeField]
        private TextMeshProUGUI _rewardsText;
        [SerializeField]
        private Carousel _carousel;
        [SerializeField]
        private Image _leftFade;
        [SerializeField]
        private Image _rightFade;
        [SerializeField]
        private GameObject _hint;
        [Header("Buttons")]
        [SerializeField]
        private Button _closeOnTapAnywhere;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _openButton;
        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Button _openNowButton;
        [SerializeField]
        private Button _reduceTimeButton;
        [SerializeField]
        private Button _premiumTimeButton;
        [SerializeField]
        private Button _premiumIndicator;
        [Header("Timers & prices")]
        [SerializeField]
        private TextMeshProUGUI _openButtonTime;
        [SerializeField]
        private TextMeshProUGUI _reduceTimeButtonTime;
        [SerializeField]
        private TextMeshProUGUI _premiumTime;
        [SerializeField]
        private TextMeshProUGUI _timeLeft;
        [SerializeField]
        private TextMeshProUGUI _openNowButtonCost;
        [SerializeField]
        private Slider _timeLeftSlider;
        [SerializeField]
        private Slider _timeLeftPremiumSlider;

        /// <summary>
        /// Slot state fetched from the slot module; refreshed in ShowChestInfo and on every slot
        /// change.
        /// </summary>
        private ChestSlotInfo _slotInfo;

        /// <summary>
        /// Slot shown by the popup, set only by ShowChestInfo; every module call and command in
        /// this class targets it.
        /// </summary>
        private int _slotId;

        /// <summary>
        /// Definition of the shown chest; Update reads its OpenTimeSeconds, so it must be set
        /// before the first frame that runs the countdown.
        /// </summary>
        private ChestDef chestDef;
        /// <summary>
        /// Once true, Update only animates the carousel fades and stops counting down; OnDisable
        /// clears it.
        /// </summary>
        private bool _gotRewards;

        /// <summary>
        /// Time until the chest opens, as computed by the slot module; the subscription flag is
        /// passed into that computation.
        /// </summary>
        private TimeSpan timeLeft;

        private float _sliderValue;
        /// <summary>
        /// Remaining time minus a fifth of the chest's base open time, shown as the premium
        /// countdown.
        /// </summary>
        private TimeSpan _premiumTimeLeft;

        /// <summary>
        /// Shared text buffer; every label build first sets Length to 0, so earlier text never
        /// leaks into the next label.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// TextMeshPro rich-text templates: in those with a text slot, {0} is a localized label
        /// followed by tinted numbers with small unit letters; the NoText variants start directly
        /// with the numbers, and the Newline variants put the label on its own line.
        /// </summary>
        private string timeFormatHoursNewline = "{0}\n<color=#009EC8FF>{1}</color><size=90%>h</size> <color=#009EC8FF>{2}</color><size=90%>m</size> <color=#009EC8FF>{3}</color><size=90%>s</size>";
        private string timeFormatDays = "{0} <color=#009EC8FF>{1}</color><size=90%>d <color=#009EC8FF>{2}</color><size=90%>h</size> <color=#009EC8FF>{3}</color><size=90%>m</size> <color=#009EC8FF>{4}</color><size=90%>s</size>";
        private string timeFormatHours = "{0} <color=#009EC8FF>{1}</color><size=90%>h <color=#009EC8FF>{2}</color><size=90%>m</size> <color=#009EC8FF>{3}</color><size=90%>s</size>";
        private string timeFormatNewline = "{0}\n<color=#009EC8FF>{1}</color><size=90%>m</size> <color=#009EC8FF>{2}</color><size=90%>s</size>";
        private string timeFormat = "{0} <color=#009EC8FF>{1}</color><size=90%>m</size> <color=#009EC8FF>{2}</color><size=90%>s</size>";

        private string timeFormatNoTextDays = "<color=#009EC8FF>{0}</color><size=90%>d <color=#009EC8FF>{1}</color><size=90%>h</size> <color=#009EC8FF>{2}</color><size=90%>m</size> <color=#009EC8FF>{3}</color><size=90%>s</size>";
        private string timeFormatNoTextHours = "<color=#009EC8FF>{0}</color><size=90%>h <color=#009EC8FF>{1}</color><size=90%>m</size> <color=#009EC8FF>{2}</color><size=90%>s</size>";
        private string timeFormatNoText = "<color=#009EC8FF>{0}</color><size=90%>m</size> <color=#009EC8FF>{1}</color><size=90%>s</size>";
        private string timeFormatMin = "{0} <color=#009EC8FF>{1}</color><size=90%>m</size>";

        private void Awake()
        {
            // Fills the [Dependency] fields from the DI container; every handler below relies on
            // them.
            ContainerHolder.Container.BuildUp(this);

            _closeOnTapAnywhere.onClick.AddListener(CloseOnTapAnywhere);
            _closeButton.onClick.AddListener(CloseOnTapAnywhere);
            _okButton.onClick.AddListener(CloseOnTapAnywhere);
            _openButton.onClick.AddListener(OpenChest);
            _openNowButton.onClick.AddListener(InstantOpenChest);
            _reduceTimeButton.onClick.AddListener(ReduceTime);
            // Both premium entry points close this popup first, then open the premium screen and
            // record where the player came from.
            _premiumTimeButton.onClick.AddListener(() =>
                {
                    CloseOnTapAnywhere();
                    _gui.Show<PremiumShopScreen>().ShowPremiumScreen();
                    PremiumShopScreen.CameFrom = "ChestPopupScreen";
                });
            _premiumIndicator.onClick.AddListener(() =>
                {
                    CloseOnTapAnywhere();
                    _gui.Show<PremiumShopScreen>().ShowPremiumScreen();
                    PremiumShopScreen.CameFrom = "ChestPopupScreen";
                });
            
        }

        private void OnEnable()
        {
            _chestSlotsModule.OnSlotsChanged.Subscribe(OnSlotChanged);
            _chestSlotsModule.OnFailedToReduceTimeByMoney.Subscribe(GoToPremiumShop);
            // ShowChestInfo sets this button's visibility again from slot state.
            _premiumTimeButton.gameObject.SetActive(!_purchaser.IsAnySubscriptionActive());
        }

        /// <summary>
        /// Reached when the module reports a failed hard-currency speed-up or an instant open
        /// returns no rewards.
        /// </summary>
        private void GoToPremiumShop()
        {
            _dialogUtils.GoToPremiumShop();
            PremiumShopScreen.CameFrom = "NotEnoughCrystals";
        }

        private void ReduceTime()
        {
            // The slot command and the statistics event run only inside the ad callback that
            // ShowAd is given.
            _ads.ShowAd(() =>
                {
                    SharedLogicCommand.ChestSlotsModule.ReduceTimeByAd(_slotId);
                    GameStatistics.OnVideoWatched(_gui.TopScreen.name, "SpeedUp", _slotInfo.ChestTag);
                }, "rewardedVideo");
        }

        private void InstantOpenChest()
        {
            // A null result is taken as a failed instant open and sends the player to the premium
            // shop; otherwise the rewards are shown immediately.
            var rewards = SharedLogicCommand.ChestSlotsModule.TryInstantOpenAndGiveRewardsFromChest(_slotId,
                    _purchaser.IsAnySubscriptionActive());
            if (rewards != null)
            {
                ShowRewards(chestDef, rewards);
            }
            else
            {
                GoToPremiumShop();
            }
        }

        private void OpenChest()
        {
            // Only one chest may be opening at a time, so a conflict dialog is shown instead of
            // starting a second one.
            if (_chestSlotsModule.IsAnyOpeningChests(_sharedTime.Now))
            {
                _dialogUtils.ShowChestConflict();
                return;
            }
            SharedLogicCommand.ChestSlotsModule.StartOpeningChest(_slotId);
        }

        private void OnSlotChanged()
        {
            // Redraws only while the slot still holds a chest; an emptied slot keeps the last
            // drawn state.
            _slotInfo = _chestSlotsModule.GetSlotInfo(_slotId);
            if (_slotInfo.HasChest)
            {
                ShowChestInfo(_slotId);
            }
        }

        private void Update()
        {
            // After rewards are granted, each fade is shown only while content remains to scroll
            // on its side, using a 0.01 tolerance at each end.
            if (_gotRewards)
            {
                _leftFade.enabled = _carousel.scrollRect.horizontalScrollbar.value > 0.01f;
                _rightFade.enabled = _carousel.scrollRect.horizontalScrollbar.value < 0.99f;
                return;
            }

            // The ad speed-up is clickable only when a rewarded video is loaded and the module
            // allows an ad reduction now.
            _reduceTimeButton.interactable = _ads.IsReady("rewardedVideo") &&
                _chestSlotsModule.AdReduceAvailable(_sharedTime.Now);
            timeLeft = _chestSlotsModule.RemainingToOpenTime(_slotId, _sharedTime.Now,
                    _purchaser.IsAnySubscriptionActive());
            // Example: OpenTimeSeconds 3600 and 1000 s left give 1000 − 720 = 280 s of premium
            // time left.
            _premiumTimeLeft = TimeSpan.FromSeconds(timeLeft.TotalSeconds -
                    chestDef.OpenTimeSeconds * 0.2f);
            // At zero or below, the chest is opened through the shared logic command and the
            // rewards flow starts; the countdown branch is skipped for this frame.
            if (timeLeft.Ticks <= 0)
            {
                var rewards = SharedLogicCommand.ChestSlotsModule.TryOpenChest(_slotId,
                        _purchaser.IsAnySubscriptionActive());
                ShowRewards(chestDef, rewards);
            }
            else
            {
                _stringBuilder.Length = 0;

                // Chooses the largest nonzero unit: days show d/h/m/s, hours show h/m/s, otherwise
                // only minutes and seconds.
                if (timeLeft.Days > 0)
                {
                    _stringBuilder.ConcatFormat(timeFormatNoTextDays, timeLeft.Days, timeLeft.Hours, timeLeft.Minutes,
                            timeLeft.Seconds);
                }
                else if (timeLeft.Hours > 0)
                {
                    _stringBuilder.ConcatFormat(timeFormatNoTextHours, timeLeft.Hours, timeLeft.Minutes,
                            timeLeft.Seconds);
                }
                else
                {
                    _stringBuilder.ConcatFormat(timeFormatNoText, timeLeft.Minutes, timeLeft.Seconds);
                }
                _timeLeft.SetText(_stringBuilder);

                // Slider fill is remaining time over total open time; subscribers have a shorter
                // total, scaled by the premium factor. Example: 1800 s left of 3600 gives 0.5.
                float openSeconds = chestDef.OpenTimeSeconds;
                if (_purchaser.IsAnySubscriptionActive())
                {
                    openSeconds *= PremiumModule.ChestOpenTimeFactor;
                }
                _sliderValue = (float)timeLeft.TotalSeconds / openSeconds;
                _timeLeftSlider.value = _sliderValue;
                if (_purchaser.IsAnySubscriptionActive())
                {
                    _timeLeftPremiumSlider.value = _sliderValue;
                }
                else
                {
                    // For non-subscribers the premium slider previews the shorter premium timer:
                    // when the chest is not yet opening it sits at the factor itself, and while
                    // opening it is the normal fill minus (1 − factor).
                    _timeLeftPremiumSlider.value = !_slotInfo.IsOpening
                        ? 1 * PremiumModule.ChestOpenTimeFactor
                        : _sliderValue - (1 - PremiumModule.ChestOpenTimeFactor);
                }

                // The premium label is rebuilt only while premium time remains; after that it
                // keeps its last text.
                if (_premiumTimeLeft.Ticks > 0)
                {
                    _stringBuilder.Length = 0;
                    // The days case appends the label and a line break by hand, because the NoText
                    // days template has no label slot.
                    if (_premiumTimeLeft.Days > 0)
                    {
                        _stringBuilder.Append(_localizationData.Get("buy_premium_name")).Append('\n');
                        _stringBuilder.ConcatFormat(timeFormatNoTextDays, _premiumTimeLeft.Days, _premiumTimeLeft.Hours,
                                _premiumTimeLeft.Minutes, _premiumTimeLeft.Seconds);
                    }
                    else if (_premiumTimeLeft.Hours > 0)
                    {
                        _stringBuilder.ConcatFormat(timeFormatHoursNewline,
                                _localizationData.Get("buy_premium_name"), _premiumTimeLeft.Hours,
                                _premiumTimeLeft.Minutes, _premiumTimeLeft.Seconds);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat(timeFormatNewline,
                                _localizationData.Get("buy_premium_name"), _premiumTimeLeft.Minutes,
                                _premiumTimeLeft.Seconds);
                    }
                    _premiumTime.SetText(_stringBuilder);
                }

                _stringBuilder.Length = 0;
                // Same unit selection as the countdown, but prefixed with the localized "open"
                // label; the days branch adds the label and a space by hand.
                if (timeLeft.Days > 0)
                {
                    _stringBuilder.Append(_localizationData.Get("open"));
                    _stringBuilder.Append(" ");
                    _stringBuilder.ConcatFormat(timeFormatNoTextDays, timeLeft.Days, timeLeft.Hours,
                            timeLeft.Minutes, timeLeft.Seconds);
                }
                else if (timeLeft.Hours > 0)
                {
                    _stringBuilder.ConcatFormat(timeFormatHours, _localizationData.Get("open"), timeLeft.Hours,
                            timeLeft.Minutes, timeLeft.Seconds);
                }
                else
                {
                    _stringBuilder.ConcatFormat(timeFormat, _localizationData.Get("open"), timeLeft.Minutes,
                            timeLeft.Seconds);
                }

                _openButtonTime.SetText(_stringBuilder);

                _stringBuilder.Length = 0;
                // Instant-open label: localized text, the module's current hard-currency price for
                // this slot, then the hard-money sprite tag.
                _stringBuilder.ConcatFormat("{0} {1} <sprite name=\"money_hard\">",
                        _localizationData.Get("open_now"), _chestSlotsModule.GetPriceForReducingByMoney(_slotId,
                            _sharedTime.Now, _purchaser.IsAnySubscriptionActive()));
                _openNowButtonCost.SetText(_stringBuilder);

                _stringBuilder.Length = 0;
                // The localized "reduce_by" entry is used as the format string, with the tinted 30
                // as its argument.
                _stringBuilder.ConcatFormat(_localizationData.Get("reduce_by"),
                    "<color=#009EC8FF>30</color>");
                _reduceTimeButtonTime.SetText(_stringBuilder);
            }
        }

        /// <summary>
        /// Editor-only debug action, run from the component's context menu, that logs whether any
        /// chest is currently opening.
        /// </summary>
        [ContextMenu("IsAnyOpeningChests")]
        public void IsAnyOpeningChests()
        {
            Debug.Log(_chestSlotsModule.IsAnyOpeningChests(_sharedTime.Now));
        }

        /// <summary>
        /// Loads slot, chest definition and remaining time for slotId, then sets which buttons and
        /// panels are visible; Update keeps the dynamic texts current afterwards.
        /// </summary>
        public void ShowChestInfo(int slotId)
        {
            _slotId = slotId;
            _slotInfo = _chestSlotsModule.GetSlotInfo(_slotId);
            chestDef = _chestModule.GetChestByTag(_slotInfo.ChestTag);

            _chestTitle.text = _localizationData.Get(chestDef.Name);
            // Sprite name comes from the rarity number, for example rarity 3 gives "chest_03".
            _chestImage.sprite = _chestAtlas.GetSprite("chest_0" + chestDef.ChestRarity);

            timeLeft = _chestSlotsModule.RemainingToOpenTime(_slotId, _sharedTime.Now,
                    _purchaser.IsAnySubscriptionActive());

            // Start is offered only for a locked chest with time left while no other chest is
            // opening.
            _openButton.gameObject.SetActive(timeLeft.Ticks > 0 &&
                !_slotInfo.IsOpening && !_chestSlotsModule.IsAnyOpeningChests(_sharedTime.Now));
            // Because && binds tighter than ||, this reads (time left and this slot opening) or
            // any chest opening anywhere.
            _openNowButton.gameObject.SetActive(timeLeft.Ticks > 0 &&
                _slotInfo.IsOpening || _chestSlotsModule.IsAnyOpeningChests(_sharedTime.Now));

            // The hint appears only when another chest blocks this one: it has time left but is
            // not itself opening.
            if (_chestSlotsModule.IsAnyOpeningChests(_sharedTime.Now))
            {
                _hint.gameObject.SetActive(timeLeft.Ticks > 0 && !_slotInfo.IsOpening);
            }
            else
            {
                _hint.gameObject.SetActive(false);
            }

            _reduceTimeButton.gameObject.SetActive(timeLeft.Ticks > 0 &&
                _slotInfo.IsOpening);
            _okButton.gameObject.SetActive(_gotRewards);
            _rewardsContainer.gameObject.SetActive(false);
            _isOpeningContainer.SetActive(true);

            // Premium upsell appears only for this chest while it is opening with time left, and
            // only to players without a subscription.
            _premiumTimeButton.gameObject.SetActive(false);
            if (timeLeft.Ticks > 0 && _slotInfo.IsOpening)
            {
                _premiumTimeButton.gameObject.SetActive(!_purchaser.IsAnySubscriptionActive());
            }
            // Overrides the earlier hide: the rewards panel is shown once no time remains,
            // otherwise the description panel is shown.
            _rewardsContainer.gameObject.SetActive(timeLeft.Ticks <= 0);
            _rewardsDescriptionContainer.gameObject.SetActive(timeLeft.Ticks > 0);

            _stringBuilder.Length = 0;
            // Description text comes from the localization key built as the chest name plus
            // "_description".
            _rewardsText.text = _localizationData.Get(chestDef.Name + "_description");
        }

        /// <summary>
        /// Looks up the chest definition by tag, then uses the definition overload.
        /// </summary>
        public void ShowRewards(string chestTag, List<ChestsRewardDef> rewards)
        {
            chestDef = _chestModule.GetChestByTag(chestTag);
            ShowRewards(chestDef, rewards);
        }

        /// <summary>
        /// Sets the rewards flag before hiding so Update stops the countdown, then hands off to the
        /// chest animator with the rarity cast to ChestType.
        /// </summary>
        public void ShowRewards(ChestDef def, List<ChestsRewardDef> rewards)
        {
            _gotRewards = true;
            chestDef = def;
            CloseOnTapAnywhere();
            _chestAnimator.ShowChest((ChestType)def.ChestRarity, chestDef, rewards);
        }

        /// <summary>
        /// Unsubscribes the same handlers that OnEnable added and clears the rewards flag, so the
        /// next showing starts in countdown mode.
        /// </summary>
        private void OnDisable()
        {
            _chestSlotsModule.OnSlotsChanged.Unsubscribe(OnSlotChanged);
            _chestSlotsModule.OnFailedToReduceTimeByMoney.Unsubscribe(GoToPremiumShop);
            _gotRewards = false;
        }

        /// <summary>
        /// Every close path comes here; during the first-chest tutorial step, cars and weapons are
        /// checked for new unlocks before the popup is hidden.
        /// </summary>
        private void CloseOnTapAnywhere()
        {
            if (_tutorialModule.CurrentStep == TutorialStep.OpenFirstChest)
            {
                UpgradeUtils.CheckItemsForUnlock(_carsModule, _notificationsManager);
                UpgradeUtils.CheckItemsForUnlock(_weaponsModule, _notificationsManager);
            }           
            _gui.Hide(gameObject);
        }
    }
}
