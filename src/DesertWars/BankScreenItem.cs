/*
 * One bank offer tile. Setting Def fills the name key, icon, currency sprite and price, and
 * clicking anywhere on the tile buys the product by its id. The price is also refreshed on each
 * later product-load event.
 */
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DesertWars
{

    public class BankScreenItem : MonoBehaviour, IPointerClickHandler {
        [Dependency] private Purchaser _purchaser;
        [Dependency] private SpritesDatabase _spritesDatabase;
    
        [SerializeField]
        private LocalizeText Name;
        
        [SerializeField]
        private Text Price;

        [SerializeField]
        private Image Icon;

        [SerializeField]
        private Image CurrencyIcon;

        [SerializeField]
        private Sprite CurrencyIngame;

        [SerializeField]
        private Sprite CurrencyReal;

        private BankCardsDef _def;

        public void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            // Subscribed in Awake and removed in OnDestroy, so a destroyed tile is not updated by
            // later loads.
            _purchaser.OnProductsLoaded += UpdatePrice;
        }

        public void OnDestroy()
        {
            _purchaser.OnProductsLoaded -= UpdatePrice;
        }

        void UpdatePrice()
        {
            // The load event can fire before Def is assigned; the setter fills the price once it
            // is.
            if (_def == null)
                return;

            Price.text = _purchaser.GetPriceString(_def.Id, 1);
        }

        public BankCardsDef Def
        {
            get { return _def; }
            set
            {
                _def = value;
                Name.Key = _def.Name;

                Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
                CurrencyIcon.sprite = _def.MoneyType == MoneyType.Real ? CurrencyReal : CurrencyIngame;

                UpdatePrice();
            }
        }

        public void OnClickBuy()
        {
            _purchaser.BuyProductID(_def.Id);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClickBuy();
        }
    }
}
