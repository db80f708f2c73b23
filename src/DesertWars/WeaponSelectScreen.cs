/*
 * Garage screen that lists every weapon definition as an item view and shows the selected weapon's
 * stats, token progress and upgrade state. Awake injects dependencies, builds one view per
 * definition and lays out the grid according to the screen's aspect ratio. OnEnable subscribes to
 * money, car, weapon and upgrade events, and OnDisable removes the same handlers. Token, weapon,
 * weapon-change and upgrade-finished events redraw through FullRedraw, which refreshes every view
 * and then the panel for the selection. The upgrade button routes to unlocking, to the upgrade
 * screen or to hint dialogs, and Update counts down the selected weapon's upgrade each frame.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using AlteDex;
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
using Component = UnityEngine.Component;

namespace DesertWars
{
	public class WeaponSelectScreen : MonoBehaviour
	{
		[Dependency] private CarsModule _carsModule;
		[Dependency] private WeaponsModule _weaponsModule;
		[Dependency] private MoneyModule _moneyModule;
		[Dependency] private Gui _gui;
		[Dependency] private SharedTime _sharedTime;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private Rarity _rarity;
		[Dependency] private TutorialModule _tutorialModule;
		[Dependency] private UpgradesModule _upgradesModule;
		[Dependency] private LordaraLib.SharedLogic.Definitions _definitions;
		[Dependency] private DialogUtils _dialogUtils;

		[SerializeField] private TextMeshProUGUI _damage;
		[SerializeField] private TextMeshProUGUI _range;

		[Header("Things to color with rarity")]
		[SerializeField] private Image[] _rarityImages;
		[SerializeField] private TextMeshProUGUI[] _rarityTexts;

		[Header("LockByTokens")]
		[SerializeField] private TextMeshProUGUI _upgradeCost;
		[SerializeField] private GameObject _upgradeSlider;
		[SerializeField] private Image _upgradeSliderFill;
		[SerializeField] private GameObject _upgradeReanyAnim;
		[SerializeField] private TextMeshProUGUI _upgradeButtonText;
		[SerializeField] private TextMeshProUGUI _upgradeTime;

		[Header("Item")]
		[SerializeField] private ItemView _itemViewPrefab;
		[SerializeField] private Transform _container;

		[SerializeField] private RectTransform _scrollRectTransform;
		[SerializeField] private GameObject _infoContainer;
		[SerializeField] private GridLayoutGroup _grid;

		private List<ItemView> _items = new List<ItemView>();
		[SerializeField] private float wideScreenScrollXPos;
		/// <summary>
		/// Item and info-panel scale used when the aspect ratio is 2 or more.
		/// </summary>
		private Vector3 _res22Scale = new Vector3(0.8f, 0.8f, 1);
		/// <summary>
		/// Grid spacing used when the aspect ratio is 2 or more; the negative x draws cells closer
		/// than their cell width.
		/// </summary>
		private Vector3 _gridSpacing22 = new Vector2(-40, 15);
		/// <summary>
		/// The installed upgrade, or the first one if none is installed. It is set by UpdateButtons
		/// and read by Upgrade.
		/// </summary>
		private WeaponUpgradeDef _upgradeDef;
		/// <summary>
		/// Set by UpdateButtons; StartUpgrade buys this definition, so it reflects the selection
		/// from the last redraw.
		/// </summary>
		private WeaponUpgradeDef _nextUpgradeDef;
		private Resolution res;
		private ItemView _selectedItemView;
		/// <summary>
		/// Rect of the last selected item. SetupGrid, run once from Awake, centers the grid on
		/// whatever this holds at that time.
		/// </summary>
		public RectTransform target;

		[Header("Text Fields")]
		[SerializeField] private TextMeshProUGUI _description;

		[SerializeField] private TextMeshProUGUI _name;
		[SerializeField] private TextMeshProUGUI _level;

		[SerializeField] private List<GameObject> _buttons;

		[Header("Colors")]
		[SerializeField] private Color _locked;

		[SerializeField] private Color _unlocked;

		[Header("Actions")]
		[SerializeField] private Button _upgradeButton;

		[SerializeField] private Button _equipButton;
		[SerializeField] private Image _equippedButton;

		/// <summary>
		/// Reused by Update each frame to build the remaining-time text.
		/// </summary>
		private StringBuilder _stringBuilder = new StringBuilder(64);

		private void Awake()
		{
			// Fills the [Dependency] fields; it must come before _definitions is read below.
			ContainerHolder.Container.BuildUp(this);
			res = Screen.currentResolution;

			// Add items
			var items = _definitions.WeaponDefs;

			// Views are added in WeaponDefs order, and FullRedraw pairs _items[i] with
			// WeaponDefs[i] by the same index.
			for (int i = 0; i < items.Count; i++)
			{
				var item = Instantiate(_itemViewPrefab, _container);
				item.Setup(_definitions.WeaponDefDict[items[i].Id]);
				item.OnSelect += OnSelect;
				_items.Add(item);
			}

			SetupGrid();

			// Passing true includes inactive buttons, so buttons hidden at startup also get the
			// click sound.
			var buttons = GetComponentsInChildren<Button>(true);

			foreach (var button in buttons)
			{
				button.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); });
			}
		}

		/// <summary>
		/// Below an aspect of 1.45 (for example 4:3, 1.33) items go in two rows centered in a
		/// non-scrolling area. Otherwise (for example 16:9, 1.78) they go in one row inside the
		/// ScrollRect's viewport.
		/// </summary>
		void SetupGrid()
		{
			var aspect = (float)Screen.width / Screen.height;
			var verticalScroll = aspect < 1.45f;

			_grid.constraintCount = verticalScroll ? 2 : 1;
			_grid.CalculateLayoutInputVertical();
			var gridRect = _grid.GetComponent<RectTransform>();

			var scrollRect = _scrollRectTransform.GetComponent<ScrollRect>();
			scrollRect.enabled = !verticalScroll;

			if (verticalScroll)
			{
				gridRect.anchorMin = new Vector2(0.5f, 0.5f);
				gridRect.anchorMax = new Vector2(0.5f, 0.5f);
				gridRect.pivot = new Vector2(0.5f, 0.5f);

				//move grid to scroll view
				gridRect.SetParent(_scrollRectTransform);
				gridRect.anchoredPosition = Vector2.zero;

				var size = _scrollRectTransform.sizeDelta;
				// The height fits two rows: top padding, two cell heights and one spacing.
				size.y = _grid.padding.top + _grid.cellSize.y * 2 + _grid.spacing.y;
				_scrollRectTransform.sizeDelta = size;
			}
			else
			{
				gridRect.anchorMin = new Vector2(0, 1);
				gridRect.anchorMax = new Vector2(0, 1);
				gridRect.pivot = new Vector2(0, 1);

				//move grid to scroll view
				gridRect.SetParent(scrollRect.viewport);

				var size = _scrollRectTransform.sizeDelta;
				// Aspects between 1.85 and 2 use the serialized width. At 2 or more (for example
				// 2400×1080, about 2.22) items and the info panel are scaled to 0.8 and the
				// spacing is tightened.
				if (aspect > 1.85 && aspect < 2)
				{
					size.x = wideScreenScrollXPos;
				}
				else if(aspect >= 2)
				{
					size.x = 2;
					
					for (int i = 0; i < _items.Count; i++)
					{
						_items[i].transform.localScale = _res22Scale;
					}
					
					_infoContainer.transform.localScale = _res22Scale;
					_grid.spacing = _gridSpacing22;
				}
				else
				{
					size.x = 2;
				}

				size.y = _grid.padding.top + _grid.cellSize.y;
				_scrollRectTransform.sizeDelta = size;

				if (target == null)
				{
					gridRect.anchoredPosition = Vector2.zero;
				}
				else
				{
					//scroll to screen
					var selectedIndex = _items.IndexOf(target.GetComponent<ItemView>());
					// Offsets the grid so the target item starts at the view's center. For
					// example, cell 200, spacing 20, index 3 and width 800 give 660 − 400 = 260,
					// so x = −260.
					float screenCenter = _scrollRectTransform.rect.width / 2;
					float gridPosition = _grid.cellSize.x * selectedIndex
						+ _grid.spacing.x * selectedIndex
						- screenCenter;

					gridRect.anchoredPosition = new Vector2(-gridPosition, 0);
				}
			}

			scrollRect.content.anchoredPosition = Vector2.zero;
		}

		private void OnWeaponsUpgradeStarted(UpgradeInfo info)
		{
			// Passes false when the upgrade that started belongs to another weapon.
			_selectedItemView.SetUpgradeInProgress(info.Def.ItemId == _selectedItemView.ItemId);
		}

		void Start()
		{
			// At this tutorial step the ShotGun item's Tutorial component is switched on, if such
			// an item exists.
			if (_tutorialModule.CurrentStep == TutorialStep.HardMoneyPopUp)
			{
				var item = _items.FirstOrDefault(i => i.ItemId == "ShotGun");
				if (item != null)
				{
					item.GetComponent<Tutorial>().enabled = true;
				}
			}
		}

		/// <summary>
		/// Unlocking costs the token price of the next upgrade. On success it sends the unlock
		/// command, stores a per-item flag and equips the weapon; otherwise it shows where to get
		/// tokens.
		/// </summary>
		private void UnlockWeapon()
		{
			var def = _weaponsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
			if (_moneyModule.Tokens(_selectedItemView.ItemId) >= def.TokenPrice)
			{
				SharedLogicCommand.WeaponsModule.UnlockWeapon(_selectedItemView.ItemId);
				PlayerPrefsExtended.SetBool(PlayerPrefsExtended.ITEM_UNLOCK_SHOWN + _selectedItemView.ItemId, true);
				Equip();
			}
			else
			{
				ShowNotEnoughTokens();
			}
		}

		/// <summary>
		/// Checks run in this order: locked weapon, then no upgrade running, then a running upgrade
		/// for an id that is not a weapon, then one for this weapon, then one for another weapon.
		/// Only the second and fourth open the upgrade screen.
		/// </summary>
		public void Upgrade()
		{
			var def = _weaponsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
			if (!_weaponsModule.IsWeaponUnlocked(_selectedItemView.ItemId))
			{
				UnlockWeapon();
				return;
			}

			if (_upgradesModule.CurrentUpgrade == null)
			{
				var upgradeScreen = _gui.Show<UpgradeScreen>();
				upgradeScreen.ShowUpgrade(new UpgradeInfo(def), _definitions.WeaponUpgradeDefs);
				return;
			}

			if (!_definitions.WeaponDefDict.ContainsKey(_upgradesModule.CurrentUpgrade.Value.Def.ItemId))
			{
				if (_moneyModule.Tokens(_selectedItemView.ItemId) < def.TokenPrice)
				{
					_dialogUtils.WhereToGetWeaponTokensHint();
				}
				else
				{
					_dialogUtils.ShowUpgradeConflict();
				}

				return;
			}

			// Compares with _upgradeDef, so UpdateButtons must already have run for the current
			// selection.
			if (_definitions.WeaponDefDict[_upgradesModule.CurrentUpgrade.Value.Def.ItemId].Id == _upgradeDef.ItemId)
			{
				var upgradeScreen = _gui.Show<UpgradeScreen>();
				upgradeScreen.ShowUpgrade(new UpgradeInfo(def), _definitions.WeaponUpgradeDefs);
				return;
			}

			if (_moneyModule.Tokens(_selectedItemView.ItemId) < def.TokenPrice)
			{
				_dialogUtils.WhereToGetWeaponTokensHint();
			}
			else
			{
				_dialogUtils.ShowUpgradeConflict();
			}
		}

		private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
		{
			// Ignored while a dialog is open or another screen is on top.
			if (_gui.AnyVisibleDialog || _gui.TopScreen.GetType() != typeof(WeaponSelectScreen))
			{
				return;
			}

			if (moneyType == MoneyType.Soft)
			{
				// StartUpgrade is passed as the step to run once the conversion is done. Money
				// types other than soft and premium are ignored.
				_dialogUtils.ConvertHardToSoft(shortage, StartUpgrade);
			}
			else if (moneyType == MoneyType.Premium)
			{
				_dialogUtils.GoToPremiumShop();
				PremiumShopScreen.CameFrom = "NotEnoughCrystals";
			}
		}

		public void StartUpgrade()
		{
			// Buys the definition chosen by the most recent UpdateButtons.
			SharedLogicCommand.UpgradesModule.BuyUpgrade(_nextUpgradeDef.Id);
		}

		private void OnWeaponsUpgradeFinished(UpgradeInfo info)
		{
			var item = _items.FirstOrDefault(i => i.ItemId == info.Def.ItemId);
			if (item != null)
			{
				item.SetUpgradeInProgress(false);
			}

			FullRedraw();
		}

		private void FullRedraw()
		{
			var items = _definitions.WeaponDefs;
			for (int i = 0; i < _items.Count; i++)
			{
				// Re-runs Setup on every view so token and upgrade changes show; this relies on
				// the index pairing made in Awake.
				_items[i].Setup(_definitions.WeaponDefDict[items[i].Id]);
			}

			if (_selectedItemView != null) UpdateButtons();
		}

		private void OnEnable()
		{
			// Each subscription here is matched by an Unsubscribe in OnDisable with the same
			// handler.
			_moneyModule.OnTokenChanged.Subscribe(FullRedraw);
			_carsModule.OnWeaponChanged.Subscribe(OnWeaponChanged);
			_weaponsModule.OnWeaponsChanged.Subscribe(FullRedraw);
			_moneyModule.OnOutOfMoney.Subscribe(OnOutOfMoney);
			_upgradesModule.OnUpgradeFinished.Subscribe(OnWeaponsUpgradeFinished);
			_upgradesModule.OnUpgradeStarted.Subscribe(OnWeaponsUpgradeStarted);

			// Asian languages get a larger maximum font size for the description.
			_description.fontSizeMax = _localizationData.IsAsian ? 32 : 24;

			// Without a garage car nothing is selected, so UpdateButtons and the Update countdown
			// are skipped.
			if (SetupCarScreen.GarageCar == null)
			{
				return;
			}

			var item = _items.FirstOrDefault(i => i.ItemId == _carsModule.ActiveCarClone.MainWeaponId);
			OnSelect(item);
		}

		private void OnDisable()
		{
			// On leaving, a previewed weapon that differs from the equipped one is swapped back on
			// the car models.
			if (_selectedItemView != null && _selectedItemView.ItemId != _carsModule.CurrentMainWeapon.Id)
			{
				OnWeaponChanged(_carsModule.CurrentMainWeapon.Id);
			}

			_moneyModule.OnTokenChanged.Unsubscribe(FullRedraw);
			_carsModule.OnWeaponChanged.Unsubscribe(OnWeaponChanged);
			_weaponsModule.OnWeaponsChanged.Unsubscribe(FullRedraw);
			_moneyModule.OnOutOfMoney.Unsubscribe(OnOutOfMoney);
			_upgradesModule.OnUpgradeFinished.Unsubscribe(OnWeaponsUpgradeFinished);
			_upgradesModule.OnUpgradeStarted.Unsubscribe(OnWeaponsUpgradeStarted);
		}

		private void OnSelect(ItemView itemView)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				// Only the view passed in is marked selected; every other view is cleared.
				_items[i].Selected = _items[i] == itemView;
			}

			_selectedItemView = itemView;
			OnWeaponChanged(_selectedItemView.ItemId);
			// Points the garage camera at the car's right weapon mount.
			GarageCameraController.instance.SetWeaponSelectionCam(SetupCarScreen.GarageCar._weaponRight);
			target = itemView.GetComponent<RectTransform>();
		}

		public void OnSelect(string itemId, bool highlight = false)
		{
			var item = _items.FirstOrDefault(i => i.ItemId == itemId);
			item.HighLight(highlight);
			OnSelect(item);
		}

		private void OnWeaponChanged(string weaponId)
		{
			var def = _weaponsModule.GetDefById(weaponId);

			// Both the garage car and the current car get the new weapon definition.
			var f3DFXController = SetupCarScreen.GarageCar.GetComponentInChildren<F3DFXController>(true);
			f3DFXController.WeaponDef = def;

			f3DFXController = SetupCarScreen.CurrentCar.GetComponentInChildren<F3DFXController>(true);
			f3DFXController.WeaponDef = def;

			// Only the current car's effect hierarchy is moved to this layer, inactive children
			// included.
			var layer = LayerMask.NameToLayer("MenuBackgroundCar");

			var transforms = f3DFXController.GetComponentsInChildren<Transform>(true);

			foreach (var t in transforms)
			{
				t.gameObject.layer = layer;
			}

			FullRedraw();
		}

		private void UpdateButtons()
		{
			var def = _definitions.WeaponDefDict[_selectedItemView.ItemId];

			_description.text = _localizationData.Get(def.Description);
			_name.text = _localizationData.Get(def.Name);

			for (int i = 0; i < _buttons.Count; i++)
			{
				// Every listed button is hidden first, and only those that fit the current state
				// are shown again below.
				_buttons[i].SetActive(false);
			}

			if (_weaponsModule.IsWeaponUnlocked(_selectedItemView.ItemId))
			{
				// Equipped button
				_equippedButton.gameObject.SetActive(_selectedItemView.Equipped);

				// Equip
				_equipButton.gameObject.SetActive(!_selectedItemView.Equipped);
			}

			// Upgrade
			_upgradeButton.gameObject.SetActive(!_weaponsModule.IsLastUpgradeInstalled(_selectedItemView.ItemId));

			// Falls back to the first upgrade when none is installed, so the stats still show.
			_upgradeDef = _weaponsModule.GetUpgrade(_selectedItemView.ItemId) ?? _weaponsModule.GetFirstUpgrade(_selectedItemView.ItemId);
			_nextUpgradeDef = _weaponsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);

			int tokensHas = _moneyModule.Tokens(_selectedItemView.ItemId);
			_upgradeCost.text = $"{tokensHas}/{_nextUpgradeDef.TokenPrice}";

			// Tokens as a share of the next price, capped at 1; for example, 30/40 gives 0.75 and
			// 50/40 gives 1, which turns on the ready animation.
			float progress = Mathf.Clamp01((float)tokensHas / (float)_nextUpgradeDef.TokenPrice);

			_upgradeSliderFill.fillAmount = progress;
			_upgradeReanyAnim.SetActive(progress >= 1);

			_damage.text = Mathf.RoundToInt(_upgradeDef.UIDamage).ToString();
			StringCache.builder.Length = 0;
			StringCache.builder.ConcatFormat("{0} m", _upgradeDef.MaxDistance);
			_range.SetText(StringCache.builder);
			// Level is shown one-based.
			_level.text = StringCache.ToStringFast(_upgradeDef.Level + 1);

			_upgradeButtonText.text = !_weaponsModule.IsWeaponUnlocked(_selectedItemView.ItemId)
				? _localizationData.Get("unlock")
				: _localizationData.Get("toUpgrade");

			_rarity.ColorElements(def.Rarity, _rarityImages);
			_rarity.ColorElements(def.Rarity, _rarityTexts);

			// Upgrade info panel
			var upgradeInfo = _upgradesModule.CurrentUpgrade;
			// While the selected weapon is upgrading, the time text replaces the token slider and
			// the button reads as speed up.
			_upgradeSlider.gameObject.SetActiveFast(upgradeInfo == null || upgradeInfo.Value.Def.ItemId != def.Id);
			_upgradeTime.gameObject.SetActiveFast(upgradeInfo != null && upgradeInfo.Value.Def.ItemId == def.Id);
			if (upgradeInfo != null)
			{
				if (upgradeInfo.Value.Def.ItemId == def.Id)
				{
					_upgradeButtonText.text = _localizationData.Get("upgrade_speed_up");
				}
			}
		}

		public void Equip()
		{
			SharedLogicCommand.CarsModule.SetActiveWeapon(_selectedItemView.ItemId);
		}

		private void ShowNotEnoughTokens()
		{
			_dialogUtils.WhereToGetWeaponTokensHint();
		}

		/// <summary>
		/// Each frame, if the selected weapon is the one upgrading, shows its remaining time, or
		/// the completed text once that time is negative.
		/// </summary>
		private void Update()
		{
			var upgradeInfo = _upgradesModule.CurrentUpgrade;
			// Nothing is selected while the screen shows without a garage car.
			if (upgradeInfo != null && _selectedItemView != null)
			{
				if (upgradeInfo.Value.Def.ItemId == _selectedItemView.ItemId)
				{
					// Remaining time is measured against the shared clock.
					var remainTime = _upgradesModule.RemainUpgradeTime(_sharedTime.Now);
					if (remainTime.TotalSeconds < 0)
					{
						_upgradeButtonText.text = _localizationData.Get("upgrade_completed");
					}
					else
					{
						_stringBuilder.Length = 0;
						_stringBuilder.Append(StringCache.FormatTime(remainTime, _localizationData));
						_upgradeTime.SetText(_stringBuilder);
					}
				}
			}
		}
	}
}
