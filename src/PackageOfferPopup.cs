/*
 * Shows the full view of a package offer. SetOffer binds an offer, fills its name, discount and
 * localized price, and lays out one reward item per reward, reusing items made earlier. Update
 * keeps the countdown current, hides it when the offer has no time left, and resizes the
 * background to the reward grid. The buy button starts a store purchase. While the popup is
 * enabled, the close button and any purchase reported by the shop module both hide it.
 */
using System;
using System.Collections.Generic;
using DesertWars;
using LordaraLib.UI;
using Pixelplacement;
using UnityDI;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class PackageOfferPopup : MonoBehaviour
{
    [Dependency] private DesertWarsOffersModule _offersModule;
    [Dependency] private Definitions _defs;
    [Dependency] private LocalizationData _loc;
    [Dependency] private SharedTime _sharedTime;
    [Dependency] private Gui _gui;
    [Dependency] private DesertWarsPurchaser _purchaser;
    [Dependency] private DesertWarsPremiumShopModule _shopModule;
    
    [SerializeField] GridLayoutGroup _grid;
    [SerializeField] ChestRewardItem _rewardItemPrefab;
    [SerializeField] RectTransform _background;
    [SerializeField] TextMeshProUGUI _name;
    [SerializeField] TextMeshProUGUI _timer;
    [SerializeField] TextMeshProUGUI _price;
    [SerializeField] TextMeshProUGUI _discount;
    [SerializeField] Button _buyButton;
    [SerializeField] Button _closeButton;



    OfferState _offer;
    private OfferDef _offerDef;
    private List<ChestsRewardDef> _rewards = new List<ChestsRewardDef>();
    private List<ChestRewardItem> _rewardItems = new List<ChestRewardItem>();

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        _closeButton.onClick.AddListener(Close);
        _buyButton.onClick.AddListener(BuyOffer);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a purchase closes the popup only when it is showing.
        _shopModule.OnPurchase.Subscribe(Close);
    }

    private void OnDisable()
    {
        _shopModule.OnPurchase.Unsubscribe(Close);
    }

    private void Close()
    { 
        _gui.Hide(gameObject);
    }

    public void SetOffer(OfferState offer)
    {
        ContainerHolder.Container.BuildUp(this);
        _offer = offer;
        _offerDef = _defs.OfferDefDict[offer.OfferId];
        // The rewards list is passed in to be filled by the offers module for this offer id.
        _offersModule.GetRewards(offer.OfferId, _rewards);

        _name.text = _loc.Get(_offerDef.Name);

        StringCache.builder.Length = 0;
        // The shared StringCache builder is cleared before each use because it is reused for the
        // price below.
        _discount.SetText(StringCache.builder.ConcatFormat(_loc.Get("VarSale"), $"<size=28>{_offerDef.Discount}%</size>"));
        string priceString = _purchaser.GetPriceString(_offerDef.BankId, 1);
        StringCache.builder.Length = 0;
        // The first two space-separated parts are styled separately. Without a space, the whole
        // price is the amount.
        string[] priceSplit = priceString.Split(' ');
        _price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color> {1}", priceSplit[0], priceSplit.Length > 1 ? priceSplit[1] : string.Empty));
        
        int existItemsCount = _rewardItems.Count;
        
        // Creates only the shortfall. For example, 2 existing items and 5 rewards add 3; with
        // fewer rewards than items the count is negative and nothing is created.
        for (int i = 0; i < _rewards.Count - existItemsCount; i++)
        {
            // Clones go under the template's parent, with their scale reset to one.
            var newItem = Instantiate(_rewardItemPrefab, _rewardItemPrefab.transform.parent);
            newItem.transform.localScale = Vector3.one;
            _rewardItems.Add(newItem);
        }
        
        
        // Hiding every item and then showing the first rewards.Count keeps leftovers from a larger
        // earlier offer hidden.
        for (int i = 0; i < _rewardItems.Count; i++)
        {
            _rewardItems[i].gameObject.SetActive(false);
        }
        
        
        for (int i = 0; i < _rewards.Count; i++)
        {
            _rewardItems[i].gameObject.SetActive(true);
            _rewardItems[i].UpdateReward(_rewards[i], false);
        }
    }

    private void Update()
    {
        var remainTime = _offersModule.RemainTime(_offer, _sharedTime.Now);
        // The timer is shown only while the remaining time is strictly positive.
        _timer.gameObject.SetActiveFast(remainTime.Ticks > 0);
        _timer.SetText(StringCache.FormatTime(remainTime, _loc));

        var sizeDelta = _background.sizeDelta;
        // Width is the grid width plus 150, with a floor of 900. For example, a grid of 600 gives
        // 900 and a grid of 1000 gives 1150.
        sizeDelta.x = (_grid.transform as RectTransform).sizeDelta.x + 150f;
        if (sizeDelta.x < 900f)
        {
            sizeDelta.x = 900f;
        }
        // A y of -380 instead of -445 makes the background 65 units taller while the timer is
        // showing.
        if (_timer.gameObject.activeSelf)
        {
            sizeDelta.y = -380f;
        }
        else
        {
            sizeDelta.y = -445f;
        }
        _background.sizeDelta = sizeDelta;
        
    }

    private void BuyOffer()
    {
        // The popup closes through the OnPurchase subscription, not here.
        _purchaser.BuyProductID(_offerDef.BankId);
    }
}
