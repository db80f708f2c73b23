/*
 * Shows a premium subscription pack card with a free-days label, the duration name, an icon and
 * the store price, and colours the border to mark the player's active subscription. Buying is
 * refused with a message when a different subscription is active, and skipped when this one
 * already is. The card refreshes from the Def setter and from the base class's products-loaded and
 * locale events.
 */
using System;
using DesertWars;
using DG.Tweening;
using JetBrains.Annotations;
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DesertWars
{
    public class PremiumShopItem : PremiumShopItemBase
    {
        [Dependency]
        private Gui _gui;

        [SerializeField]
        private TMPro.TextMeshProUGUI _freeLabel;

        [SerializeField]
        private Image _border;

        private PremiumPackDef _def;

        public PremiumPackDef Def
        {
            set
            {
                _def = value;
                UpdatePrice();
                UpdateView();
            }
        }

        protected override void UpdateView()
        {
            if (_def == null)
            {
                return;
            }

            StringCache.builder.Length = 0;
            // The label starts with a fixed "+3 ", followed by the localized n_free format filled
            // with the genitive day word.
            StringCache.builder.Append("+3 ");
            StringCache.builder.ConcatFormat(_loc.Get("n_free"), _loc.Get("day_genetiv"));
            _freeLabel.SetText(StringCache.builder);

            // A duration of exactly 1 takes the nominative day word; any other value, such as 7,
            // takes the plural.
            string dayWord = _def.Duration != 1 ? _loc.Get("day_plural") : _loc.Get("day_nominativ");
            Name.text = string.Format("{0} {1} <br><size=28><color=#FCCA4AFF>PREMIUM</color></size>", _def.Duration, dayWord);
            Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
            // The border starts with rarity 0's colour and switches to rarity 3's when the active
            // subscription is this product.
            _border.color = _rarity.GetRarity(0).Color;

            var sub = _purchaser.GetActiveSubscriptionInfo();

            if (sub != null && sub.getProductId() == _def.Id)
            {
                _border.color = _rarity.GetRarity(3).Color;
            }
        }

        protected override void UpdatePrice()
        {
            if (_def == null)
            {
                return;
            }

            if (Price == null)
            {
                return;
            }
            // Splits the price at a space between amount and currency, as in MoneyShopItem.
            var priceSplit = _purchaser.GetPriceString(_def.Id, 1).Split(" ".ToCharArray());
            Price.text = string.Format("<color=#74E3E8FF>{0}</color> {1}", priceSplit[0], priceSplit.Length > 1 ? priceSplit[1] : string.Empty);
        }

        public override void OnClickBuy()
        {
            if (_clickable == false)
            {
                return;
            }

            if (Price == null)
            {
                return;
            }

            // Any active subscription blocks a new purchase: the same product returns silently,
            // and another product shows the subscription_change_error message.
            var sub = _purchaser.GetActiveSubscriptionInfo();

            if (sub != null)
            {
                if (sub.getProductId() == _def.Id)
                {
                    return;
                }

                var def = new GenericMessageBoxDef();
                def.Description = _loc.Get("subscription_change_error");
                def.ButtonALabel = "OK";
                GenericMessageBoxScreen.Show(def);
                return;
            }

            _purchaser.BuyProductID(_def.Id);
        }
    }
}
