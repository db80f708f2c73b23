/*
 * Builds and runs the in-game shop screen, which has four tabs: token deals, chests, hard-currency
 * packs and premium subscriptions. The shop items are created once, inside Update, on the first
 * frame the purchaser reports it is initialized. Until then a blocker covers the screen, and
 * free-stuff highlighting stays off. After that, every frame updates the title colour and the
 * token-shop countdown, and asks the shared logic to refresh the token shop whenever the module
 * allows it. When a purchase fails for lack of money, the screen offers a hard-to-soft conversion
 * that retries the token purchase, or it routes the player to the premium shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using S;
using UnityEngine;
using UnityEngine.Events;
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
using DG.Tweening;
using UnityDI;
using ParadoxNotion.Services;
using LordaraLib.LogicMessages;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using TMPro;
using DarkTonic.MasterAudio;

namespace DesertWars
{
    /// <summary>
    /// Tab screen whose tab index is tracked in _currentTab, so that free-item particles only play
    /// on the tab being viewed.
    /// </summary>
    public class PremiumShopScreen : TabPanel
    {
        [Dependency] private Definitions _definitions;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private Gui _gui;
        [Dependency] private LevelInitializer _levelInitializer;
        [Dependency] private AudioMixerSettingsLoader _audioMixer;
        [Dependency] private DesertWarsPurchaser _purchaser;
        [Dependency] private FreeStuffModule _freeStuffModule;
        [Dependency] private TokenShopModule _tokenShopModule;
        [Dependency] private DialogUtils _dialogUtils;
        
        [Header("TokenShop")]
        [SerializeField] private RectTransform _tokenShopContainer;
        [SerializeField] private TokenShopItem _tokenShopItemPrefab;
        [SerializeField] private TextMeshProUGUI _tokenShopTimer;

        [Header("Premium")] 
        [SerializeField] private RectTransform _premiumContainer;
        [SerializeField] private PremiumShopItem _premiumItemPrefab;
        [SerializeField] private TextMeshProUGUI _shopTitle;
        [SerializeField] private TextMeshProUGUI _premiumTimeLeft;
        [SerializeField] private GameObject _premiumTimer;
        [SerializeField] private Image _premiumSlider;

        [Header("Hard money"), SerializeField]
        private RectTransform _hardMoneyContainer;

        [SerializeField] private MoneyShopItem _hardMoneyItemPrefab;
        [SerializeField] private GameObject _freeMoney;
        [SerializeField] private GameObject _freeMoneyBLink;

        [Header("Lootboxs")]
        [SerializeField] private RectTransform _lootboxContainer;
        [SerializeField] private LootboxShopItem _lootboxItemPrefab;
        [SerializeField] private LootboxShopItem _freeLootboxItemPrefab;

        [SerializeField] private GameObject _freeCrate;
        [SerializeField] private GameObject _freeCrateBLink;

        [SerializeField] private GameObject _blocker;

        /// <summary>
        /// Becomes true only after Update has built every item, and never goes back to false;
        /// UpdateFreeStuff does nothing while it is false.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Tab index: 0 token shop, 1 chests, 2 hard-currency packs, 3 premium; it starts at 0, so
        /// that tab is shown first.
        /// </summary>
        private int _currentTab;

        /// <summary>
        /// Title colour used when the purchaser reports no active subscription; white is used
        /// otherwise.
        /// </summary>
        private Color _noPremColor = new Color(0.9882353f, 0.7921569f, 0.2901961f, 1);

        /// <summary>
        /// The three token-slot items, kept so RetryItemPurchase can find one by its itemId after a
        /// currency conversion.
        /// </summary>
        private List<TokenShopItem> _tokenShopItems = new List<TokenShopItem>();
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// Chest tags in display order; index 0 uses the free prefab, and each index is also passed
        /// to LootboxShopItem.UpdatePrice.
        /// </summary>
        private static readonly string[] premiumChests = new string[] { "chest_free", "chest_golden", "chest_mega", "chest_supreme" };

        /// <summary>
        /// Static purchase source, read by TokenShopItem.Buy for click statistics; it is set to
        /// "NotEnoughCrystals" when hard currency runs out.
        /// </summary>
        public static string CameFrom = string.Empty;

        /// <summary>
        /// Injects dependencies and deactivates the prefab templates, so each clone stays inactive
        /// until its fields are set and it is activated explicitly. The blocker stays up until
        /// Update finds the purchaser ready.
        /// </summary>
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _tokenShopItemPrefab.gameObject.SetActive(false);
            _premiumItemPrefab.gameObject.SetActive(false);
            _lootboxItemPrefab.gameObject.SetActive(false);
            _freeLootboxItemPrefab.gameObject.SetActive(false);
            _hardMoneyItemPrefab.gameObject.SetActive(false);
            
            _blocker.SetActiveFast(true);
        }

        /// <summary>
        /// Subscribes while the screen is active and refreshes an expired token shop at once. The
        /// UpdateFreeStuff call is a no-op on the first opening, before items exist.
        /// </summary>
        private void OnEnable()
        {
            _moneyModule.OnOutOfMoney.Subscribe(OnOutOfMoney);
            _freeStuffModule.OnAdsStuffClaimed.Subscribe(UpdateFreeStuff);

            if (_tokenShopModule.CanRefresh(_sharedTime.Now))
            {
                SharedLogicCommand.TokenShopModule.RefreshShop();
            }

            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Crate);
        }

        /// <summary>
        /// The cooldown type argument is ignored: both the crate and the gift state are recomputed
        /// on every call. An item counts as free when either its daily cooldown or its ads cooldown
        /// has run out. Particles show only on free items of the current tab and are hidden
        /// everywhere else, so switching tabs clears them.
        /// </summary>
        private void UpdateFreeStuff(FreeStuffModule.CooldownTypes cooldownTypes)
        {
            if (!_isInitialized)
            {
                return;
            }
            bool hasCrate = !_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Crate, _sharedTime.Now) || !_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Crate, _sharedTime.Now);
            bool hasMoney = !_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Gift, _sharedTime.Now) || !_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Gift, _sharedTime.Now) ;
            _freeCrate.SetActiveFast(hasCrate);
            _freeMoney.SetActiveFast(hasMoney);

            foreach (Transform item in _lootboxContainer.transform)
            {
                LootboxShopItem lootBoxItem = item.GetComponent<LootboxShopItem>();
                if (_currentTab == 1 && hasCrate && lootBoxItem.IsFree)
                {
                    lootBoxItem.ShowParticles();
                }
                else
                {
                    lootBoxItem.HideParticles();
                }
            }

            foreach (Transform item in _hardMoneyContainer.transform)
            {
                MoneyShopItem moneyItem = item.GetComponent<MoneyShopItem>();
                if (_currentTab == 2 && hasMoney && moneyItem.IsFree)
                {
                    moneyItem.ShowParticles();
                }
                else
                {
                    moneyItem.HideParticles();
                }
            }
        }

        /// <summary>
        /// The first block runs once, guarded by _isInitialized; the title colour, timer text and
        /// refresh check below it run every frame.
        /// </summary>
        private void Update()
        {
            bool initialized = _purchaser.IsInitialized();
            if (!_isInitialized && _purchaser.IsInitialized())
            {
                _blocker.SetActiveFast(false);
                Debug.Log("Hide blocker");
                
                // Exactly three token slots, with ids 0 to 2. slotId is assigned before
                // SetActive(true), so the OnEnable refresh of TokenShopItem already reads the
                // right slot.
                for (int i = 0; i < 3; i++)
                {
                    var item = Instantiate(_tokenShopItemPrefab, _tokenShopContainer, false);
                    item.slotId = i;
                    item.gameObject.SetActive(true);
                    _tokenShopItems.Add(item);
                }
                Debug.Log("Tokens");

                int premiumPacks = 0;
                for (int i = 0; i < _definitions.PremiumPackDefs.Count; i++)
                {
                    // Packs whose Id contains "test" are skipped and not counted for the
                    // best-offer mark.
                    if (_definitions.PremiumPackDefs[i].Id.Contains("test"))
                    {
                        continue;
                    }
                    var item = Instantiate(_premiumItemPrefab, _premiumContainer, false);
                    item.gameObject.SetActive(true);
                    item.Def = _definitions.PremiumPackDefs[i];
                    // The best offer is the second item shown.
                    if (premiumPacks++ == 1)
                    {
                        item.SetAsBestOffer();
                    }
                }
                Debug.Log("Cards");

                int realPacks = 0;
                // Only hard-currency cards are shown. The best-offer and popular marks use i, the
                // index in the full BankCardsDefs list, so skipped cards still count toward those
                // positions.
                for (int i = 0; i < _definitions.BankCardsDefs.Count; i++)
                {
                    if (_definitions.BankCardsDefs[i].MoneyType != MoneyType.HardCurrency)
                    {
                        continue;
                    }

                    var item = Instantiate(_hardMoneyItemPrefab, _hardMoneyContainer, false);
                    item.gameObject.SetActive(true);
                    item.Def = _definitions.BankCardsDefs[i];
                    if (i == 4)
                    {
                        item.SetAsBestOffer();
                    }
                    if (i == 2)
                    {
                        item.SetAsPopular();
                    }

                    realPacks++;
                }
                Debug.Log("Premium chests");
                for (int i = 0; i < premiumChests.Length; i++)
                {
                    bool isFree = i == 0;
                    var item = Instantiate(isFree ? _freeLootboxItemPrefab : _lootboxItemPrefab, _lootboxContainer, false);
                    item.gameObject.SetActive(true);
                    // First throws InvalidOperationException if no chest definition carries the
                    // tag, which aborts the rest of this setup.
                    item.Def = _definitions.ChestDefs.First(d => d.Tag == premiumChests[i]);
                    item.UpdatePrice(i);
                }

                Debug.Log("Subscribe for button events");
                // Passing true includes inactive children, so every tab's buttons, including the
                // items just instantiated, get the click sound.
                var buttons = GetComponentsInChildren<Button>(true);
                foreach (var b in buttons)
                {
                    b.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); });
                }

                // Shows the stored tab, and only then sets the flag, so the following
                // UpdateFreeStuff runs instead of returning early.
                ShowTab(_currentTab);
                _isInitialized = true;
                UpdateFreeStuff(FreeStuffModule.CooldownTypes.Crate);
            }

            if (_purchaser != null && _purchaser.IsInitialized())
            {
                _shopTitle.color = _purchaser.IsAnySubscriptionActive() ? Color.white : _noPremColor;
            }
            
            // StringCache.builder is a shared buffer, so it is cleared before the timer text is
            // rebuilt on every frame.
            StringCache.builder.Length = 0;
            StringCache.builder.Append(_localizationData.Get("next_deal_timer"));
            StringCache.ConcatTime(_tokenShopModule.RemainingTime(_sharedTime.Now), _localizationData);
            _tokenShopTimer.SetText(StringCache.builder);

            // Checked every frame, so an open shop refreshes as soon as the refresh becomes
            // allowed, without reopening.
            if (_tokenShopModule.CanRefresh(_sharedTime.Now))
            {
                SharedLogicCommand.TokenShopModule.RefreshShop();
            }
        }

        /// <summary>
        /// Mirrors OnEnable so the handlers do not fire while the screen is hidden.
        /// </summary>
        private void OnDisable()
        {
            _moneyModule.OnOutOfMoney.Unsubscribe(OnOutOfMoney);
            _freeStuffModule.OnAdsStuffClaimed.Unsubscribe(UpdateFreeStuff);
        }

        /// <summary>
        /// For soft currency, opens a conversion dialog for the exact shortage; if it is confirmed,
        /// the token item with that id is bought again. For hard currency, switches to the premium
        /// shop and records the source for statistics.
        /// </summary>
        private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
        {
            if (moneyType == MoneyType.SoftCurrency)
            {
                _dialogUtils.ConvertHardToSoft(shortage, () =>
                {
                    RetryItemPurchase(itemId);
                });
            }
            else if (moneyType == MoneyType.HardCurrency)
            {
                _dialogUtils.GoToPremiumShop();
                CameFrom = PremiumShopScreen.CameFrom = "NotEnoughCrystals";
            }
        }

        /// <summary>
        /// Only token-shop items are searched; the first one with a matching itemId is bought, and
        /// if none matches nothing happens.
        /// </summary>
        private void RetryItemPurchase(string itemId)
        {
            for (int i = 0; i < _tokenShopItems.Count; i++)
            {
                if (_tokenShopItems[i].itemId == itemId)
                {
                    _tokenShopItems[i].Buy();
                    break;
                }
            }
        }

        /// <summary>
        /// Each tab switch shows the tab before storing its index, so UpdateFreeStuff sees the new
        /// tab when it sets particles.
        /// </summary>
        public void ShowTokenShopScreen()
        {
            ShowTab(tabs[0]);
            _currentTab = 0;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Gift);
        }
        
        /// <summary>
        /// With _currentTab set to 1, UpdateFreeStuff can light the free chest if one is available.
        /// </summary>
        public void ShowChestsScreen()
        {
            ShowTab(tabs[1]);
            _currentTab = 1;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Crate);
        }

        /// <summary>
        /// With _currentTab set to 2, UpdateFreeStuff can light the free money item if one is
        /// available.
        /// </summary>
        public void ShowCrystalsScreen()
        {
            ShowTab(tabs[2]);
            _currentTab = 2;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Gift);
        }

        /// <summary>
        /// Index 3 has no free item, so UpdateFreeStuff hides every particle here.
        /// </summary>
        public void ShowPremiumScreen()
        {
            ShowTab(tabs[3]);
            _currentTab = 3;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Gift);
        }
        
        /// <summary>
        /// Unsubscribes again on destroy; OnDisable already covers both events while the object is
        /// enabled.
        /// </summary>
        private void OnDestroy()
        {
            _freeStuffModule.OnAdsStuffClaimed.Unsubscribe(UpdateFreeStuff);
        }
    }
}
