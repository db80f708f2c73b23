/*
 * Shows the garage summary of the selected car and main weapon. Awake injects dependencies, adds
 * click sounds, refreshes offers if new ones exist, and subscribes the offer banner to locale
 * changes and offer purchases; OnDestroy removes both subscriptions. OnEnable redraws the car and
 * weapon names, stats, levels, ability icon, rarity colors and the upgrade and unlock markers each
 * time the screen is shown. Button handlers open the car, weapon and chip screens or load the
 * level.
 */
using LordaraLib.Localization;
using LordaraLib.UI;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DesertWars
{
	public class SetupCarScreen : MonoBehaviour, IScreen
	{
		public static BodyChanger GarageCar;

		public static BodyChanger CurrentCar;
		
		[Dependency]
		private Gui _gui;

		[Dependency]
		private LevelInitializer _levelInitializer;

		[Dependency]
		private SwitchCamerasWithAnim _switchCamerasWithAnim;

		[Dependency]
		private AudioMixerSettingsLoader _audioMixer;
		
		[Dependency]
		private UpgradesModule _upgradesModule;
		
		[Dependency]
		private CarsModule _carsModule;
		
		[Dependency]
		private WeaponsModule _weaponsModule;
		
		[Dependency]
		private LordaraLib.SharedLogic.Modules.DesertWarsOffersModule _offersModule;
		
		[Dependency]
		private LocalizationData _localizationData;
		
		[Dependency]
		private DefinitionsContainer _definitions;
		
		[Dependency]
		private SpritesDatabase _spriteDatabase;

		[Dependency]
		private Rarity _rarity;
		
		[SerializeField]
		private GameObject _carUpgradeSign;

		[SerializeField]
		private GameObject _weaponUpgradeSign;
		
		[SerializeField]
		private GameObject _carUnlockSign;

		[SerializeField]
		private GameObject _weaponUnlockSign;
		
		[SerializeField]
		private PackageOfferBanner _offerBanner;
		
		[SerializeField]
		private TextMeshProUGUI _carName;
		
		[SerializeField]
		private TextMeshProUGUI _carLvl;
		
		[SerializeField]
		private TextMeshProUGUI _carHealth;
		
		[SerializeField]
		private TextMeshProUGUI _carSpeed;
		
		[SerializeField]
		private Image _carAbilityIcon;
		
		[SerializeField]
		private TextMeshProUGUI _weaponName;
		
		[SerializeField]
		private TextMeshProUGUI _weaponLvl;
		
		[SerializeField]
		private TextMeshProUGUI _weaponDamage;

		[SerializeField]
		private TextMeshProUGUI _weaponRange;
		
		[Header("Things to color with rarity")] 	
		[SerializeField]
		private Image[] _carRarityImages;
		
		[SerializeField]
		private Image[] _weaponRarityImages;

		private CarUpgradeDef _carUpgradeDef;
		private WeaponUpgradeDef _weaponUpgradeDef;
		/// <summary>
		/// Kept in a field so the same delegate instance can be passed to Unsubscribe.
		/// </summary>
		private System.Action<OfferState> _onBuyOffer;
		
		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			
			_localizationData.OnChangeLocale += UpdateOffers;
			
			var buttons = GetComponentsInChildren<Button>(true);
				
			foreach (var button in buttons)
			{
				button.onClick.AddListener(() => { DarkTonic.MasterAudio.MasterAudio.PlaySound("UiClick"); });
			}

			if (_offersModule.HasNewOffers())
			{
				// When new offers exist, this update runs before the first UpdateOffers call
				// below, so the banner reads the refreshed state.
				LordaraLib.SharedLogicClient.SharedLogicCommand.DesertWarsOffersModule.UpdateOffers();
			}
			
			// OnDestroy removes this handler too.
			_onBuyOffer = o =>
			{
				UpdateOffers();
			};
			_offersModule.OnBuyOffer.Subscribe(_onBuyOffer);
			
			UpdateOffers();
		}
		
		private void OnDestroy()
		{
			_localizationData.OnChangeLocale -= UpdateOffers;
			_offersModule.OnBuyOffer.Unsubscribe(_onBuyOffer);
		}
		
		private void UpdateOffers()
		{
			// With no package offer the banner is hidden; otherwise it is given the current offer
			// state.
			if (_offersModule.HasOffer(OfferType.PackageOffer))
			{
				var offerState = _offersModule.GetCurrentOffer(OfferType.PackageOffer);
				
				_offerBanner.SetOffer(offerState);
			}
			else
			{
				_offerBanner.gameObject.SetActive(false);
			}
		}

		public void OnEnable()
		{
			GarageCameraController.instance.ResetPosition();
			
			if (_upgradesModule.CurrentUpgrade.HasValue)
			{
				// Only one marker can show, the one matching the type of the current upgrade; with
				// no current upgrade both are hidden.
				_carUpgradeSign.SetActive(_upgradesModule.CurrentUpgrade.Value.Def.UpgradeType == UpgradeType.CarUpgrade);
				_weaponUpgradeSign.SetActive(_upgradesModule.CurrentUpgrade.Value.Def.UpgradeType == UpgradeType.WeaponUpgrade);
			}
			else
			{
				_carUpgradeSign.SetActive(false);
				_weaponUpgradeSign.SetActive(false);
			}
			
			// An unlock marker shows if any item is ready to upgrade or the list of items ready to
			// unlock is not empty.
			_carUnlockSign.SetActiveFast(_carsModule.HasCarReadyForUpgrade() || _carsModule.HasCarReadyForUnlock().Length > 0);
			_weaponUnlockSign.SetActiveFast(_weaponsModule.HasWeaponReadyForUpgrade() || _weaponsModule.HasWeaponReadyForUnlock().Length > 0);

			// Both definitions are read again on every enable, so a car or weapon changed on
			// another screen appears when this screen comes back.
			_carUpgradeDef = _carsModule.CurrentCarUpgrade;
			_weaponUpgradeDef = _carsModule.CurrentWeaponUpgrade;
			
			//* Car info
			
			_carName.text =
					_localizationData.Get(_definitions.Defs.CarDefDict[_carUpgradeDef.ItemId].Name);
				
			_carHealth.text = _carUpgradeDef.HitPoints.ToStringFast();
			_carSpeed.text = _carUpgradeDef.Speed.ToStringFast();
			// Levels are shown one higher than stored, so a stored 0 reads "1".
			_carLvl.text = (_carUpgradeDef.Level + 1).ToStringFast();
			
			// The sprite name is built from the lowercased item id; an id "Buggy" looks up
			// "ui_ability_buggy".
			_carAbilityIcon.sprite = _spriteDatabase.GetSprite($"ui_ability_{_carUpgradeDef.ItemId.ToLower()}");
			
			//* Weapon info
			
			_weaponName.text =
				_localizationData.Get(
					_definitions.Defs.WeaponDefDict[_weaponUpgradeDef.ItemId].Name);

			// Damage is rounded to a whole number, so 12.6 shows as "13".
			_weaponDamage.text = Mathf.RoundToInt(_weaponUpgradeDef.UIDamage).ToString();

			StringCache.builder.Length = 0;
			// The range is written into the shared builder with a unit suffix, so 150 shows as
			// "150 m".
			StringCache.builder.ConcatFormat("{0} m", _weaponUpgradeDef.MaxDistance);
			_weaponRange.SetText(StringCache.builder);
			
			_weaponLvl.text = (_weaponUpgradeDef.Level + 1).ToStringFast();
			
			
			// The rarity comes from the item definition, and the same color is applied to the
			// framing images and to the name text.
			_rarity.ColorElements(_definitions.Defs.CarDefDict[_carUpgradeDef.ItemId].Rarity, _carRarityImages);
			_rarity.ColorElements(_definitions.Defs.CarDefDict[_carUpgradeDef.ItemId].Rarity, _carName);
			
			_rarity.ColorElements(_definitions.Defs.WeaponDefDict[_weaponUpgradeDef.ItemId].Rarity, _weaponRarityImages);
			_rarity.ColorElements(_definitions.Defs.WeaponDefDict[_weaponUpgradeDef.ItemId].Rarity, _weaponName);
		}

		public void Play()
		{
			_levelInitializer.LoadLevel();
		}

		public void Chips()
		{
			_gui.Show<ChipPicker>();
		}

		public void MainGun()
		{
			DoChangeMainGun();
		}

		public void ChangeCar()
		{
			DoChangeCar();
		}

		public CarSelectScreen DoChangeCar()
		{
			return _gui.Show<CarSelectScreen>();
		}

		public WeaponSelectScreen DoChangeMainGun()
		{
			return _gui.Show<WeaponSelectScreen>();
		}

		public void OnScreenEvent(ScreenEvent evt)
		{
			// The camera switcher is resolved from the container on every event, replacing the
			// injected value, and only the Enter event shows it.
			_switchCamerasWithAnim = ContainerHolder.Container.Resolve<SwitchCamerasWithAnim>();

			if (evt != ScreenEvent.Enter)
			{
				return;
			}
			
			_switchCamerasWithAnim.Show();
		}
	}
}
