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
	/// The hint beside a reward card: what soft money or a car's or weapon's tokens are for, with that reward's
	/// icon. The text is the localization key "tooltip_" + the tip's name, given the item's name.
	/// </summary>
	public class Tooltip : MonoBehaviour
	{
		public enum TipType
		{
			SoftMoney,
			CarToken,
			WeaponToken
		}

		[Dependency] private LocalizationData _localizationData;
		[Dependency] private SpritesDatabase _spritesDatabase;

		[SerializeField] private TextMeshProUGUI _text;
		[SerializeField] private Image _icon;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		public void SetupTooltip(TipType type, BaseItem item = null)
		{
			var itemName = item != null ? _localizationData.Get(item.Name) : "";
			_text.text = string.Format(_localizationData.Get("tooltip_" + type), itemName);
			_icon.sprite = _spritesDatabase.GetSprite(item != null ? item.Icon : "money_soft");
		}
	}
}
