/*
 * Drives the upgrade panel for one car or weapon upgrade, filling item stats, costs, token
 * progress and level from the injected definitions and modules. A public ShowUpgrade call stores
 * the upgrade and sets the mode to buying. Update then runs every frame and on each ShowUpgrade
 * call: it moves the mode to in-progress or completed from the upgrade module's timer, and it sets
 * which of the upgrade, speed-up, complete and buy-tokens buttons are visible. Token changes
 * redraw the panel, an upgrade conflict closes it, and a money shortage opens a currency dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DarkTonic.MasterAudio;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class UpgradeScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;

        [Dependency] private LocalizationData _localizationData;

        [Dependency] private SpritesDatabase _spritesDatabase;

        [Dependency] private Definitions _definitions;

        [Dependency] private UpgradesModule _upgradesModule;

        [Dependency] private SharedTime _sharedTime;

        [Dependency] private CarsModule _carsModule;

        [Dependency] private WeaponsModule _weaponsModule;

        [Dependency] private MoneyModule _moneyModule;

        [Dependency] private Rarity _rarity;

        [Dependency] private DialogUtils _dialogUtils;

        [Header("Item stats")] [SerializeField]
        private Image _itemIcon;

        [SerializeField] private TextMeshProUGUI _itemName;

        [SerializeField] private TextMeshProUGUI _speed;

        [SerializeField] private TextMeshProUGUI _armour;

        [SerializeField] private TextMeshProUGUI _damage;

        [SerializeField] private TextMeshProUGUI _reloading;

        [Header("Upgrade Info")] [SerializeField]
        private TextMeshProUGUI _upgradeCaption;

        [SerializeField] private TextMeshProUGUI _upgradeDuration;

        [SerializeField] private TextMeshProUGUI _upgradeCostIngame;

        [SerializeField] private TextMeshProUGUI _upgradeCostTokens;

        [SerializeField] private TextMeshProUGUI _speedUpPrice;

        [SerializeField] private TextMeshProUGUI _upgradeLevel;

        [SerializeField] private Image _upgradeSlider;

        [Header("Buttons")] [SerializeField] private GameObject _upgradeButton;

        [SerializeField] private GameObject _speedUpButton;

        [SerializeField] private GameObject _completeButton;

        [SerializeField] private GameObject _buyTokensButton;

        [SerializeField] private GameObject _tokensHintTxt;

        [SerializeField] private GameObject _readyToUnlock;

        [SerializeField] private TextMeshProUGUI _upgradeButtonTxt;

        
        [Header("Colorize with rarity")] [SerializeField]
        private Image[] _rarityImages;

        [SerializeField] private TextMeshProUGUI[] _rarityTexts;

        /// <summary>
        /// The upgrade being displayed; the token-change handler and Update read it, so ShowUpgrade
        /// must have stored it before those run.
        /// </summary>
        private UpgradeInfo _currentUpgradeInfo;

        private List<UpgradeDef> _upgradeDefs;
        /// <summary>
        /// Panel state. Only ShowUpgrade resets it to UpgradeBuy; Update is the only code that
        /// moves it to UpgradeInProgress, and the move to UpgradeCompleted happens inside Update.
        /// </summary>
        private UpgradeMode _upgradeMode;

        /// <summary>
        /// Injection runs here because Unity calls Awake before OnEnable, and OnEnable already uses
        /// the injected modules.
        /// </summary>
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            // Passing true includes inactive children, so buttons that are hidden at this point
            // still get the click sound.
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() => MasterAudio.PlaySound("UiClick"));
            }
        }

        /// <summary>
        /// Subscriptions last only while the panel is enabled; OnDisable removes the same three
        /// handlers.
        /// </summary>
        private void OnEnable()
        {
            _upgradesModule.OnUpgradeConflict.Subscribe(OnUpgradeConflict);
            _moneyModule.OnOutOfMoney.Subscribe(OnOutOfMoney);
            _moneyModule.OnTokenChanged.Subscribe(ShowUpgrade);
        }

        private void OnDisable()
        {
            _upgradesModule.OnUpgradeConflict.Unsubscribe(OnUpgradeConflict);
            _moneyModule.OnOutOfMoney.Unsubscribe(OnOutOfMoney);
            _moneyModule.OnTokenChanged.Unsubscribe(ShowUpgrade);
        }

        private void OnUpgradeConflict(UpgradeInfo upgradeInfo)
        {
            Close();
        }

        public void ShowTokenShop()
        {
            var screen = _gui.Show<TokenPacksScreen>(GuiScreenType.TokenPacks, false);

            screen.ShowPacksForItemId(_currentUpgradeInfo.Def.ItemId);
        }

        /// <summary>
        /// Handler for token changes: redraws the stored upgrade, choosing the car or weapon
        /// definition list that matches its type.
        /// </summary>
        private void ShowUpgrade()
        {
            if (_currentUpgradeInfo.Def.UpgradeType == UpgradeType.Car)
                ShowUpgrade(_currentUpgradeInfo, _definitions.CarUpgradeDefs);
            else
                ShowUpgrade(_currentUpgradeInfo, _definitions.WeaponUpgradeDefs);
        }

        /// <summary>
        /// The visibility set here for the upgrade, complete and buy-tokens buttons is provisional,
        /// because the Update call at the end recomputes it from the mode and the token balance.
        /// </summary>
        public void ShowUpgrade<T>(UpgradeInfo upgradeInfo, List<T> upgrades) where T : UpgradeDef
        {
            _upgradeMode = UpgradeMode.UpgradeBuy;
            _currentUpgradeInfo = upgradeInfo;
            _completeButton.SetActive(false);

            _itemIcon.sprite = UpgradeUtils.GetItemIcon(upgradeInfo.Def, _spritesDatabase, _definitions);
            _itemName.text = UpgradeUtils.GetItemName(upgradeInfo.Def, _localizationData, _definitions);

            _armour.transform.parent.gameObject.SetActiveFast(upgradeInfo.Def.UpgradeType == UpgradeType.Car);
            _speed.transform.parent.gameObject.SetActiveFast(upgradeInfo.Def.UpgradeType == UpgradeType.Car);
            _buyTokensButton.SetActiveFast(upgradeInfo.Def.UpgradeType == UpgradeType.Car);
            _damage.transform.parent.gameObject.SetActiveFast(upgradeInfo.Def.UpgradeType == UpgradeType.Weapon);
            _reloading.transform.parent.gameObject.SetActiveFast(upgradeInfo.Def.UpgradeType == UpgradeType.Weapon);

            // Def.Duration is read as seconds. Example: 3600 becomes a one-hour TimeSpan before it
            // is formatted.
            var timeSpan = TimeSpan.FromSeconds(upgradeInfo.Def.Duration);
            _upgradeDuration.SetText(StringCache.FormatTime(timeSpan, _localizationData));

            
            _upgradeCostIngame.text = upgradeInfo.Def.IngamePrice.ToString();
            var priceInTokens = upgradeInfo.Def.TokenPrice;
            _upgradeButton.SetActive(priceInTokens > 0);
            _upgradeCostTokens.text = _moneyModule.Tokens(upgradeInfo.Def.ItemId) + " / " + priceInTokens;
            _speedUpPrice.text =
                _upgradesModule.GetPriceForReducingByMoney(_sharedTime.Now)
                    .ToString(CultureInfo.InvariantCulture);

            // Searches for the definition one level below this one for the same item. If there is
            // none, this is the item's first level, so the captions read "unlock" instead of
            // "toUpgrade".
            var lastUpgrade = upgrades.FirstOrDefault(x =>
                x.ItemId == upgradeInfo.Def.ItemId && x.Level == upgradeInfo.Def.Level - 1);

            _upgradeCaption.text = lastUpgrade != null ? _localizationData.Get("toUpgrade") : _localizationData.Get("unlock");
            _upgradeButtonTxt.text = lastUpgrade != null ? _localizationData.Get("toUpgrade") : _localizationData.Get("unlock");

            // The hint is shown for every unlock, and for later levels only while the item's
            // tokens are below the price.
            _tokensHintTxt.SetActiveFast(lastUpgrade == null ||
                                         _moneyModule.Tokens(upgradeInfo.Def.ItemId) < upgradeInfo.Def.TokenPrice);

            // The division is cast to float so that it does not truncate. Example: 30 tokens
            // against a price of 120 fills the bar to 0.25, and 150 against 120 clamps to 1, which
            // also shows the ready-to-unlock marker.
            var progress = Mathf.Clamp01(_moneyModule.Tokens(upgradeInfo.Def.ItemId) /
                                         (float)upgradeInfo.Def.TokenPrice);
            _upgradeSlider.fillAmount = progress;
            _readyToUnlock.SetActive(progress >= 1);

            switch (upgradeInfo.Def.UpgradeType)
            {
                case UpgradeType.Car:
                    _buyTokensButton.SetActiveFast(lastUpgrade == null);

                    var carUpgrade = upgradeInfo.Def as CarUpgradeDef;
                    // The displayed level is one above the previous definition's level, or 1 when
                    // there is none. Example: a Level 3 definition finds Level 2 and shows 3.
                    _upgradeLevel.text =
                        lastUpgrade == null ? 1.ToStringFast() : (lastUpgrade.Level + 1).ToStringFast();

                    // Stats are taken from the item's current upgrade, or from its first upgrade
                    // when the module returns null for the current one.
                    var upgrade = _carsModule.GetUpgrade(upgradeInfo.Def.ItemId) ??
                                  _carsModule.GetFirstUpgrade(upgradeInfo.Def.ItemId);

                    var diff = upgrade == null ? 0 : carUpgrade.HitPoints - upgrade.HitPoints;

                    // When the new definition adds hit points, the gain is appended in green rich
                    // text. Example: current 100 and new 120 displays "100 + 20". A gain of zero
                    // or less shows only the current value.
                    _armour.text = diff <= 0
                        ? upgrade.HitPoints.ToString()
                        : upgrade.HitPoints + " + <color=#00F46DFF>" + diff + "</color>";
                    _speed.text = upgrade.Speed.ToString();
                    _rarity.ColorElements(_definitions.CarDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityImages);
                    _rarity.ColorElements(_definitions.CarDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityTexts);
                    break;
                case UpgradeType.Weapon:
                    _buyTokensButton.SetActiveFast(false);
                    _upgradeLevel.text =
                        lastUpgrade == null ? 1.ToStringFast() : (lastUpgrade.Level + 1).ToStringFast();

                    // Weapon gains are measured against the module's next-or-last upgrade, not
                    // against the displayed definition, and the damage values are rounded to whole
                    // numbers.
                    var nextLvlUpgrade = _weaponsModule.GetNextOrLastUpgrade(upgradeInfo.Def.ItemId);
                    var upgr = _weaponsModule.GetUpgrade(upgradeInfo.Def.ItemId) ??
                               _weaponsModule.GetFirstUpgrade(upgradeInfo.Def.ItemId);

                    var damageDiff = upgr == null ? 0 : nextLvlUpgrade.UIDamage - upgr.UIDamage;
                    var reloadDiff = nextLvlUpgrade.ReloadTime - upgr.ReloadTime;

                    _damage.text = damageDiff <= 0
                        ? Mathf.RoundToInt(upgr.UIDamage).ToString()
                        : Mathf.RoundToInt(upgr.UIDamage) + " + <color=#00F46DFF>" + Mathf.RoundToInt(damageDiff) +
                          "</color>";
                    _reloading.text = reloadDiff <= 0
                        ? upgr.ReloadTime.ToString()
                        : upgr.ReloadTime + " + <color=#00F46DFF>" + reloadDiff + "</color>";
                    _rarity.ColorElements(_definitions.WeaponDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityImages);
                    _rarity.ColorElements(_definitions.WeaponDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityTexts);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Update();
        }

        /// <summary>
        /// Unity calls this every frame, and ShowUpgrade also calls it directly. The timer branch
        /// applies only when the module's running upgrade has the same Id as the displayed one.
        /// </summary>
        private void Update()
        {
            if (_upgradesModule.CurrentUpgrade.HasValue)
            {
                if (_upgradesModule.CurrentUpgrade.Value.Def.Id == _currentUpgradeInfo.Def.Id)
                {
                    var seconds = _upgradesModule.RemainUpgradeTime(_sharedTime.Now).TotalSeconds;
                    // A negative remaining time means the upgrade is finished: the display shows
                    // zero, and the mode switches to completed once.
                    if (seconds < 0)
                    {
                        _upgradeDuration.SetText(
                            StringCache.FormatTime(TimeSpan.FromSeconds(0), _localizationData));
                        if (_upgradeMode != UpgradeMode.UpgradeCompleted)
                        {
                            ShowUpgradeCompleted();
                        }
                    }
                    else
                    {
                        _upgradeDuration.SetText(StringCache.FormatTime(
                            _upgradesModule.RemainUpgradeTime(_sharedTime.Now), _localizationData));
                        // This is set on every frame that still has time left, and it replaces the
                        // caption with the in-progress text.
                        _upgradeMode = UpgradeMode.UpgradeInProgress;
                        _upgradeCaption.text = _localizationData.Get("upgrade_caption");
                    }
                }
            }

            _completeButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeCompleted);
            _speedUpButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeInProgress);
            _upgradeButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeBuy);

            // For cars, the upgrade button and the buy-tokens button exclude each other while
            // buying: the token balance compared with the price picks which one is shown. Weapons
            // in buying mode always show the upgrade button, because StartUpgrade checks their
            // tokens itself.
            if (_currentUpgradeInfo.Def.UpgradeType == UpgradeType.Car)
            {
                _upgradeButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeBuy
                                             && _moneyModule.Tokens(_currentUpgradeInfo.Def.ItemId) >=
                                             _currentUpgradeInfo.Def.TokenPrice);
            
                _buyTokensButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeBuy
                                             && _moneyModule.Tokens(_currentUpgradeInfo.Def.ItemId) <
                                             _currentUpgradeInfo.Def.TokenPrice);
            }
            else
            {
                if (_upgradeMode == UpgradeMode.UpgradeBuy)
                {
                    _upgradeButton.SetActiveFast(true);
                }
                
                _buyTokensButton.SetActiveFast(false);
            }
        }

        public void ShowUpgradeCompleted()
        {
            _upgradeMode = UpgradeMode.UpgradeCompleted;
        }

        /// <summary>
        /// Car purchases are sent straight away, since Update shows their button only when the
        /// tokens already cover the price. A weapon without enough tokens closes the panel and
        /// shows the hint about where to get weapon tokens.
        /// </summary>
        public void StartUpgrade()
        {
            switch (_currentUpgradeInfo.Def.UpgradeType)
            {
                case UpgradeType.Car:
                    SharedLogicCommand.UpgradesModule.BuyUpgrade(_currentUpgradeInfo.Def.Id);
                    break;
                case UpgradeType.Weapon:
                    if (_moneyModule.Tokens(_currentUpgradeInfo.Def.ItemId) >= _currentUpgradeInfo.Def.TokenPrice)
                        SharedLogicCommand.UpgradesModule.BuyUpgrade(_currentUpgradeInfo.Def.Id);
                    else
                    {
                        _gui.Close(gameObject);
                        _dialogUtils.WhereToGetWeaponTokensHint();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The panel closes before the speed-up command is sent.
        /// </summary>
        public void SpeedUpUpgrade()
        {
            Close();
            SharedLogicCommand.UpgradesModule.SpeedUpUpgrade();
        }

        /// <summary>
        /// Soft-currency shortage: opens the hard-to-soft conversion for the missing amount, and
        /// StartUpgrade is passed as the callback. Hard-currency shortage: opens the premium shop
        /// and marks where the player came from.
        /// </summary>
        private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
        {
            if (moneyType == MoneyType.Soft)
            {
                _dialogUtils.ConvertHardToSoft(shortage, StartUpgrade);
            }
            else if (moneyType == MoneyType.Hard)
            {
                _dialogUtils.GoToPremiumShop();
                PremiumShopScreen.CameFrom = "NotEnoughCrystals";
            }
        }

        public void Close()
        {
            _gui.Close(gameObject);
        }

        /// <summary>
        /// The three panel states, each matched to one visible action button in Update.
        /// </summary>
        public enum UpgradeMode
        {
            UpgradeBuy,
            UpgradeInProgress,
            UpgradeCompleted
        }
    }
}
