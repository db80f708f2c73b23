/*
 * Shows one premium pack as a clickable item with a localized name, an icon and the store's price
 * string, and starts the store purchase when clicked. It is filled through the Def setter and
 * re-reads the price each time the purchaser reports loaded products, from Awake until OnDestroy.
 */
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DesertWars
{
    public class PremiumScreenItem : MonoBehaviour, IPointerClickHandler
    {
        [Dependency]
        private Purchaser _purchaser;

        [Dependency]
        private PremiumModule _premiumModule;

        [Dependency]
        private SpritesDatabase _spritesDatabase;

        [SerializeField]
        private LocalizeText Name;

        [SerializeField]
        private Text Price;

        [SerializeField]
        private Image Icon;

        /// <summary>
        /// Set in the inspector; when false, clicks do nothing.
        /// </summary>
        [SerializeField]
        private bool _clickable = true;

        private PremiumPackDef _def;

        public void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _purchaser.OnProductsLoaded += UpdatePrice;
        }

        public void OnDestroy()
        {
            _purchaser.OnProductsLoaded -= UpdatePrice;
        }

        private void UpdatePrice()
        {
            if (_def == null)
            {
                return;
            }

            if (Price == null)
            {
                return;
            }

            // Shows the store's price string unchanged, without the amount-and-currency split used
            // by the shop cards.
            Price.text = _purchaser.GetPriceString(_def.Id, 1);
        }

        public PremiumPackDef Def
        {
            set
            {
                _def = value;
                // The name is set as a localization key, so the LocalizeText component resolves
                // the displayed text.
                Name.Key = _def.Name;
                Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
                UpdatePrice();
            }
        }

        public void OnClickBuy()
        {
            if (_clickable == false)
            {
                return;
            }

            if (Price == null)
            {
                return;
            }

            _purchaser.BuyProductID(_def.Id);
        }

        /// <summary>
        /// A click anywhere on the object goes through the same guards and then buys.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_clickable == false)
            {
                return;
            }

            if (Price == null)
            {
                return;
            }

            OnClickBuy();
        }
    }
}
