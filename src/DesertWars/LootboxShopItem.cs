/*
 * Drives a loot box card in the premium shop: either a paid box bought with hard currency after a
 * confirmation dialog, or a free box claimed once a day or by watching an ad. The Def setter fills
 * the texts, and UpdatePrice(index) then shows the paid price or hands the free card to
 * CheckCooldowns. CheckCooldowns sets the label and blocker and starts countdowns on
 * _updateProvider. A claim tries the daily reward first, then the ad reward, and each success
 * plays the chest animation and restarts a countdown. Both countdowns write the same _timeLeft,
 * _stringBuilder and Price label, and OnDestroy stops them by their stored handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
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
    public class LootboxShopItem : PremiumShopItemBase
    {
        [Dependency]
        protected LocalizationData _loc;

        [Dependency]
        private ChestSlotsModule _chestSlotsModule;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private MoneyModule _moneyModule;

        [Dependency]
        private AdsManager _ads;

        [Dependency]
        private PlayerIdentity _playerIdentity;

        [Dependency]
        private FreeStuffModule _freeStuffModule;

        [Dependency]
        private SharedTime _sharedTime;

        [Dependency]
        private UpdateProvider _updateProvider;

        [Dependency]
        private ChestAnimator _chestAnimator;

        [Dependency]
        private DialogUtils _dialogUtils;

        [Dependency]
        private GameStatisticsModule _gameStatisticsModule;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private LootboxProbability _lootboxProbability;

        /// <summary>
        /// Raised over the card while neither free reward can be claimed; lowered when one is
        /// available or the card is paid.
        /// </summary>
        [SerializeField]
        private GameObject _blocker;

        [SerializeField]
        protected TextMeshProUGUI Description;

        /// <summary>
        /// Set in the inspector; when true, UpdatePrice shows the free daily and ad flow instead of
        /// a hard-currency price.
        /// </summary>
        [SerializeField]
        protected bool _isFree;

        /// <summary>
        /// Remaining time of the running countdown; Awake seeds it with the time left in the
        /// current day, and each countdown overwrites it.
        /// </summary>
        private TimeSpan _timeLeft;

        private StringBuilder _stringBuilder = new StringBuilder(); //сборрка конечговой строчки

        /// <summary>
        /// One wait object reused by every one-second tick of the ad countdown.
        /// </summary>
        private WaitForSeconds _timerUpdateStep = new WaitForSeconds(1f);

        private ChestDef _def;

        /// <summary>
        /// The countdowns running on _updateProvider, so a new one replaces the old and they stop
        /// with this card.
        /// </summary>
        private Coroutine _dailyCooldown;

        private Coroutine _adsCooldown;

        /// <summary>
        /// Rich-text format taking hours, minutes and seconds as {0}, {1} and {2}; used while the
        /// hour component is above zero.
        /// </summary>
        private string timeFormatNoTextHours = "<color=#009EC8FF>{0}</color><size=90%>h " + "<color=#009EC8FF>{1}</color><size=90%>m</size> " + "<color=#009EC8FF>{2}</color><size=90%>s</size>";

        /// <summary>
        /// Minutes and seconds only, used once the hour component of the remaining time is zero.
        /// </summary>
        private string timeFormatNoText = "<color=#009EC8FF>{0}</color><size=90%>m</size> " + "<color=#009EC8FF>{1}</color><size=90%>s</size>";

        /// <summary>
        /// Write-only; refreshes the name and description but not the price or icon, which come
        /// from a later UpdatePrice(index) call.
        /// </summary>
        public ChestDef Def
        {
            set
            {
                _def = value;
                UpdateView();
            }
        }

        private void Awake()
        {
            // Fills every [Dependency] field from the container; those fields are null until this
            // runs.
            ContainerHolder.Container.BuildUp(this);

            // A locale switch re-runs UpdateView so the name and description follow the new
            // language; OnDestroy removes the handler.
            _loc.OnChangeLocale += UpdateView;

            _bestOffer.SetActive(false);

            // The true argument includes inactive child buttons, so buttons shown later also play
            // the click sound.
            foreach (var btn in GetComponentsInChildren<Button>(true))
            {
                btn.onClick.AddListener(() =>
                {
                    MasterAudio.PlaySound("UiClick");
                });
            }

            _timeLeft = TimeSpan.FromTicks(_playerIdentity.TimeUntilDayEnds);
        }

        private void UpdateView()
        {
            if (_def == null)
            {
                return;
            }

            // StringCache.builder is shared, so its length is reset before each text; SetText
            // takes the builder directly.
            StringCache.builder.Length = 0;
            StringCache.builder.Append(_loc.Get(_def.Name));
            Name.SetText(StringCache.builder);

            StringCache.builder.Length = 0;
            // The description key is the name key with "_description" appended, so a name key K
            // reads its text from K_description.
            StringCache.builder.Append(_loc.Get(_def.Name + "_description"));
            Description.SetText(StringCache.builder);
        }

        /// <summary>
        /// Chooses between the free and paid presentation; returns without change while no def or
        /// no Price label is set.
        /// </summary>
        public void UpdatePrice(int index)
        {
            if (_def == null)
            {
                return;
            }

            if (Price == null)
            {
                return;
            }

            if (_isFree)
            {
                // The free card shows no price; CheckCooldowns writes the label and blocker state
                // from the cooldowns.
                IsFree = true;
                CheckCooldowns();
                return;
            }

            // The icon sprite name is "chest_0" followed by the index, so index 2 loads
            // "chest_02".
            Icon.sprite = _spritesDatabase.GetSprite("chest_0" + index);
            IsFree = false;
            // The price is the def's immediate-open cost in hard currency, followed by the money
            // sprite.
            Price.text = string.Format("<color=#74E3E8FF>{0}</color> <sprite name=\"money_hard\">", _def.ImmediatelyOpenCost.ToString());
            _blocker.SetActiveFast(false);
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

            // The click is recorded, with the screen the shop was opened from and the session
            // count, before the dialog appears, so a cancelled purchase is still counted.
            GameStatistics.OnShopItemClick(_def.Id, PremiumShopScreen.CameFrom, _gameStatisticsModule.GetTotalSessions());

            // The purchase happens only in the confirm callback; the dialog shows the localized
            // name and the current price text.
            _dialogUtils.ConfirmIngamePurchase(_loc.Get(_def.Name),Price.text, () =>
            {
                var chests = SharedLogicCommand.DesertWarsChestModule.BuyChestByTag(_def.Tag);
                // A null result means no chest was bought, so nothing is animated.
                if (chests == null)
                {
                    return;
                }
                // The def's rarity number is cast straight to ChestType, so their values must line
                // up.
                _chestAnimator.ShowChest((ChestType)_def.ChestRarity, _def, chests);
            });
        }

        public void OnClickInfo()
        {
            _lootboxProbability.ShowInfo(_def.Tag, _def.Name);
        }

        /// <summary>
        /// Tries the daily reward first; only when none is given does it fall back to the ad
        /// reward.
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

        /// <summary>
        /// Puts the free card in one of three states. If the daily reward is ready, it shows the
        /// free label. Otherwise the daily countdown starts, and the card shows either the watch-ad
        /// prompt or the ad countdown with the blocker raised.
        /// </summary>
        private void CheckCooldowns()
        {
            if (!_freeStuffModule.IsOnDailyCooldown(CooldownTypes.Chest, _sharedTime.Now))
            {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color>", _loc.Get("free"));
                _blocker.SetActiveFast(false);
                return;
            }

            // This coroutine is started on _updateProvider, so StopAllCoroutines on this widget
            // does not stop it; the handle does.
            _dailyCooldown = RestartCooldown(_updateProvider, _dailyCooldown, DailyCooldownCoroutine()); //показать время

            if (!_freeStuffModule.IsOnAdsCooldown(CooldownTypes.Chest, _sharedTime.Now))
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

        private bool TryRecieveAdsReward()
        {
            // While the ad cooldown runs, the blocker goes up and no ad is requested.
            if (_freeStuffModule.IsOnAdsCooldown(CooldownTypes.Chest, _sharedTime.Now))
            {
                _blocker.SetActiveFast(true);
                return false;
            }

            // The chest is granted only from the callback passed to ShowAd; the true result means
            // an ad was requested, not that a chest was given.
            _ads.ShowAd(RecieveAdsChest);

            return true;
        }

        /// <summary>
        /// Grants the ad chest by tag; a null result leaves the card as it is.
        /// </summary>
        private void RecieveAdsChest()
        {
            var chest = SharedLogicCommand.FreeStuffModule.GiveAdsChestToPlayer(_def.Tag);

            if (chest == null)
            {
                return;
            }

            _chestAnimator.ShowChest(ChestType.Ad, _def, chest);

            // Starts the ad countdown for the new cooldown and raises the blocker until it ends.
            _adsCooldown = RestartCooldown(_updateProvider, _adsCooldown, AdsCooldownCoroutine());
            _blocker.SetActiveFast(true);

            // Logs the watched video under the name of the screen on top.
            GameStatistics.OnVideoWatched(_gui.TopScreen.name, "FreeChest", _def.Tag);
        }

        private bool TryRecieveDailyReward()
        {

            // The grant call alone decides whether today's chest is still available; a null chest
            // sends the click on to the ad path.
            var chest = SharedLogicCommand.FreeStuffModule.GiveDailyChestToPlayer(_def.Tag);

            if (chest == null)
            {
                return false;
            }

            // The blocker is raised only once the reward is given; a refused one leaves it to the
            // ad path.
            _blocker.SetActiveFast(true);

            // The daily chest plays the same ChestType.Ad animation as the ad chest.
            _chestAnimator.ShowChest(ChestType.Ad, _def, chest);

            // CheckCooldowns already starts a daily countdown, so this one replaces it.
            CheckCooldowns();
            _dailyCooldown = RestartCooldown(_updateProvider, _dailyCooldown, DailyCooldownCoroutine());

            return true;
        }

        private IEnumerator AdsCooldownCoroutine()
        {
            var type = CooldownTypes.Chest;

            _timeLeft = _freeStuffModule.RemainingToOpenTime(type, _sharedTime.Now);

            // The loop tests the value from the previous pass, so when the remaining time reaches
            // zero the label shows 0m 0s for one more second before the loop ends.
            while (_timeLeft.TotalSeconds > 0)
            {
                _timeLeft = _freeStuffModule.RemainingToOpenTime(type, _sharedTime.Now);
                _stringBuilder.Length = 0;
                // Hours, Minutes and Seconds are the components of the span. 1 h 5 min 3 s uses
                // the hours format and reads "1h 5m 3s", while 4 min 7 s uses the shorter "4m 7s".
                if (_timeLeft.Hours > 0)
                {
                    _stringBuilder.ConcatFormat(timeFormatNoTextHours, _timeLeft.Hours, _timeLeft.Minutes, _timeLeft.Seconds);
                }
                else
                {
                    _stringBuilder.ConcatFormat(timeFormatNoText, _timeLeft.Minutes, _timeLeft.Seconds);
                }

                Price.SetText(_stringBuilder);

                yield return _timerUpdateStep;
            }

            _stringBuilder.Length = 0;

            // When the ad cooldown ends, the watch-ad prompt appears while the daily reward is
            // still used, otherwise the free label, and the blocker is lowered.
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
            // Waits out the rest of the current day; with three hours left that is 10800 seconds.
            _timeLeft = TimeSpan.FromTicks(_playerIdentity.TimeUntilDayEnds);

            // This is a real-time wait, so a changed Time.timeScale does not stretch or shorten
            // it.
            yield return new WaitForSecondsRealtime((float)_timeLeft.TotalSeconds);

            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _loc.Get("free"));
            Price.SetText(_stringBuilder);
            // Also stops this widget's own coroutines and the ad countdown on _updateProvider, and
            // lowers the blocker, as the free box can be claimed again.
            StopAllCoroutines();
            StopCooldown(_updateProvider, _adsCooldown);
            _blocker.SetActiveFast(false);
        }

        private void OnDestroy()
        {
            // Removes the locale handler so a destroyed card is no longer refreshed, then ends
            // both countdowns.
            _loc.OnChangeLocale -= UpdateView;
            StopAllCoroutines();
            StopCooldown(_updateProvider, _dailyCooldown);
            StopCooldown(_updateProvider, _adsCooldown);
        }
    }
}
