/*
 * Drives a hard-currency pack card: either a paid store product, or a free pack claimed daily or
 * by watching an ad. The base class subscribes UpdatePrice and UpdateView to the products-loaded
 * and locale events, and the Def setter runs both as well. UpdatePrice reads the last underscore
 * part of the def id to choose the paid or free setup, and each setup binds one click handler to
 * the card's Button. The free path has the same cooldown states, countdowns and blocker as the
 * loot box card, but it grants crystals and shows a reward popup instead of a chest animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LordaraLib.SharedLogicClient;
using JetBrains.Annotations;
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using static LordaraLib.SharedLogic.Modules.FreeStuffModule;

namespace DesertWars
{
    public class MoneyShopItem : PremiumShopItemBase
    {
        [Dependency]
        private Gui _gui;

        [Dependency]
        private AdsManager _ads;

        [Dependency]
        private PlayerIdentity _playerIdentity;

        [Dependency]
        private FreeStuffModule _freeStuffModule;

        [Dependency]
        private SharedTime _sharedTime;

        [Dependency]
        private MoneyModule _moneyModule;

        [Dependency]
        private UpdateProvider _updateProvider;

        [Dependency]
        private GameStatisticsModule _gameStatisticsModule;

        /// <summary>
        /// Covers the card while no free reward can be claimed; the paid setup always lowers it.
        /// </summary>
        [SerializeField]
        private GameObject _blocker;

        private TimeSpan _timeLeft;

        private StringBuilder _stringBuilder = new StringBuilder(); //сборрка конечговой строчки

        private WaitForSeconds _timerUpdateStep = new WaitForSeconds(1f);

        /// <summary>
        /// The card's own Button, fetched in UpdatePrice; both setups attach their handler to it.
        /// </summary>
        private Button _btn;

        private BankCardsDef _def;

        /// <summary>
        /// The countdowns running on _updateProvider, so a new one replaces the old and they stop
        /// with this card.
        /// </summary>
        private Coroutine _dailyCooldown;

        private Coroutine _adsCooldown;

        private string timeFormatNoTextHours = "<color=#009EC8FF>{0}</color><size=90%>h " + "<color=#009EC8FF>{1}</color><size=90%>m</size> " + "<color=#009EC8FF>{2}</color><size=90%>s</size>";

        private string timeFormatNoText = "<color=#009EC8FF>{0}</color><size=90%>m</size> " + "<color=#009EC8FF>{1}</color><size=90%>s</size>";

        /// <summary>
        /// Write-only; sets the texts, icon, price and click handler in one step.
        /// </summary>
        public BankCardsDef Def
        {
            set
            {
                _def = value;
                UpdateView();
                UpdatePrice();
            }
        }

        /// <summary>
        /// Does nothing until both a def and a Price label exist, so a products-loaded event that
        /// arrives before Def is set leaves the card untouched.
        /// </summary>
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

            // UpdatePrice may run more than once, for example on every products-loaded event, so the
            // click listener is replaced, not added again.
            _btn = GetComponent<Button>();

            // Only the last underscore-separated part counts. "pack_small_free" ends in "free" and
            // becomes the free card; "pack_small" ends in "small" and stays paid. An id with no
            // underscore is compared whole.
            string[] splitedID = _def.Id.Split('_');

            string lastOfSplitSting = splitedID[splitedID.Length - 1];

            if (!lastOfSplitSting.Equals("free"))
            {
                SetupPaidItem();
            }
            else
            {
                SetupFreeItem();
            }
        }

        private void SetupPaidItem()
        {
            IsFree = false;

            // Fills the [Dependency] fields again before the store price is read.
            ContainerHolder.Container.BuildUp(this);
            // Expects the store price as "amount currency" separated by a space. Without a space,
            // the whole price is the amount.
            var priceSplit = _purchaser.GetPriceString(_def.Id, 1).Split(' ');
            // For a store string "4.99 USD", the amount "4.99" is coloured and "USD" follows; only
            // the first two space-separated parts are shown.
            Price.text = string.Format("<color=#74E3E8FF>{0}</color> {1}", priceSplit[0], priceSplit.Length > 1 ? priceSplit[1] : string.Empty);
            _btn.onClick.RemoveListener(OnClickBuy);
            _btn.onClick.AddListener(OnClickBuy);
            _blocker.SetActiveFast(false);
        }

        private void SetupFreeItem()
        {
            IsFree = true;

            ContainerHolder.Container.BuildUp(this);
            // CheckCooldowns sets the label and blocker for the free card, so the blocker is not
            // lowered here.
            CheckCooldowns();
            _btn.onClick.RemoveListener(OnClickFree);
            _btn.onClick.AddListener(OnClickFree);
        }

        /// <summary>
        /// Has the same three states as the loot box card, keyed on the hard-currency cooldowns.
        /// The free label shows when the daily reward is ready; otherwise the daily countdown
        /// starts, along with either the watch-ad prompt or the ad countdown behind the blocker.
        /// </summary>
        private void CheckCooldowns()
        {
            if (!_freeStuffModule.IsOnDailyCooldown(CooldownTypes.HardCurrency, _sharedTime.Now))
            {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color>", _loc.Get("free"));
                _blocker.SetActiveFast(false);
                return;
            }

            _dailyCooldown = RestartCooldown(_updateProvider, _dailyCooldown, DailyCooldownCoroutine()); //показать время

            if (!_freeStuffModule.IsOnAdsCooldown(CooldownTypes.HardCurrency, _sharedTime.Now))
            {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color> <sprite=\"freeStaff\" name=\"TV-Icon\">", _loc.Get("WhatchAd"));
                _blocker.SetActiveFast(false);
            }
            else
            {
                _adsCooldown = RestartCooldown(_updateProvider, _adsCooldown, AdsCooldownCoroutine()); //показать время
                _blocker.SetActiveFast(true);
            }
        }

        /// <summary>
        /// Opens the quest reward popup with the pack's total, so Amount 100 with FreeAmount 20
        /// shows 120 of currency "real".
        /// </summary>
        private void ShowRewardMessage()
        {
            var screen = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.QuestReward);

            screen.SetRewards("real", _def.Amount + _def.FreeAmount);
        }

        protected override void UpdateView()
        {
            if (_def == null)
            {
                return;
            }

            StringCache.builder.Length = 0;

            // A pack with bonus crystals shows the base amount and, on an indented smaller line,
            // the bonus as "+20"; without a bonus only the amount is shown.
            if (_def.FreeAmount > 0)
            {
                StringCache.builder.ConcatFormat("<sprite name=money_hard>{0}\n" +
                                                 "<indent=50%><voffset=-0.5mem>" +
                                                 "<size=40><color=#FCCA4AFF><b>+{1}", _def.Amount, _def.FreeAmount);
            }
            else
            {
                StringCache.builder.ConcatFormat("<sprite name=money_hard>{0}", _def.Amount);
            }

            Name.SetText(StringCache.builder);
            // The icon sprite is looked up by the def's own icon name.
            Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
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

            // Starts the store purchase for the def's product id, then logs the click with the
            // screen the shop came from and the session count.
            _purchaser.BuyProductID(_def.Id);
            GameStatistics.OnShopItemClick(_def.Id, PremiumShopScreen.CameFrom, _gameStatisticsModule.GetTotalSessions());
        }

        /// <summary>
        /// Bound as the free card's click handler; tries the daily reward, then the ad reward.
        /// </summary>
        public void OnClickFree()
        {
            if (_clickable == false)
            {
                return;
            }

            if (TryRecieveDailyReward())
            {
                return;
            }

            TryRecieveAdsReward();
        }

        private bool TryRecieveDailyReward()
        {
            // Unlike the loot box, this checks the cooldown before granting. A refused reward
            // leaves the blocker to the ad path.
            if (_freeStuffModule.IsOnDailyCooldown(CooldownTypes.HardCurrency, _sharedTime.Now))
            {
                return false;
            }

            // The grant's result is not checked; the label update, popup and countdown follow the
            // call.
            SharedLogicCommand.FreeStuffModule.GiveDailyHardToPlayer(_def.Id);

            // With the daily reward now spent, CheckCooldowns moves the label to the ad prompt or
            // the ad countdown.
            CheckCooldowns();

            ShowRewardMessage();

            _dailyCooldown = RestartCooldown(_updateProvider, _dailyCooldown, DailyCooldownCoroutine());

            return true;
        }

        private bool TryRecieveAdsReward()
        {
            // While the ad cooldown runs, the blocker is raised and no ad is requested.
            if (_freeStuffModule.IsOnAdsCooldown(CooldownTypes.HardCurrency, _sharedTime.Now))
            {
                _blocker.SetActiveFast(true);
                return false;
            }

            // Crystals are granted only inside the callback given to ShowAd, followed by the
            // countdown and popup; the true result means an ad was requested.
            _ads.ShowAd(() =>
            {
                SharedLogicCommand.FreeStuffModule.GiveAdsHardToPlayer(_def.Id);

                RecieveAdsItem();
            });

            return true;
        }

        /// <summary>
        /// Starts the ad countdown behind the blocker, shows the reward popup and logs the watched
        /// video under the top screen's name.
        /// </summary>
        private void RecieveAdsItem()
        {
            _adsCooldown = RestartCooldown(_updateProvider, _adsCooldown, AdsCooldownCoroutine());
            _blocker.SetActiveFast(true);
            ShowRewardMessage();
            GameStatistics.OnVideoWatched(_gui.TopScreen.name, "FreeMoney", _def.Id);
        }

        private IEnumerator AdsCooldownCoroutine()
        {
            var type = CooldownTypes.HardCurrency;

            // If the remaining ad cooldown is already zero, the loop is skipped and the label goes
            // straight to its end state.
            _timeLeft = _freeStuffModule.RemainingToOpenTime(type, _sharedTime.Now);

            while (_timeLeft.TotalSeconds > 0)
            {
                _timeLeft = _freeStuffModule.RemainingToOpenTime(type, _sharedTime.Now);
                _stringBuilder.Length = 0;
                // Chooses the format by the hour component: 2 h 0 min 9 s reads "2h 0m 9s", while
                // 59 min 59 s reads "59m 59s".
                if (_timeLeft.Hours > 0)
                {
                    _stringBuilder.ConcatFormat(timeFormatNoTextHours, _timeLeft.Hours, _timeLeft.Minutes, _timeLeft.Seconds);
                }
                else
                {
                    _stringBuilder.ConcatFormat(timeFormatNoText, _timeLeft.Minutes, _timeLeft.Seconds);
                }

                Price.SetText(_stringBuilder);

                // One tick per second; each pass reads the cooldown afresh from the shared time
                // rather than counting down locally.
                yield return _timerUpdateStep;
            }

            _stringBuilder.Length = 0;

            // Shows the watch-ad prompt while the daily reward is spent, otherwise the free label,
            // and lowers the blocker.
            if (_freeStuffModule.IsOnDailyCooldown(type, _sharedTime.Now))
            {
                _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color> <sprite=\"freeStaff\" name=\"TV-Icon\">", _loc.Get("WhatchAd"));
            }
            else
            {
                _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _loc.Get("free"));
            }

            Price.SetText(_stringBuilder);
            _blocker.SetActiveFast(false);
        }

        private IEnumerator DailyCooldownCoroutine()
        {
            // Sleeps in real time until the current day ends, then reopens the free claim.
            _timeLeft = TimeSpan.FromTicks(_playerIdentity.TimeUntilDayEnds);

            yield return new WaitForSecondsRealtime((float)_timeLeft.TotalSeconds);

            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _loc.Get("free"));
            Price.SetText(_stringBuilder);
            // The ad countdown runs on _updateProvider, so it is stopped by its handle, and the
            // blocker is lowered, as the free crystals can be claimed again.
            StopAllCoroutines();
            StopCooldown(_updateProvider, _adsCooldown);
            _blocker.SetActiveFast(false);
        }

        private void OnDestroy()
        {
            // Unsubscribes the handlers the base Awake added, so later events do not refresh a
            // destroyed card.
            _purchaser.OnProductsLoaded -= UpdatePrice;
            _loc.OnChangeLocale -= UpdateView;
            StopAllCoroutines();
            StopCooldown(_updateProvider, _dailyCooldown);
            StopCooldown(_updateProvider, _adsCooldown);
        }
    }
}
