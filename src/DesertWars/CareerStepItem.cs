/*
 * Draws one career step card: its name, its money reward and optional card reward, its quests, and
 * whether its reward can be claimed now. Init reads everything from the quests module and
 * definitions each time it runs, so UpdateItem just repeats it with the stored page and
 * definition. Quest rows are created on the first Init and re-initialised on later ones. Claiming
 * sends the claim command and shows the reward popup. Control then returns to
 * CareerPage.OnStepComplete when the popup calls back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LordaraLib.ModulesClient;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Localization;
using LordaraLib.SharedLogicClient;
using UnityDI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DesertWars
{
    public class CareerStepItem : MonoBehaviour
    {
        [SerializeField] private RectTransform _questsContainer;
        [SerializeField] private CareerStepQuestItem _questPrefab;
        [SerializeField] private TextMeshProUGUI _stepName, _stepReward, _hint;
        [SerializeField] private Button _claimButton;
        [SerializeField] private GameObject _claimIndicator;

        [SerializeField] private GameObject _canClaimObj;
        [SerializeField] private GameObject _canNotClaimObj;
        [SerializeField] private GameObject _grayout;
        
        [SerializeField] private TextMeshProUGUI _cardAmount;
        [SerializeField] private Image _cardIcon, _cardRarity, _cardFrameRarity;
        
        [SerializeField] private Image _currentStep, _currentStepArrow;
        [SerializeField] private Color _currentColor, _defaultColor, _defaultArrowColor, _currentStepArrowColor, _noColor;
        
        [SerializeField] private GameObject _cardReward;
        [SerializeField] private Image _onNewStep;
        
        [SerializeField] private ParticleSystem[] _particles;

        [Dependency] private LocalizationData _loc;
        [Dependency] private Definitions _definitions;
        [Dependency] private LordaraLib.SharedLogic.Modules.DesertWarsQuestsModule _questModule;
        [Dependency] private SpritesDatabase _spritesDatabase;
        [Dependency] private Rarity _rarity;
        [Dependency] private Gui _gui;
        
        private CareerPage _careerPage;

        private bool _isCurrentStep;
        private bool _canClaimStep;
        /// <summary>
        /// Null until the module has a state for this step; Init draws a null state the same as a
        /// claimed one.
        /// </summary>
        private S.CareerStepState CareerStepState { get; set; }
        private List<CareerStepQuestItem> _questItems = new List<CareerStepQuestItem>();
        private StringBuilder _stringBuilder = new StringBuilder();

        public CareerStepDef CareerStepDef { get; set; }

        public RectTransform Rect => GetComponent<RectTransform>();

        private void Awake()
        {
            // Fills the [Dependency] fields before any Init, which CareerPage calls right after
            // instantiating.
            UnityDI.ContainerHolder.Container.BuildUp(this);

            _claimButton.onClick.AddListener(Claim);
            
            // Particles start stopped; Init turns them on only for a step that can be claimed.
            HideParticles();
        }

        public void UpdateItem()
        {
            Init(_careerPage, CareerStepDef);
        }

        public void Init(CareerPage parent, CareerStepDef def)
        {
            _careerPage = parent;
            // _isCurrentStep is also handed to each quest row, which colours its text by it.
            _isCurrentStep = _questModule.GetCurrentCareerStepId() == def.Id;
            _canClaimStep = _questModule.CanClaimStepReward(def.Id);
            CareerStepState = _questModule.CareerStepsStates().FirstOrDefault(s => s.Id == def.Id);
            CareerStepDef = def;
            // The one builder is cleared before each text it builds.
            _stringBuilder.Length = 0;
            _stringBuilder.Append(_loc.Get(def.Name));
            _stepName.SetText(_stringBuilder);
            _stepName.color = _questModule.GetCurrentCareerStepId() == def.Id  ? _currentColor : _defaultColor;
            var reward1def = _definitions.ChestsRewardDefDict[def.RewardId];

            _stringBuilder.Length = 0;
            // Only these three item types produce reward text; any other type leaves the reward
            // label empty.
            switch (reward1def.ItemType)
            {
                case "ingame":
                    _stringBuilder.ConcatFormat("<sprite name=money_soft> {0}", reward1def.Amount);
                    break;
                case "real":
                    _stringBuilder.ConcatFormat("<sprite name=money_hard> {0}", reward1def.Amount);
                    break;
                case "chestMoney":
                    _stringBuilder.ConcatFormat("<sprite name=money_chest> {0}", reward1def.Amount);
                    break;
            }
            _stepReward.SetText(_stringBuilder);

            _cardReward.SetActiveFast(!string.IsNullOrEmpty(def.RewardId2));
            if (!string.IsNullOrEmpty(def.RewardId2))
            {
                var reward2def = _definitions.ChestsRewardDefDict[def.RewardId2];
                _stringBuilder.Length = 0;
                _stringBuilder.ConcatFormat("x{0}", reward2def.Amount);
                _cardAmount.SetText(_stringBuilder);

                // The second reward's item id is looked up among cars first and then weapons; its
                // icon and rarity colours come from whichever matches.
                BaseItem itemDef = _definitions.CarDefs.FirstOrDefault(c => c.Id == reward2def.ItemId);
                if (itemDef == null)
                {
                    itemDef = _definitions.WeaponDefs.FirstOrDefault(w => w.Id == reward2def.ItemId);
                }
                
                var icon = _spritesDatabase.GetSprite(itemDef.Icon);
                _cardIcon.sprite = icon;                
                _cardRarity.color = _rarity.GetRarity(itemDef.Rarity).ColorWithAlpha;
                _cardFrameRarity.color = _rarity.GetRarity(itemDef.Rarity).Color;
            }
            
                
            _stringBuilder.Length = 0;


            if (CareerStepState != null)
            {
                
                // Claimed steps and steps with no state look the same: claim object and indicator
                // hidden, can-not-claim object, grayout and hint shown, particles stopped.
                if (CareerStepState.Claimed)
                {
                    _canClaimObj.SetActiveFast(false);
                    _claimIndicator.SetActiveFast(false);
                    _canNotClaimObj.SetActiveFast(true);
                    _grayout.SetActiveFast(true);
                    _hint.gameObject.SetActiveFast(true);
                    
                    HideParticles();
                }
                else
                {
                    // For an unclaimed step every element follows CanClaimStepReward, so a step
                    // the module will not let be claimed yet shows the can-not-claim object,
                    // grayout and hint.
                    _canClaimObj.SetActiveFast(_canClaimStep);
                    _claimIndicator.SetActiveFast(_canClaimStep);
                    _canNotClaimObj.SetActiveFast(!_canClaimStep);
                    _grayout.SetActiveFast(!_canClaimStep);
                    _hint.gameObject.SetActiveFast(!_canClaimStep);

                    if (_canClaimStep)
                    {
                        ShowParticles();
                    }
                    else
                    {
                        HideParticles();
                    }
                }
            }
            else
            {
                _canClaimObj.SetActiveFast(false);
                _claimIndicator.SetActiveFast(false);
                _canNotClaimObj.SetActiveFast(true);
                _grayout.SetActiveFast(true);
                _hint.gameObject.SetActiveFast(true);
                
                HideParticles();
            }
            
            // Quest rows are built only while the list is empty, which is the first Init. The
            // prefab is switched on during cloning so clones start active, then off again. Empty
            // Quest1..3 ids are skipped, so a step has zero to three rows.
            if (_questItems.Count == 0)
            {
                _questPrefab.gameObject.SetActive(true);
                
                if (!string.IsNullOrEmpty(def.Quest1)) CreateQuestItem(def.Quest1);
                if (!string.IsNullOrEmpty(def.Quest2)) CreateQuestItem(def.Quest2);
                if (!string.IsNullOrEmpty(def.Quest3)) CreateQuestItem(def.Quest3);
            
                _questPrefab.gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < _questItems.Count; i++)
                {
                    // Later calls keep the rows and re-run their Init with the stored QuestDef, so
                    // their progress and current-step colours follow the module.
                    _questItems[i].Init(this, _questItems[i].QuestDef, _isCurrentStep);
                }
            }
            
            _currentStep.color = !_isCurrentStep ? _defaultColor : _currentColor;
            _currentStepArrow.color = !_isCurrentStep ? _defaultArrowColor : _currentStepArrowColor;
            
            // Every refresh hides the new-step highlight; only OnTransitionFinished turns it back
            // on, after the page's slide.
            _onNewStep.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _claimButton.onClick.RemoveAllListeners();
        }
        
        private void CreateQuestItem(string id)
        {
            if (!_definitions.QuestDefDict.ContainsKey(id))
            {
                // A missing quest id is logged before the lookup below uses it.
                Debug.LogError(id);
            }

            var def = _definitions.QuestDefDict[id];
            var item = Instantiate(_questPrefab, _questsContainer, false);
            item.Init(this, def, _isCurrentStep);
            _questItems.Add(item);
        }
        
        private void Claim()
        {
            // Guards against a claimed step and against a step the module does not allow yet, so a
            // repeated click sends no second command.
            if (CareerStepState.Claimed) return;
            if (!_questModule.CanClaimStepReward(CareerStepDef.Id)) return;
            
            // The claim command returns the reward definitions that the popup displays.
            var rewardDefs = SharedLogicCommand.DesertWarsQuestsModule.ClaimStepReward(CareerStepDef.Id);

            var popup = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.popup_quest_reward);
            // The page slide begins only once the popup invokes this callback.
            popup.SetRewards(rewardDefs, () => _careerPage.OnStepComplete());
        }

        public void OnTransitionFinished()
        {
            // Called by CareerPage on the card at index 1 once the row's slide ends, marking it as
            // the newly reached step.
            _onNewStep.gameObject.SetActive(true);
        }

        public void ShowParticles()
        {
            foreach (var ps in _particles)
            {
                ps.gameObject.SetActiveFast(true);
                ps.Play();
            }
        }

        public void HideParticles()
        {
            foreach (var ps in _particles)
            {
                // Each system is stopped before its object is switched off.
                ps.Stop();
                ps.gameObject.SetActiveFast(false);
            }
        }
    }
}
