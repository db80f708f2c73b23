/*
 * Runs a garage car-selection screen. Awake builds one ItemView for each car definition marked
 * IsInGame, lays out the grid to suit the screen's aspect ratio, and adds a click sound to every
 * child button. While the screen is enabled it listens to car, money and upgrade module events and
 * redraws both the item list and the detail panel (stats, token progress, unlock/equip/upgrade
 * buttons) from module state. Selecting an item loads that car into the garage preview and moves
 * the camera; equipping or unlocking sends shared-logic commands and refreshes the background car.
 * _selectedItemView is the state that almost every method reads, so OnEnable selects an item
 * before its first redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using AlteDex;
using Lordara.WinApp10;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Messages;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

namespace DesertWars
{
    public class CarSelectScreen : MonoBehaviour
    {
        /// <summary>
        /// The [Dependency] fields stay null until ContainerHolder.Container.BuildUp runs at the
        /// start of Awake, so nothing here may touch them earlier.
        /// </summary>
        [Dependency]
        private CarsModule _carsModule;
        [Dependency]
        private MoneyModule _moneyModule;
        [Dependency]
        private Gui _gui;
        [Dependency]
        private LocalizationData _localizationData;
        [Dependency]
        private SpritesDatabase _spriteDatabase;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private Rarity _rarity;
        [Dependency]
        private UpgradesModule _upgradesModule;
        [Dependency]
        private Definitions _definitions;
        [Dependency]
        private DialogUtils _dialogUtils;
        [SerializeField]
        private Image _abilityIcon;
        [SerializeField]
        private TextMeshProUGUI _speed;
        [SerializeField]
        private TextMeshProUGUI _armour;

        [Header("LockByTokens")]
        [SerializeField]
        private TextMeshProUGUI _upgradeCost;
        [SerializeField]
        private Image _upgradeSliderFill;
        [SerializeField]
        private GameObject _upgradeReanyAnim;
        [SerializeField]
        private TextMeshProUGUI _upgradeButtonText;
        [SerializeField]
        private TextMeshProUGUI _upgradeTime;
        [SerializeField]
        private GameObject _upgradeSlider;

        [Header("Things to color with rarity")]
        [SerializeField]
        private Image[] _rarityImages;
        [SerializeField]
        private TextMeshProUGUI[] _rarityTexts;

        [Header("Colors")]
        [SerializeField]
        private Color _locked;
        [SerializeField]
        private Color _unlocked;

        [Header("Actions")]
        [SerializeField]
        private Button _upgradeButton;
        [SerializeField]
        private Button _equipButton;
        [SerializeField]
        private Button _buyNowButton;
        [SerializeField]
        private Image _equippedButton;

        [Header("Text Fields")]
        [SerializeField]
        private TextMeshProUGUI _description;
        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private TextMeshProUGUI _level;

        [SerializeField]
        private List<GameObject> _buttons;

        [SerializeField]
        private ItemView _itemViewPrefab;

        [SerializeField]
        private Transform _container;

        [SerializeField]
        private RectTransform _scrollRectTransform;

        [SerializeField] private GameObject _infoContainer;

        [SerializeField] private GridLayoutGroup _grid;

        /// <summary>
        /// Written to the scroll rect's sizeDelta.x, but only when the aspect ratio lies strictly
        /// between 1.85 and 2.
        /// </summary>
        [SerializeField] private float wideScreenScrollXPos;

        /// <summary>
        /// Holds the installed upgrade, or the first one if none is installed; it feeds the
        /// displayed stats and Upgrade's same-car check. UpdateButtons is the only method that
        /// refreshes it.
        /// </summary>
        private CarUpgradeDef _currUpgradeDef;
        /// <summary>
        /// Holds the next upgrade (or the last once all are installed). Its TokenPrice drives the
        /// token progress, and StartUpgrade buys it, so it is only as fresh as the last
        /// UpdateButtons.
        /// </summary>
        private CarUpgradeDef _nextUpgrade;
        /// <summary>
        /// Applied to the item views and the info container at aspect ratios of 2 or more.
        /// </summary>
        private Vector3 _res22Scale = new Vector3(0.8f, 0.8f, 1);
        /// <summary>
        /// Stored as a Vector3 with z = 0 and assigned to the 2D grid spacing in the
        /// aspect-ratio-2-or-more layout.
        /// </summary>
        private Vector3 _gridSpacing22 = new Vector2(-40, 15);
        private Resolution res;

        public string SelectedCarId
        {
            // Reads _selectedItemView, which OnEnable sets first, so reading this before the first
            // enable throws a NullReferenceException.
            get { return _selectedItemView.ItemId; }
        }

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            res = Screen.currentResolution;
            var defs = _definitions.CarDefs;
            // Items are created in CarDefs order, skipping cars not in game; FullRedraw depends on
            // this same filter and order to pair views with definitions by index.
            for (var i = 0; i < defs.Count; i++)
            {
                if (!defs[i].IsInGame)
                {
                    continue;
                }
                var itemView = Instantiate(_itemViewPrefab, _container, false);
                itemView.Setup(_definitions.CarDefDict[defs[i].Id]);
                itemView.OnSelect += OnSelect;
                _items.Add(itemView);
            }

            // Runs after the item views exist, because the wide layout rescales every one of them.
            SetupGrid();

            // Passing true also picks up inactive buttons, so hidden buttons play UiClick once
            // they appear; listeners are added once, in Awake.
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() =>
                {
                    MasterAudio.PlaySound("UiClick");
                });
            }
        }

        private void OnEnable()
        {
            // Every subscription here has a matching Unsubscribe in OnDisable; keep both lists in
            // step so that handlers do not pile up across enables.
            _carsModule.OnCarChanged.Subscribe(OnCarChanged);
            _carsModule.OnUnlock.Subscribe(UpdateButtons);
            _moneyModule.OnTokenChanged.Subscribe(FullRedraw);
            _moneyModule.OnOutOfMoney.Subscribe(OnOutOfMoney);
            _upgradesModule.OnUpgradeStarted.Subscribe(OnCarUpgradeStarted);
            _upgradesModule.OnUpgradeFinished.Subscribe(OnCarUpgradeFinished);
            _gui.OnChangeScreen += OnScreenChanged;

            _description.fontSizeMax = _localizationData.IsAsian ? 32 : 24;

            // Prefers the view of the equipped car and falls back to the first item when the
            // active car has no in-game view; an empty _items would fail on _items[0].
            var item = _items.FirstOrDefault((i) => i.ItemId == _carsModule.ActiveCarId);
            SelectItemView(item == null ? _items[0] : item);

            // Must follow SelectItemView, because UpdateButtons looks up the selected view's
            // definition.
            FullRedraw();
        }

        private void OnDisable()
        {
            // If the player browsed to a car without equipping it, the garage preview is put back
            // to the active car. This happens before unsubscribing, so the redraw and
            // OnSelectionChanged still fire.
            if (_selectedItemView.ItemId != _carsModule.ActiveCarId)
            {
                OnCarSelected(_carsModule.ActiveCarId);
            }
            _carsModule.OnCarChanged.Unsubscribe(OnCarChanged);
            _carsModule.OnUnlock.Unsubscribe(UpdateButtons);
            _moneyModule.OnTokenChanged.Unsubscribe(FullRedraw);
            _moneyModule.OnOutOfMoney.Unsubscribe(OnOutOfMoney);
            _upgradesModule.OnUpgradeStarted.Unsubscribe(OnCarUpgradeStarted);
            _upgradesModule.OnUpgradeFinished.Unsubscribe(OnCarUpgradeFinished);
            if (_gui != null)
            {
                _gui.OnChangeScreen -= OnScreenChanged;
            }
            // SetupGrid scrolls to target when it is set; clearing it makes any later layout pass
            // put the grid at its origin.
            target = null;
        }

        private void FullRedraw()
        {
            // Re-runs Setup on every view with fresh definition data. For example, defs [A in
            // game, B not, C in game] pair items[0] with A and items[1] with C, matching how Awake
            // built them.
            var defs = _definitions.CarDefs;
            var itemIndex = 0;
            for (var i = 0; i < defs.Count; i++)
            {
                if (!defs[i].IsInGame)
                {
                    continue;
                }
                _items[itemIndex++].Setup(_definitions.CarDefDict[defs[i].Id]);
            }

            // Refreshes the detail panel for the current selection after the list.
            UpdateButtons();
        }

        private void SetupGrid()
        {
            // Below 1.45 (for example 4:3 = 1.33) the grid shows two rows centred in the scroll
            // area with scrolling turned off; wider screens (for example 16:9 = 1.78) get one
            // scrolling row.
            var aspectRatio = (float) Screen.width / (float) Screen.height;
            var isScrollable = aspectRatio < 1.45f;

            _grid.constraintCount = isScrollable ? 2 : 1;

            // Makes the grid recompute its layout input after the new constraint count, before its
            // position and size are adjusted.
            _grid.CalculateLayoutInputVertical();
            var rt = _grid.GetComponent<RectTransform>();
            var sr = _scrollRectTransform.GetComponent<ScrollRect>();
            sr.enabled = !isScrollable;

            if (isScrollable)
            {
                rt.anchorMin = new Vector2(0.5f, 0.5f);
                rt.anchorMax = new Vector2(0.5f, 0.5f);
                rt.pivot = new Vector2(0.5f, 0.5f);
                rt.SetParent(_scrollRectTransform);
                rt.anchoredPosition = Vector2.zero;
                var sRect = _scrollRectTransform.sizeDelta;
                // Sizes the area to fit exactly two rows: top padding plus two cell heights plus
                // one row gap.
                sRect.y = _grid.padding.top + _grid.cellSize.y * 2 + _grid.spacing.y;
                _scrollRectTransform.sizeDelta = sRect;
            }
            else
            {
                rt.anchorMin = new Vector2(0, 1);
                rt.anchorMax = new Vector2(0, 1);
                rt.pivot = new Vector2(0, 1);
                rt.SetParent(sr.viewport);

                var sRect = _scrollRectTransform.sizeDelta;

                // For example, 19:10 = 1.9 uses the serialized width, while 19.5:9 ≈ 2.17 shrinks
                // the items and panel to 0.8 and tightens the spacing.
                if (aspectRatio > 1.85d && aspectRatio < 2)
                {
                    sRect.x = wideScreenScrollXPos;
                }
                else if (aspectRatio >= 2)
                {
                    sRect.x = 2;

                    for (var i = 0; i < _items.Count; i++)
                    {
                        _items[i].transform.localScale = _res22Scale;
                    }

                    _infoContainer.transform.localScale = _res22Scale;
                    _grid.spacing = _gridSpacing22;
                }
                else
                {
                    sRect.x = 2;
                }

                // One row: height is top padding plus a single cell height.
                sRect.y = _grid.padding.top + _grid.cellSize.y;
                _scrollRectTransform.sizeDelta = sRect;

                if (target == null)
                {
                    rt.anchoredPosition = Vector2.zero;
                }
                else
                {
                    // Centres the selected cell. With index 3, cell width 200, spacing 20 and a
                    // viewport 800 wide, the offset is 3·200 + 3·20 − 400 = 260, so the grid moves
                    // to x = −260. IndexOf gives −1 if target is not one of the items.
                    var selectedIndex = _items.IndexOf(target.GetComponent<ItemView>());
                    var centerPosition = _scrollRectTransform.rect.width / 2;
                    var scrollOffset = _grid.cellSize.x * selectedIndex + _grid.spacing.x * selectedIndex - centerPosition;
                    rt.anchoredPosition = new Vector2(-scrollOffset, 0);
                }
            }

            // Resets the ScrollRect content so no old scroll offset survives the re-layout.
            sr.content.anchoredPosition = Vector2.zero;
        }

        private void OnScreenChanged(Component from, Component to)
        {
            // Only an exact TokenPacksScreen type matches. On return from the token shop, the car
            // chosen before the shop opened is reselected, or the current one if none was stored,
            // which reloads the preview and redraws.
            if (from != null && from.GetType() == typeof(TokenPacksScreen))
            {
                OnSelect(_selectedBeforeBuyTokens ?? _selectedItemView);
            }
        }

        private void ShowNotEnoughTokens()
        {
            // Remembered so OnScreenChanged can restore this selection when the token packs popup
            // closes.
            _selectedBeforeBuyTokens = _selectedItemView;
            var screen = _gui.Show<TokenPacksScreen>(GuiScreenType.POPUP, false);
            screen.ShowPacksForItemId(_selectedItemView.ItemId);
        }

        /// <summary>
        /// Starts as an empty delegate so OnCarSelected and OnCarChanged can call it without a null
        /// check; it fires after their redraw.
        /// </summary>
        public Action OnSelectionChanged = () => { };

        /// <summary>
        /// Rect of the selected item, set by SelectItemView and used by SetupGrid to centre the
        /// grid on it.
        /// </summary>
        public RectTransform target;
        private List<ItemView> _items = new List<ItemView>();
        private ItemView _selectedBeforeBuyTokens;
        private ItemView _selectedItemView;
        /// <summary>
        /// These fields are cache values filled by UpdateButtons on every redraw.
        /// </summary>
        private CarDef def;
        private int tokensCount;
        private float sliderValue;
        private bool isActiveCar;
        private bool enoughTokens;
        /// <summary>
        /// Reused by Update; setting Length to 0 clears it before each new countdown.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder(64);

        /// <summary>
        /// Each frame, while an upgrade runs for the selected car, shows its remaining time. Once
        /// the time goes negative the button reads upgrade_completed and the countdown keeps its
        /// last value.
        /// </summary>
        private void Update()
        {
            var info = _upgradesModule.CurrentUpgrade;
            if (info.HasValue)
            {
                if (info.Value.Def.ItemId == _selectedItemView.ItemId)
                {
                    var remainCount = _upgradesModule.RemainUpgradeTime(_sharedTime.Now);

                    if (remainCount.TotalSeconds < 0)
                    {
                        _upgradeButtonText.text = _localizationData.Get("upgrade_completed");
                    }
                    else
                    {
                        _stringBuilder.Length = 0;
                        _stringBuilder.Append(StringCache.FormatTime(remainCount, _localizationData));
                        _upgradeTime.SetText(_stringBuilder);
                    }
                }
            }
        }

        private void OnCarUpgradeStarted(UpgradeInfo info)
        {
            // Only the selected view is touched, flagged true just when the started upgrade
            // belongs to it.
            _selectedItemView.SetUpgradeInProgress(info.Def.ItemId == _selectedItemView.ItemId);
        }

        private void OnCarUpgradeFinished(UpgradeInfo info)
        {
            // Clears the flag on whichever view matches the finished upgrade, even if it is not
            // selected, then redraws to show the new level.
            var item = _items.FirstOrDefault(i => i.ItemId == info.Def.ItemId);
            if (item != null)
            {
                item.SetUpgradeInProgress(false);
            }

            FullRedraw();
        }

        /// <summary>
        /// Sends the equip command, loads the selected car into the menu background car on the
        /// MenuBackgroundCar layer, then rebuilds the reflection command buffer. A ReflectionFx
        /// must exist in the scene or the last call throws.
        /// </summary>
        public void Equip()
        {
            SharedLogicCommand.CarsModule.SetActiveCar(_selectedItemView.ItemId);
            SetupCarBody(SetupCarScreen.CurrentCar, _selectedItemView.ItemId, "MenuBackgroundCar");

            FindObjectOfType<ReflectionFx>().UpdateCmdBuffer();
        }

        private void SelectItemView(ItemView itemView)
        {
            for (var i = 0; i < _items.Count; ++i)
            {
                // Clears the Selected flag on every other view so exactly one stays highlighted.
                _items[i].Selected = _items[i] == itemView;
            }

            _selectedItemView = itemView;
            // The ItemId must match a CarType member name exactly, or Enum.Parse throws an
            // ArgumentException.
            var carType = (CarType)Enum.Parse(typeof(CarType), itemView.ItemId);
            GarageCameraController.instance.SetCarSelectionPreset(carType);

            target = itemView.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Selecting through the list both changes the highlight and loads the car into the garage
        /// preview.
        /// </summary>
        private void OnSelect(ItemView itemView)
        {
            SelectItemView(itemView);
            OnCarSelected(itemView.ItemId);
        }

        public void OnSelect(string itemId, bool highlight = false)
        {
            // itemId must belong to an in-game car; otherwise itemView is null and HighLight
            // throws.
            var itemView = _items.FirstOrDefault((i) => i.ItemId == itemId);
            itemView.HighLight(highlight);
            OnSelect(itemView);
        }

        private void UpdateButtons()
        {
            // Hides every button in _buttons first; the branches below show only the ones that
            // apply.
            def = _definitions.CarDefDict[_selectedItemView.ItemId];
            _description.text = _localizationData.Get(def.Description);
            _name.text = _localizationData.Get(def.Name);
            for (var i = 0; i < _buttons.Count; i++)
            {
                _buttons[i].SetActive(false);
            }

            isActiveCar = _carsModule.ActiveCarId == _selectedItemView.ItemId;

            _currUpgradeDef = _carsModule.GetUpgrade(_selectedItemView.ItemId) ??
                              _carsModule.GetFirstUpgrade(_selectedItemView.ItemId);
            _nextUpgrade = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);

            tokensCount = _moneyModule.Tokens(_selectedItemView.ItemId);
            // For example, 7 tokens against a price of 10 shows "7/10", a 0.7 fill and no ready
            // animation; 12 tokens clamps the fill to 1 and turns the animation on.
            enoughTokens = tokensCount >= _nextUpgrade.TokenPrice;

            _upgradeCost.text = string.Format("{0}/{1}", tokensCount, _nextUpgrade.TokenPrice);
            sliderValue = Mathf.Clamp01((float) tokensCount / _nextUpgrade.TokenPrice);
            _upgradeSliderFill.fillAmount = sliderValue;

            _upgradeReanyAnim.SetActive(sliderValue >= 1);

            _abilityIcon.sprite = _spriteDatabase.GetSprite("ui_ability_" + _selectedItemView.ItemId.ToLower());
            _armour.text = StringCache.ToStringFast(_currUpgradeDef.HitPoints);
            _speed.text = StringCache.ToStringFast(_currUpgradeDef.Speed);
            // Level is zero-based, so level 0 is shown as 1.
            _level.text = StringCache.ToStringFast(_currUpgradeDef.Level + 1);

            if (_carsModule.IsCarUnlocked(_selectedItemView.ItemId))
            {
                _equippedButton.gameObject.SetActive(isActiveCar);
                _equipButton.gameObject.SetActive(!isActiveCar);

                _upgradeButtonText.text = _localizationData.Get("toUpgrade");

                _upgradeButton.interactable = true;
                _buyNowButton.gameObject.SetActive(false);
            }
            else
            {
                // For a locked car the upgrade button acts as the unlock button and is clickable
                // only when the tokens cover the price.
                _upgradeButtonText.text = _localizationData.Get(!enoughTokens ? "NotEnoughCards" : "unlock");

                _buyNowButton.gameObject.SetActive(true);
                _upgradeButton.interactable = enoughTokens;
            }

            // Hides the upgrade button once the final upgrade is installed, whichever branch ran
            // above.
            _upgradeButton.gameObject.SetActive(!_carsModule.IsLastUpgradeInstalled(_selectedItemView.ItemId));

            _rarity.ColorElements(def.Rarity, _rarityImages);
            _rarity.ColorElements(def.Rarity, _rarityTexts);

            var info = _upgradesModule.CurrentUpgrade;

            // The token slider and the countdown are shown one at a time: the countdown only while
            // this car's upgrade runs.
            _upgradeSlider.gameObject.SetActiveFast(!info.HasValue || info.Value.Def.ItemId != def.Id);
            _upgradeTime.gameObject.SetActiveFast(info.HasValue && info.Value.Def.ItemId == def.Id);
            if (info.HasValue)
            {
                if (info.Value.Def.ItemId == def.Id)
                {
                    // Overrides the label set above while this car's upgrade is running.
                    _upgradeButtonText.text = _localizationData.Get("upgrade_speed_up");
                }
            }
        }

        private void OnCarSelected(string carId)
        {
            // The garage preview uses the Car layer; the background car set by OnCarChanged and
            // Equip uses MenuBackgroundCar.
            SetupCarBody(SetupCarScreen.GarageCar, carId, "Car");

            FullRedraw();

            OnSelectionChanged();
        }

        private void OnCarChanged(string carId)
        {
            SetupCarBody(SetupCarScreen.CurrentCar, carId, "MenuBackgroundCar");

            FullRedraw();

            OnSelectionChanged();
        }

        /// <summary>
        /// Loads the model for carId into the given BodyChanger and moves every descendant,
        /// including inactive ones, onto the named layer. It then gives the car's F3DFXController
        /// the car's main weapon and sets the layer on that controller's hierarchy again after the
        /// weapon is assigned.
        /// </summary>
        private void SetupCarBody(BodyChanger car, string carId, string layerName)
        {
            var carDef = _definitions.CarDefDict[carId];
            car.LoadCarModel(carDef);

            var layer = LayerMask.NameToLayer(layerName);
            var transforms = car.GetComponentsInChildren<Transform>(true);

            foreach (var item in transforms)
            {
                item.gameObject.layer = layer;
            }

            var fxController = car.GetComponentInChildren<F3DFXController>();
            var weaponDefId = _carsModule.GetMainWeaponIdbyCarId(carId);
            var weapon = _definitions.WeaponDefDict[weaponDefId];
            fxController.WeaponDef = weapon;
            transforms = fxController.GetComponentsInChildren<Transform>(true);

            foreach (var item in transforms)
            {
                item.gameObject.layer = layer;
            }
        }

        private void UnlockCar()
        {
            var unlock = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
            var priceInHand = _moneyModule.Tokens(_selectedItemView.ItemId);
            if (priceInHand >= unlock.TokenPrice)
            {
                SharedLogicCommand.CarsModule.UnlockCar(_selectedItemView.ItemId);
                PlayerPrefsExtended.SetBool(PlayerPrefsExtended.ITEM_UNLOCK_SHOWN + _selectedItemView.ItemId, true);
                Equip();
            }
            else
            {
                ShowNotEnoughTokens();
            }
        }

        public void Upgrade()
        {
            var upgrade = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
            // A locked car takes the unlock path: unlock and equip when the tokens cover the next
            // upgrade's price, otherwise open the token packs for this car.
            if (!_carsModule.IsCarUnlocked(_selectedItemView.ItemId))
            {
                var priceInHand = _moneyModule.Tokens(_selectedItemView.ItemId);
                if (priceInHand >= upgrade.TokenPrice)
                {
                    SharedLogicCommand.CarsModule.UnlockCar(_selectedItemView.ItemId);
                    PlayerPrefsExtended.SetBool(PlayerPrefsExtended.ITEM_UNLOCK_SHOWN + _selectedItemView.ItemId, true);
                    Equip();
                }
                else
                {
                    ShowNotEnoughTokens();
                }

                return;
            }

            var info = _upgradesModule.CurrentUpgrade;
            if (info.HasValue)
            {
                // A running upgrade whose item is not a car is handled like a conflict with
                // another item.
                if (!_definitions.CarDefDict.ContainsKey(_upgradesModule.CurrentUpgrade.Value.Def.ItemId))
                {
                    var priceInHand = _moneyModule.Tokens(_selectedItemView.ItemId);
                    if (priceInHand >= upgrade.TokenPrice)
                    {
                        _dialogUtils.ShowUpgradeConflict();
                    }
                    else
                    {
                        ShowNotEnoughTokens();
                    }

                    return;
                }

                var currentUpgradeCarId = _definitions.CarDefDict[_upgradesModule.CurrentUpgrade.Value.Def.ItemId].Id;
                // Compares against _currUpgradeDef from the last UpdateButtons. If the running
                // upgrade is this car's, the upgrade popup opens for it; an upgrade on another car
                // gives a conflict dialog if affordable, otherwise the token shop.
                if (currentUpgradeCarId == _currUpgradeDef.ItemId)
                {
                    var screen = _gui.Show<UpgradeScreen>(GuiScreenType.POPUP, false);
                    screen.ShowUpgrade(new UpgradeInfo(upgrade), _definitions.CarUpgradeDefs);
                }
                else
                {
                    var priceInHand = _moneyModule.Tokens(_selectedItemView.ItemId);
                    if (priceInHand >= upgrade.TokenPrice)
                    {
                        _dialogUtils.ShowUpgradeConflict();
                    }
                    else
                    {
                        ShowNotEnoughTokens();
                    }
                }
            }
            else
            {
                var screen = _gui.Show<UpgradeScreen>(GuiScreenType.POPUP, false);
                screen.ShowUpgrade(new UpgradeInfo(upgrade), _definitions.CarUpgradeDefs);
            }
        }

        private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
        {
            // Reacts only when this screen is on top and no dialog is open, so the same event
            // raised elsewhere is ignored here; money types other than Soft and RealMoney are
            // ignored.
            if (_gui.AnyVisibleDialog || _gui.TopScreen.GetType() != typeof(CarSelectScreen))
            {
                return;
            }

            if (moneyType == MoneyType.Soft)
            {
                // After converting currency the upgrade purchase is retried.
                _dialogUtils.ConvertHardToSoft(shortage, StartUpgrade);
            }
            else if (moneyType == MoneyType.RealMoney)
            {
                _dialogUtils.GoToPremiumShop();
                // Tags the premium shop visit with where it came from.
                PremiumShopScreen.CameFrom = "NotEnoughCrystals";
            }
        }

        public void StartUpgrade()
        {
            // Buys _nextUpgrade as cached by the last UpdateButtons, so it targets the car that
            // was selected at that redraw.
            SharedLogicCommand.UpgradesModule.BuyUpgrade(_nextUpgrade.Id);
        }
    }
}
