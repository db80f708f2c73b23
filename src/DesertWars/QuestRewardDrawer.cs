/*
 * Draws one chest reward as an icon and an amount, picking the serialized soft, hard or token
 * sprite by item type.
 */
using System;
using System.Globalization;
using LordaraLib.Chests;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace DesertWars
{
    public class QuestRewardDrawer : ChestsRewardDrawer
    {
        [Dependency] protected LocalizationData _localizationData;
        [Dependency] protected SpritesDatabase _spritesDatabase;
        [SerializeField] protected Sprite _softIcon;
        [SerializeField] protected Sprite _hardIcon;
        [SerializeField] protected Sprite _tokenIcon;
        [SerializeField] protected Image _icon;
        [SerializeField] protected Text _amount;

        public override void Draw(ChestsRewardDef chestsRewardDef)
        {
            // Dependencies are injected on every Draw call.
            ContainerHolder.Container.BuildUp(this);
            // Amounts use the invariant culture, so the text does not change with device locale.
            // Item types other than "ingame", "real" and "tokens" leave the icon and amount as
            // they were.
            switch (chestsRewardDef.ItemType)
            {
                case "ingame":
                    _icon.sprite = _softIcon;
                    _amount.text = chestsRewardDef.Amount.ToString(CultureInfo.InvariantCulture);
                    break;
                case "real":
                    _icon.sprite = _hardIcon;
                    _amount.text = chestsRewardDef.Amount.ToString(CultureInfo.InvariantCulture);
                    break;
                case "tokens":
                    _icon.sprite = _tokenIcon;
                    _amount.text = chestsRewardDef.Amount.ToString(CultureInfo.InvariantCulture);
                    break;
            }
        }
    }
}
