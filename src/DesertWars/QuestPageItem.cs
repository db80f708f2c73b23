/*
 * Drives one quest row, filled by Init from a quest definition and a copy of its state fetched
 * from the quest module. Init sets the name, description, rewards and progress and wires the
 * claim, double-claim and reroll buttons. While the row is enabled, the module's time-update and
 * per-quest increment events refresh its progress. Every frame, Update works out the remaining
 * cooldown from the definition and the state's timestamp and swaps the active and inactive
 * containers. Claiming opens the reward popup, and the double claim first plays a rewarded ad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.Localization;
using S;
using LordaraLib.SharedLogic.Common;
using TMPro;
using UnityDI;
using LordaraLib.ServerClientUtils;
using LordaraLib.UI;
using LordaraLib.Chests;
using LordaraLib.Purchasing.Screens;
using LordaraLib.SharedLogicClient;
using LordaraLib.SharedModules;
using UnityEngine.Events;

namespace DesertWars
{
    public class QuestPageItem : MonoBehaviour
    {
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private DesertWarsQuestsModule _questModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private Gui _gui;
        [Dependency] private Dictionary<string,ChestsRewardDef> _chestsRewardDefsDict;
        [Dependency] private AdsManager _ads;
        [Dependency] private CarsModule _carsModule;
        [Header("State containers")]
        [SerializeField] private GameObject _activeState;
        [SerializeField] private GameObject _inActiveState;
        public QuestState QuestState { get; set; }
        public QuestDef QuestDef { get; set; }
        
        [Header("Quest details")]
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _progress;
        [SerializeField] private Color _notStarted;
        [SerializeField] private Color _inProgress;
        [SerializeField] private Color _inProgressBackground;
        [SerializeField] private Color _inProgressBackgroundLight;
        [SerializeField] private Color _completed;
        [SerializeField] private Color _completedBackground;

        [Header("Buttons")]
        [SerializeField] private Button _getRevenueButton;
        [SerializeField] private Button _getRevenueX2Button;
        [SerializeField] private Button _rerollButton;
        
        [Header("Cooldown")]
        [SerializeField] private GameObject _cooldownLocker;
        [SerializeField] private TextMeshProUGUI _cooldownText;
        [SerializeField] private TextMeshProUGUI _cooldownAdsButtonText;
        [SerializeField] private Button _adsButton;
        /// <summary>
        /// Threshold for the ad speed-up: the ad button shows only while more than this many
        /// minutes remain, and the same number is put into the speed-up button label.
        /// </summary>
        private const int _minimalCooldownMinutes = 30;

        [Header("Rewards details")]
        [SerializeField] private Image _selectedMark;
        [SerializeField] private Image _hasRevenueMark;
        [SerializeField] private Image _progressContainer;
        [SerializeField] private Image _progressBackground;
        [SerializeField] private Image _rewardsBackground;
        [SerializeField] private TextMeshProUGUI[] _rewards;
        /// <summary>
        /// Reused buffer; each user resets Length to 0 before writing.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();

        private void OnEnable()
        {
            // Injection happens on the first enable only; when an active prefab is created with
            // Instantiate this runs before Init, so Init can use the injected module.
            if (_questModule == null)
            {
                ContainerHolder.Container.BuildUp(this);
            }
            _questModule.OnTimeUpdated.Subscribe(UpdateProgress);
            _questModule.OnQuestCompletedIncrement.Subscribe(OnQuestCompletedIncrement);
        }
        
        private void OnDisable()
        {
            if (_questModule != null)
            {
                _questModule.OnTimeUpdated.Unsubscribe(UpdateProgress);
                _questModule.OnQuestCompletedIncrement.Unsubscribe(OnQuestCompletedIncrement);
            }
        }

        private void Update()
        {
            TimeSpan cooldown = GetCooldown();
            
            if (_cooldownLocker != null)
                _cooldownLocker.SetActive(cooldown.Ticks > 0);
            
            if (_adsButton != null)
                _adsButton.gameObject.SetActive(cooldown.Ticks > TimeSpan.FromMinutes(_minimalCooldownMinutes).Ticks);
            
            // A zero or negative remaining time means the cooldown is over, so the active
            // container is shown.
            _activeState.SetActiveFast(cooldown.Ticks <= 0);
            _inActiveState.SetActiveFast(cooldown.Ticks > 0);
            
            _stringBuilder.Length = 0;
            // Only the Hours component is used, so days are dropped: 1 h 5 min 9 s shows as
            // 1:05:09.
            _stringBuilder.ConcatFormat(_localizationData.Get("QuestCooldown"), "\n<size=50>" + $"{cooldown.Hours:D1}:{cooldown.Minutes:D2}:{cooldown.Seconds:D2}" + "</size>");
            if (_cooldownText != null)
                _cooldownText.SetText(_stringBuilder);
        }

        /// <summary>
        /// Remaining cooldown is the definition's CooldownTime in seconds minus the ticks elapsed
        /// since the state's Timestamp, which is thus read as ticks of the shared clock. With
        /// CooldownTime 3600 and 20 minutes elapsed the result is 40 minutes; it goes negative once
        /// the cooldown has passed. Init must have set QuestDef and QuestState first.
        /// </summary>
        public TimeSpan GetCooldown()
        {
            TimeSpan cooldownDef = new TimeSpan(0, 0, 0, QuestDef.CooldownTime);

            TimeSpan elapsed = new TimeSpan(_sharedTime.Now.Ticks - QuestState.Timestamp);
            return cooldownDef - elapsed;
        }

        public void Init(QuestDef def)
        {
            // QuestDef must be set first because UpdateProgress, SetupRevenue and the revenue
            // properties read it.
            QuestDef = def;
            
            UpdateProgress();
            
            QuestState = _questModule.GetQuestStateCopy(QuestDef.Id);

            _name.SetText(QuestScreen.GetLocalizedQuestName(def, QuestState, _localizationData));
            _description.SetText(QuestScreen.GetLocalizedQuestDescription(def, QuestState, _localizationData));
            
            SetupRevenue(QuestDef);
            
            // The cooldown locker applies only to a finished, unclaimed quest that the module also
            // reports as cooling down.
            bool isCooldown = RevenueReady && 
                              !RevenueUsed && 
                              _questModule.IsQuestInCooldown(_sharedTime.Now, def.Id);

            _activeState.SetActive(!isCooldown);
            if (_cooldownLocker != null)
                _cooldownLocker.SetActive(isCooldown);
            if (_cooldownAdsButtonText != null)
            {
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat(_localizationData.Get("speed up_update"),_minimalCooldownMinutes);
                _cooldownAdsButtonText.SetText(StringCache.builder);
            }

            if (_hasRevenueMark != null)
                _hasRevenueMark.gameObject.SetActive(RevenueReady && !RevenueUsed);
            
            SubscribeQuestGetRevenueButton();
            Selected = false;

            if (_rerollButton != null)
            {
                _rerollButton.onClick.AddListener(Reroll);
                // Reroll is offered only for unfinished quests whose class is exactly "Regular".
                _rerollButton.gameObject.SetActive(QuestDef.QuestClass == "Regular" && !RevenueReady);
            }
        }

        /// <summary>
        /// Blanks every text by passing the emptied shared builder. It also hides the reward slots
        /// through their parent objects, both claim buttons and the progress bar, and sets the
        /// light rewards background.
        /// </summary>
        public void SetupCooldownUI()
        {
            StringCache.builder.Length = 0;
            _name.SetText(StringCache.builder);

            _description.SetText(StringCache.builder);
            _progress.SetText(StringCache.builder);
            foreach (var reward in _rewards)
            {
                reward.transform.parent.gameObject.SetActive(false);
                reward.SetText(StringCache.builder);                
            }

            _getRevenueButton.gameObject.SetActive(false);
            _getRevenueX2Button.gameObject.SetActive(false);
            _progressContainer.gameObject.SetActive(false);
            _progressBackground.gameObject.SetActive(false);
            _rewardsBackground.color = _inProgressBackgroundLight;
            _hasRevenueMark.gameObject.SetActive(false);
        }

        /// <summary>
        /// Backed by the selection mark's active flag; with no mark assigned the getter returns
        /// false and the setter does nothing.
        /// </summary>
        public bool Selected
        {
            get
            {
                if (_selectedMark == null)
                {
                    return false;
                }

                return _selectedMark.gameObject.activeSelf;
            }
            set
            {
                if (_selectedMark != null)
                {
                    _selectedMark.gameObject.SetActive(value);
                }
            }
        }
        
        /// <summary>
        /// An unknown RevenueId logs an error and returns before any slot is touched. Otherwise the
        /// first three slots are hidden, so _rewards needs at least three entries. Slot 0 then
        /// shows RevenueId, and slot 1 shows RevenueId2 when that is non-empty. RevenueId2 has no
        /// ContainsKey check, so an unknown id throws KeyNotFoundException.
        /// </summary>
        protected virtual void SetupRevenue(QuestDef questDef)
        {
            if (!_chestsRewardDefsDict.ContainsKey(questDef.RevenueId))
            {
                Debug.LogError("Failed to get revenue ID " + questDef.RevenueId + " for quest " + questDef.Id);
                return;
            }

            _rewards[0].gameObject.SetActive(false);
            _rewards[1].gameObject.SetActive(false);
            _rewards[2].gameObject.SetActive(false);

            ChestsRewardDef chestsRewardDef = _chestsRewardDefsDict[questDef.RevenueId];
            
            SetReward(chestsRewardDef, _rewards[0]);
            if (!String.IsNullOrEmpty(questDef.RevenueId2))
            {
                chestsRewardDef = _chestsRewardDefsDict[questDef.RevenueId2];
                SetReward(chestsRewardDef, _rewards[1]);
                
            }
        }

        /// <summary>
        /// The slot is activated before the switch, so a "tokens" or unrecognised item type leaves
        /// an active slot holding its old text. For "ingame" with Amount 150 the text becomes the
        /// soft-money sprite tag followed by 150.
        /// </summary>
        private void SetReward(ChestsRewardDef rewardDef, TextMeshProUGUI text)
        {
            _stringBuilder.Length = 0;
            text.gameObject.SetActive(true);

            switch (rewardDef.ItemType)
            {
                case "real":
                    _stringBuilder.ConcatFormat("<sprite name=money_hard> {0}", rewardDef.Amount);
                    text.SetText(_stringBuilder);
                    break;
                case "ingame":
                    _stringBuilder.ConcatFormat("<sprite name=money_soft> {0}", rewardDef.Amount);
                    text.SetText(_stringBuilder);
                    break;
                case "chestMoney":
                    _stringBuilder.ConcatFormat("<sprite name=money_chest> {0}", rewardDef.Amount);
                    text.SetText(_stringBuilder);
                    break;
                case "tokens":
                    break;
            }
        }

        /// <summary>
        /// Called from module events and from Init, possibly before injection or before a state
        /// exists, so a missing module or a missing state ends the refresh silently.
        /// </summary>
        private void UpdateProgress()
        {
            if (_questModule == null)
            {
                return;
            }

            QuestState = _questModule.GetQuestStateCopy(QuestDef.Id);
            if (QuestState == null)
            {
                return;
            }
            
            // An unfinished quest gets its progress text. A finished one hides reroll and shows
            // both claim buttons, but the visibility set just below hides them again if the reward
            // was already used.
            if (QuestState.Completed < QuestDef.Amount)
            {
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat(_localizationData.Get("QuestProgress"), Mathf.RoundToInt(QuestState.Completed) + QuestDef.AmountOffset, QuestDef.Amount + QuestDef.AmountOffset);
                _progress.SetText(StringCache.builder);
            }
            else
            {
                if (_rerollButton != null)
                {
                    _rerollButton.gameObject.SetActive(false);
                }

                if (_getRevenueButton != null)
                {
                    _getRevenueButton.gameObject.SetActive(true);
                }
                if (_getRevenueX2Button != null)
                {
                    _getRevenueX2Button.gameObject.SetActive(true);
                }
            }
                
            StringCache.builder.Length = 0;
            // Shown and total counts both add AmountOffset, and Completed is rounded: Completed
            // 2.6, Amount 5 and AmountOffset 1 give 4 of 6.
            StringCache.builder.ConcatFormat(_localizationData.Get("QuestProgress"), Mathf.RoundToInt(QuestState.Completed) + QuestDef.AmountOffset, QuestDef.Amount + QuestDef.AmountOffset);
            _progress.SetText(StringCache.builder);
            
            if (_getRevenueButton != null)
            {
                // In the end the claim buttons stay visible only for a finished quest whose reward
                // is not yet used.
                _getRevenueButton.gameObject.SetActive(RevenueReady && !RevenueUsed);
            }
            else
            {
                Debug.LogError("Congratulations! You've reproduced a rare/legendary bug. Send a message to Alex Morgan");
            }

            if (_getRevenueX2Button != null)
            {
                _getRevenueX2Button.gameObject.SetActive(RevenueReady && !RevenueUsed);
            }
            else
            {
                Debug.LogError("Congratulations! You've reproduced a rare/legendary bug. Send a message to Alex Morgan");
            }

            // With no progress the prefab's colours stay. Otherwise a finished quest gets the
            // completed colours and an unfinished one the in-progress colours, by the same test as
            // RevenueReady.
            if (QuestState.Completed > 0)
            {
                bool isCompleted = QuestState.Completed >= QuestDef.Amount;
                _progressContainer.color = isCompleted ? _completed : _inProgress;
                _progressBackground.color = isCompleted ? _completedBackground : _inProgressBackground;
                _rewardsBackground.color = _inProgressBackgroundLight;
                _name.color = isCompleted ? _completed : _inProgress;
                _description.color = _inProgress;
                _progress.color = isCompleted ? _completed : _inProgress;
            }
        }

        private void SubscribeQuestGetRevenueButton()
        {
            if (_getRevenueButton != null)
            {
                _getRevenueButton.onClick.AddListener(GiveRevenue);
                _getRevenueButton.gameObject.SetActive(RevenueReady && !RevenueUsed);
            }

            if (_getRevenueX2Button != null)
            {
                _getRevenueX2Button.onClick.AddListener(ShowAdForX2);
                _getRevenueX2Button.gameObject.SetActive(RevenueReady && !RevenueUsed);
            }
        }

        private void ShowAdForX2()
        {
            // GiveRevenueX2 runs as the ad callback, so the doubled claim and its popup follow the
            // ad.
            _ads.ShowAd(GiveRevenueX2, "rewardedVideo");
        }

        private void Reroll()
        {
            SharedLogicCommand.DesertWarsQuestsModule.RerollQuest(QuestDef.Id);
        }
        
        protected virtual void GiveRevenueX2()
        {
            // Sends the claim with the doubled flag, records the watched video against the current
            // top screen, then opens the reward popup in doubled mode.
            SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(QuestDef.Id, true);
            GameStatistics.OnVideoWatched(_gui.TopScreen.name, "DoubleReward", QuestDef.Id);
            
            QuestRewardPopupScreen popupScreen = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.QuestRewardPopupScreen, false);
            popupScreen.SetBattleQuestRewards(QuestDef.Id, true);
        }
        
        protected virtual void GiveRevenue()
        {
            // Opens the reward popup in single mode; this method sends no claim command.
            QuestRewardPopupScreen popupScreen = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.QuestRewardPopupScreen, false);
            popupScreen.SetBattleQuestRewards(QuestDef.Id, false);
        }
        
        private void OnDestroy()
        {
            if (_questModule != null)
            {
                _questModule.OnTimeUpdated.Unsubscribe(UpdateProgress);
                _questModule.OnQuestCompletedIncrement.Unsubscribe(OnQuestCompletedIncrement);
            }
        }

        private void OnQuestCompletedIncrement(string id, float counter)
        {
            // A row reacts only to increments for its own quest id and refreshes by fetching the
            // state again.
            if (QuestDef.Id == id)
            {
                UpdateProgress();
            }
        }

        /// <summary>
        /// Both read the QuestState copy last fetched by Init or UpdateProgress, so they can lag
        /// the module until the next refresh.
        /// </summary>
        public bool RevenueReady => QuestState.Completed >= QuestDef.Amount;
        public bool RevenueUsed => QuestState.RevenueUsed;

        [ContextMenu("DebugIncrease")]
        public void DebugIncrease()
        {
            // Adds 2 to this quest's counter through the shared command. The logged Completed
            // comes from the state this row holds, which this method does not refresh.
            SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(QuestState.Id, 2);
            Debug.Log(QuestState.Id + " Completed " + QuestState.Completed);
        }
    }
}
