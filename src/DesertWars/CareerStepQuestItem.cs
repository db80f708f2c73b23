/*
 * Draws one quest row inside a career step card: its localized description, its rewards, progress
 * as completed over required, and a status of in progress, claimable or received. Init pulls the
 * quest's state from the quests module each time, so the row only changes when Init runs again.
 * Claiming a finished quest sends the claim command and shows the reward popup. When the popup
 * calls back, the row and its parent step are both re-initialised so the step's own claim button
 * can update.
 */
using System.Linq;
using System.Text;
using LordaraLib.Localization;
using LordaraLib.ModulesClient;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DesertWars
{
    public class CareerStepQuestItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _questName, _questProgress, _questReward, _questStatus;
        
        [SerializeField] private Image _claimButtonFrame, _claimButtonBg;
        [SerializeField] private Button _claimButton;

        [SerializeField] private TextMeshProUGUI _cardAmount;
        [SerializeField] private Image _cardIcon, _cardRarity, _cardFrameRarity;
        
        [SerializeField] private GameObject _cardReward;
        [SerializeField] private GameObject _moneyReward;
        
        [Header("State colors")]
        [SerializeField] private Image _hasRevenueMark;
        [SerializeField] private Color _inProgress, _claimedColor, _defaultColor, _completed, _claimButtonBgColor;
        
        [SerializeField] private GameObject _claimed;
        
        [SerializeField] private Image _progressFrame;
        
        [Dependency] private LocalizationData _loc;
        [Dependency] private Definitions _definitions;
        [Dependency] private DesertWarsQuestsModule _questsModule;
        [Dependency] private SpritesDatabase _spritesDatabase;
        [Dependency] private Rarity _rarity;
        [Dependency] private Gui _gui;
        
        private bool _isCurrentStep;
        
        /// <summary>
        /// Fetched anew on each Init; RevenueReady and RevenueUsed read it, so they reflect the
        /// module only as of the last Init.
        /// </summary>
        public S.QuestState QuestState { get; set; }

        public QuestDef QuestDef { get; set; }

        private CareerStepItem _careerStep;

        private StringBuilder _stringBuilder = new StringBuilder();

        private void Awake()
        {
            // Fills the [Dependency] fields before the parent step calls Init on this clone.
            UnityDI.ContainerHolder.Container.BuildUp(this);
            
            _claimButton.onClick.AddListener(Claim);
        }

        public void Init(CareerStepItem parent, QuestDef def, bool isCurrentStep)
        {
            QuestState = _questsModule.GetQuestStateCopy(def.Id);
            QuestDef = def;
            _isCurrentStep = isCurrentStep;
            _careerStep = parent;
            
            _questName.SetText(QuestScreen.GetLocalizedQuestDescription(def, QuestState, _loc));
            
            // Both reward groups and the received mark start hidden; SetReward and the status
            // branch below turn on only what applies.
            _cardReward.SetActiveFast(false);
            _moneyReward.SetActiveFast(false);
            
            _claimed.SetActiveFast(false);
            _stringBuilder.Length = 0;
            var rewardDef = _definitions.ChestsRewardDefDict[def.RevenueId];
            SetReward(rewardDef);
            // SetReward clears the builder, so for a tokens reward this sets an empty reward
            // label, while for money types it repeats the text SetReward already wrote.
            _questReward.SetText(_stringBuilder);

            // A second reward is laid over the first: tokens first and ingame second shows the
            // card and the soft-money text; two money rewards leave only the second one's text.
            if (!string.IsNullOrEmpty(def.RevenueId2))
            {
                rewardDef = _definitions.ChestsRewardDefDict[def.RevenueId2];
                SetReward(rewardDef);
            }


            _stringBuilder.Length = 0;
            // For example, 3 of 5 done shows 3/5.
            _stringBuilder.ConcatFormat("{0}/{1}", QuestState.Completed, def.Amount);
            _questProgress.SetText(_stringBuilder);
            

            _stringBuilder.Length = 0;
            // Ready means Completed has reached Amount; received rows take the claimed colour
            // everywhere and show the claimed mark, claimable rows the completed colour.
            if (RevenueReady)
            {
                if (RevenueUsed)
                {
                    _stringBuilder.Append(_loc.Get("Recieved"));
                    _progressFrame.color = _claimedColor;
                    _questName.color = _claimedColor;
                    _questProgress.color = _claimedColor;
                    _questStatus.color = _claimedColor;
                    _claimed.SetActive(true);
                    _claimButtonBg.color = _claimedColor;
                    _claimButtonFrame.color = _claimedColor;
                }
                else
                {
                    _stringBuilder.Append(_loc.Get("Claim"));
                    _progressFrame.color = _completed;
                    _questName.color = _completed;
                    _questProgress.color = _completed;
                    _questStatus.color = _completed;
                    _claimButtonBg.color = _completed;
                    _claimButtonFrame.color = _completed;
                }
                
                _questStatus.SetText(_stringBuilder);
            }
            else
            {
                _stringBuilder.Length = 0;
                _stringBuilder.Append(_loc.Get("Claim"));
                _questStatus.SetText(_stringBuilder);
                
                // An unfinished quest in the current step keeps the default colour, in other steps
                // the in-progress colour; the Claim status label always uses the in-progress
                // colour.
                _progressFrame.color = !isCurrentStep ? _inProgress : _defaultColor;
                _questName.color = !isCurrentStep ? _inProgress : _defaultColor;
                _questProgress.color = !isCurrentStep ? _inProgress : _defaultColor;
                _questStatus.color = _inProgress;
                _claimButtonBg.color = _claimButtonBgColor;
                _claimButtonFrame.color = _inProgress;
            }

            // The revenue mark shows only on a finished, unclaimed quest.
            _hasRevenueMark.gameObject.SetActive(RevenueReady && !RevenueUsed);
        }
        
        /// <summary>
        /// Adds one reward to the row. Money types write a sprite tag and amount into the reward
        /// label and show the money group. Tokens show the card group with the amount and the car
        /// or weapon's icon and rarity colours. Any other type changes nothing.
        /// </summary>
        private void SetReward(ChestsRewardDef rewardDef)
        {
            _stringBuilder.Length = 0;
            switch (rewardDef.ItemType)
            {
                case "real":
                    _stringBuilder.ConcatFormat("<sprite name=money_hard> {0}", rewardDef.Amount);
                    _questReward.SetText(_stringBuilder);
                    _moneyReward.SetActiveFast(true);                
                    break;
                case "ingame":
                    _stringBuilder.ConcatFormat("<sprite name=money_soft> {0}", rewardDef.Amount);
                    _questReward.SetText(_stringBuilder);
                    _moneyReward.SetActiveFast(true);
                    break;
                case "chestMoney":
                    _stringBuilder.ConcatFormat("<sprite name=money_chest> {0}", rewardDef.Amount);
                    _questReward.SetText(_stringBuilder);
                    _moneyReward.SetActiveFast(true);
                    break;
                case "tokens":
                    _cardReward.SetActiveFast(true);
                    _cardAmount.text = "x" + rewardDef.Amount;
                    
                    BaseItem itemDef = _definitions.CarDefs.FirstOrDefault(c => c.Id == rewardDef.ItemId);
                    if (itemDef == null)
                    {
                        itemDef = _definitions.WeaponDefs.FirstOrDefault(w => w.Id == rewardDef.ItemId);
                    }
                    
                    var icon = _spritesDatabase.GetSprite(itemDef.Icon);
                    _cardIcon.sprite = icon;                
                    _cardRarity.color = _rarity.GetRarity(itemDef.Rarity).ColorWithAlpha;
                    _cardFrameRarity.color = _rarity.GetRarity(itemDef.Rarity).Color;
                    break;
            }
        }


        private void Claim()
        {
            // Nothing is sent until the quest is finished and its reward still unclaimed.
            if (!RevenueReady) return;
            if (RevenueUsed) return;
            
            var rewardDefs = SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(QuestDef.Id, false);

            var popup = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.popup_quest_reward);
            popup.SetRewards(rewardDefs, () =>
            {
                // Re-running Init picks up the state after the claim, and UpdateItem refreshes the
                // step so its claimability and particles follow.
                Init(_careerStep, QuestDef, _isCurrentStep);
                _careerStep.UpdateItem();
            });

            // Recorded as soon as the popup opens, not when it calls back.
            GameStatistics.OnCareerQuestClaimed(QuestDef.Id);
        }

        private bool RevenueReady => QuestState.Completed >= QuestDef.Amount;
        private bool RevenueUsed => QuestState.RevenueUsed;

        [ContextMenu(nameof(DebugIncrease))]
        public void DebugIncrease()
        {
            // Context-menu helper: adds one to the quest's progress through the debug command and
            // redraws the row.
            SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(QuestDef.Id, 1);
            Init(_careerStep, QuestDef, _isCurrentStep);
        }
    }
}
