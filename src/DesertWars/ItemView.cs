using System;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// A car or weapon card in the garage lists: name, icon and whether the player's car has it equipped; marks
	/// for selected, upgrading and highlighted. A tap raises OnSelect. Its Tutorial pointer is off until the
	/// weapon list turns it on.
	/// </summary>
	[RequireComponent(typeof(Button), typeof(Tutorial))]
	public class ItemView : MonoBehaviour
	{
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private SpritesDatabase _spritesDatabase;
		[Dependency] private CarsModule _carsModule;

		[SerializeField] private TextMeshProUGUI _name;
		[SerializeField] private Image _icon;
		[SerializeField] private GameObject _selected;
		[SerializeField] private GameObject _equipped;
		[SerializeField] private GameObject _upgradeInProgress;
		[SerializeField] private GameObject _highlight;

		public event Action<ItemView> OnSelect;

		public string ItemId { get; private set; }

		public bool Selected
		{
			set { _selected.SetActive(value); }
		}

		public bool Equipped { get; private set; }

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			GetComponent<Tutorial>().enabled = false;
			GetComponent<Button>().onClick.AddListener(() =>
			{
				if (OnSelect != null)
					OnSelect(this);
			});
		}

		public void Setup(CarDef def)
		{
			Show(def, _carsModule.ActiveCarId == def.Id);
		}

		public void Setup(WeaponDef def)
		{
			var mainWeapon = _carsModule.CurrentMainWeapon;
			Show(def, mainWeapon != null && mainWeapon.Id == def.Id);
		}

		public void SetUpgradeInProgress(bool inProgress)
		{
			_upgradeInProgress.SetActive(inProgress);
		}

		public void HighLight(bool highlight)
		{
			_highlight.SetActive(highlight);
		}

		private void Show(BaseItem def, bool equipped)
		{
			ItemId = def.Id;
			Equipped = equipped;
			_name.text = _localizationData.Get(def.Name);
			_icon.sprite = _spritesDatabase.GetSprite(def.Icon);
			_equipped.SetActive(equipped);
		}
	}
}
