/*
 * Shows one token-shop slot and lets the player buy it. On enable, and each time the token shop
 * refreshes, the item is looked up by slotId. The card is filled from the car definition if the
 * item id is a car, and from the weapon definition otherwise. The card shows amount, price with a
 * currency sprite, rarity-coloured title, next upgrade level and token progress toward that
 * upgrade. Buy opens a confirmation dialog and, on confirmation, sends a shared-logic command to
 * buy the slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LordaraLib;
using LordaraLib.Analytics;
using LordaraLib.BattleLogic.Abilities;
using LordaraLib.BattleLogic;
using LordaraLib.BattleLogic.Utils;
using LordaraLib.DataForwarders;
using LordaraLib.Localization;
using LordaraLib.Localization.ForLogic;
using LordaraLib.Localization.ForView;
using LordaraLib.LogicUtils;
using LordaraLib.Serialized;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.GameResults;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using LordaraLib.Serializer;
using DesertWars;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedModels;
using LordaraLib.Utils;
using LordaraLib.Exceptions;
using LordaraLib.ServerShared;
using UnityDI;
using ParadoxNotion.Services;
using LordaraLib.LogicMessages;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class TokenShopItem : MonoBehaviour
{
    [Dependency] private Definitions _defs;
    [Dependency] private Rarity _rarity;
    [Dependency] private LocalizationData _loc;
    [Dependency] private SpritesDatabase _spritesDatabase;
    [Dependency] private CarsModule _carsModule;
    [Dependency] private WeaponsModule _weaponsModule;
    [Dependency] private MoneyModule _moneyModule;
    [Dependency] private TokenShopModule _tokenShopModule;
    [Dependency] private Gui _gui;
    [Dependency] private DialogUtils _dialogUtils;
    [Dependency] private GameStatisticsModule _gameStatisticsModule;

    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _rarityType;
    [SerializeField] private TextMeshProUGUI _amount;
    [SerializeField] private TextMeshProUGUI _price;
    [SerializeField] private TextMeshProUGUI _level;
    [SerializeField] private TextMeshProUGUI _tokenCount;
    [SerializeField] private Image _itemIcon;
    [SerializeField] private Image _glow;
    [SerializeField] private Slider _slider;
    [SerializeField] private GameObject _upgradable;
    [SerializeField] private GameObject _bought;
    [SerializeField] private Button _button;

    /// <summary>
    /// Set by PremiumShopScreen before activation; every lookup in the token shop module goes
    /// through this slot index.
    /// </summary>
    public int slotId;
    /// <summary>
    /// Id of the definition shown now; PremiumShopScreen matches it when retrying a purchase after
    /// a currency conversion.
    /// </summary>
    public string itemId;

    /// <summary>
    /// Cached texts, since StringCache.builder is reused for every string; Buy combines the title,
    /// amount and price into the confirmation dialog.
    /// </summary>
    private string _titleText;
    private string _amountText;
    private string _priceText;

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
    }
    
    /// <summary>
    /// Refreshes immediately, so activating the item right after setting slotId fills it.
    /// </summary>
    private void OnEnable()
    {
        _tokenShopModule.OnTokenShopRefreshed.Subscribe(Refresh);
        Refresh();
    }
    
    private void OnDisable()
    {
        _tokenShopModule.OnTokenShopRefreshed.Unsubscribe(Refresh);
    }

    /// <summary>
    /// Maps the slot to its definition through TokenShopItemDefDict and redraws the whole card.
    /// </summary>
    public void Refresh()
    {
        var item = _tokenShopModule.GetItemInSlot(slotId);
        SetDef(_defs.TokenShopItemDefDict[item.ItemDefId]);
    }

    private void SetDef(TokenShopItemDef itemDef)
    {
        itemId = itemDef.Id;
        
        StringCache.builder.Length = 0;
        StringCache.builder
            .ConcatFormat("x{0}", itemDef.Amount);
        _amountText = StringCache.builder.ToString();
        
        _amount.SetText(_amountText);

        // Any currency other than soft currency uses the hard-money sprite.
        string moneySpriteName = itemDef.Currency != MoneyType.SoftCurrency ? "money_hard" : "money_soft";
        StringCache.builder.Length = 0;
        StringCache.builder
            .ConcatFormat("{0} <sprite name={1}>", itemDef.Price, moneySpriteName);
        _priceText = StringCache.builder.ToString();
        
        _price.SetText(_priceText);
        
        string itemName = string.Empty;
        string rarityName = string.Empty;
        string itemIcon = string.Empty;
        
        LootboxContentDescription rarityDef;
        // An item id not found among cars is looked up as a weapon; both branches fill the same
        // fields.
        if (_defs.CarDefDict.ContainsKey(itemDef.ItemId))
        {
            CarDef def = _defs.CarDefDict[itemDef.ItemId];
            itemName = def.Name;
            rarityDef = _rarity.GetRarity(def.Rarity);
            rarityName = rarityDef.Car;
            itemIcon = def.Icon;

            var carUpgradeDef = _carsModule.GetNextOrLastUpgrade(def.Id);
            // Shows the level of the next upgrade (or the last one) plus one.
            _level.SetText(StringCache.ToStringFast(carUpgradeDef.Level + 1));

            StringCache.builder.Length = 0;
            _tokenCount.SetText(StringCache.builder.ConcatFormat("{0}/{1}", _moneyModule.Tokens(itemDef.ItemId), carUpgradeDef.TokenPrice));
            // Fraction of tokens held toward the upgrade; for example, 30 tokens against a price
            // of 50 gives 0.6. The upgrade marker appears from 1.0 upward.
            _slider.value = _moneyModule.Tokens(itemDef.ItemId) * 1f / carUpgradeDef.TokenPrice;

            _upgradable.SetActive(_slider.value >= 1f);
        }
        else
        {
            var weaponDef = _defs.WeaponDefDict[itemDef.ItemId];
            itemName = weaponDef.Name;
            rarityDef = _rarity.GetRarity(weaponDef.Rarity);
            rarityName = rarityDef.Weapon;
            itemIcon = weaponDef.Icon;

            var weaponUpgradeDef = _weaponsModule.GetNextOrLastUpgrade(itemDef.ItemId);
            _level.SetText(StringCache.ToStringFast(weaponUpgradeDef.Level + 1));

            StringCache.builder.Length = 0;
            _tokenCount.SetText(StringCache.builder.ConcatFormat("{0}/{1}", _moneyModule.Tokens(itemDef.ItemId), weaponUpgradeDef.TokenPrice));
            _slider.value = _moneyModule.Tokens(itemDef.ItemId) * 1f / weaponUpgradeDef.TokenPrice;

            _upgradable.SetActive(_slider.value >= 1f);
        }

        _itemIcon.sprite = _spritesDatabase.GetSprite(itemIcon);

        // The glow uses the rarity colour at 0.6 alpha; the rarity label uses that colour scaled
        // to 75% with full alpha, so it is darker.
        Color glowColor = rarityDef.Color;
        Color rarityColor = rarityDef.Color * 0.75f;
        rarityColor.a = 1f;
        glowColor.a = 0.6f;
        _glow.color = glowColor;

        StringCache.builder.Length = 0;
        // The colour tag is left open here; Buy closes it with "</color>" when it embeds this
        // title in the dialog text.
        StringCache.builder
            .ConcatFormat("<color=#{0}>{1}", ColorUnitls.ColorToHex(rarityDef.Color), _loc.Get(itemName));
        _titleText = StringCache.builder.ToString();
        
        _title.SetText(_titleText);
        
        StringCache.builder.Length = 0;
        StringCache.builder
            .ConcatFormat("<color=#{0}>{1}", ColorUnitls.ColorToHex(rarityColor), _loc.Get(rarityName));

        _rarityType.SetText(StringCache.builder);

        // A bought slot hides its price, shows the bought marker and disables the button.
        var item = _tokenShopModule.GetItemInSlot(slotId);
        _price.gameObject.SetActive(!item.IsBought);
        _bought.gameObject.SetActive(item.IsBought);
        _button.interactable = !item.IsBought;
    }

    /// <summary>
    /// Does nothing for a slot already bought. Otherwise it logs the click with
    /// PremiumShopScreen.CameFrom and the session count, and buys the slot only after the player
    /// confirms. Running out of money is then handled by PremiumShopScreen.OnOutOfMoney.
    /// </summary>
    public void Buy()
    {
        var item = _tokenShopModule.GetItemInSlot(slotId);
        if (!item.IsBought)
        {
            GameStatistics.OnShopItemClick(itemId, PremiumShopScreen.CameFrom, _gameStatisticsModule.GetTotalSessions());

            StringCache.builder.Length = 0;
            StringCache.builder
                .ConcatFormat( "{0} </color><color=#ffffff><b>({1})</b></color>", _titleText, _amountText);
            _dialogUtils.ConfirmIngamePurchase(StringCache.builder.ToString(), _priceText, () =>
            {
                SharedLogicCommand.TokenShopModule.BuyCardInSlot(slotId);
            });
        }
    }
}
