/*
 * Shows the rewards of a quest or of a reward list in a popup and handles its closing. One of the
 * SetRewards overloads or SetBattleQuestRewards fills the reward slots through SetReward, which
 * writes one shared StringBuilder into the amount or item widgets. Closing through any of the
 * three close buttons hides the popup, claims the quest reward when a quest was set and can still
 * be claimed, and runs a pending completion callback. The double button instead hides the popup
 * and plays a rewarded ad; the ad's callback claims the doubled reward and reopens the popup in
 * doubled mode.
 */
using System.Collections.Generic;
using System.Text;
using DarkTonic.MasterAudio;
using DG.Tweening;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using S = DesertWars.Shared;

namespace DesertWars
{
    public class QuestRewardPopupScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private AdsManager _ads;
        
        [Dependency] private DefinitionsContainer _definitions;
        [Dependency] private SpritesDatabase _spritesDatabase;
        [Dependency] private Rarity _rarity;
        [Dependency] private DesertWarsQuestsModule _questModule;

        [SerializeField] private Button _closeOnTapAnywhere;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _button;
        [SerializeField] private Button _doubleButton;
        
        [SerializeField] private Sprite[] _sprites;
        
        [SerializeField] private Image _icon;

        [SerializeField] private TextMeshProUGUI _amount;
        [SerializeField] private TextMeshProUGUI _singleText;
        [SerializeField] private TextMeshProUGUI _doubleText;

        private System.Action _onCompleteAction = null;

        [SerializeField] private GameObject[] _rewards;
        [SerializeField] private Image _itemIcon;
        [SerializeField] private Image _itemRarity;
        [SerializeField] private TextMeshProUGUI _itemCount;

        private StringBuilder _stringBuilder = new StringBuilder();
        private string _buttonText = "{0} <sprite name={1}> {2}";
        
        private QuestDef QuestDef { get; set; }

        void Awake()
        {
            // Fills the [Dependency] fields from the shared container, and the later methods read
            // them.
            ContainerHolder.Container.BuildUp(this);

            // Passing true includes inactive children, so buttons hidden at this point also get
            // the click sound; Awake runs once, so each button gets it once.
            foreach (var b in GetComponentsInChildren<Button>(true))
            {
                b.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); });
            }
        }

        private void OnEnable()
        {
            // Added on enable and removed on disable, so showing the popup again does not stack a
            // second handler on each button.
            _closeOnTapAnywhere.onClick.AddListener(CloseOnTapAnywhere);
            _closeButton.onClick.AddListener(CloseOnTapAnywhere);
            _button.onClick.AddListener(CloseOnTapAnywhere);
            _doubleButton.onClick.AddListener(WatchAds);
        }

        private void OnDisable()
        {
            // Only the actions added in OnEnable go; the click sounds added in Awake stay.
            _closeOnTapAnywhere.onClick.RemoveListener(CloseOnTapAnywhere);
            _closeButton.onClick.RemoveListener(CloseOnTapAnywhere);
            _button.onClick.RemoveListener(CloseOnTapAnywhere);
            _doubleButton.onClick.RemoveListener(WatchAds);
        }

        /// <summary>
        /// Shows a single reward built from a type and an amount, with no quest attached and no
        /// double button; the single button shows the localized "QuestCollect" text.
        /// </summary>
        public void SetRewards(string rewardType, int amount)
        {
            // Every slot is hidden first because SetReward only switches on the slot it fills.
            for (int i = 0; i < _rewards.Length; i++) {
                _rewards[i].SetActive(false);
            }
            
            var rewardDef = new ChestsRewardDef
            {
                ItemType = rewardType,
                Amount = amount
            };
            SetReward(rewardDef);
            _doubleButton.gameObject.SetActive(false);

            // Setting Length to 0 empties the shared builder so that text from an earlier call is
            // not kept.
            _stringBuilder.Length = 0;
            _stringBuilder.Append(_localizationData.Get("QuestCollect"));
            _singleText.SetText(_stringBuilder);
        }
        
        /// <summary>
        /// List entries past _rewards.Length are not passed to SetReward.
        /// </summary>
        public void SetRewards(List<ChestsRewardDef> rewards)
        {
            for (int i = 0; i < _rewards.Length; i++) {
                _rewards[i].SetActive(false);
            }
            
            _doubleButton.gameObject.SetActive(false);
            
            for (int i = 0; i < rewards.Count && i < _rewards.Length; i++) {
                
                var rewardDef = rewards[i];
                SetReward(rewardDef);
            }
        }
        
        public void SetRewards(List<ChestsRewardDef> rewards, System.Action onComplete)
        {
            for (int i = 0; i < _rewards.Length; i++) {
                _rewards[i].SetActive(false);
            }
            
            SetRewards(rewards);
            // The callback is kept until the next close, where it runs once and is then cleared.
            _onCompleteAction = onComplete;
        }
        
        /// <summary>
        /// Shows the reward of quest questId; with doubleReward false it also offers the double
        /// button and shows twice the amount on it.
        /// </summary>
        public void SetBattleQuestRewards(string questId, bool doubleReward = false)
        {
            // Falls back to resolving the definitions directly when the injected field is still
            // null.
            if(_definitions == null) _definitions = ContainerHolder.Container.Resolve<DefinitionsContainer>();

            for (int i = 0; i < _rewards.Length; i++) {
                _rewards[i].SetActive(false);
            }

            _doubleButton.gameObject.SetActive(!doubleReward);
            
            // Both indexers throw KeyNotFoundException when questId or its RevenueId is missing.
            // QuestDef is set only here, and it is the quest that the close and ad handlers claim.
            QuestDef = _definitions.Defs.QuestDefDict[questId];
            var chestReward = _definitions.Defs.ChestsRewardDefDict[QuestDef.RevenueId];
            SetReward(chestReward, doubleReward);

            if (!doubleReward)
            {
                _stringBuilder.Length = 0;
                _stringBuilder.ConcatFormat(
                    "<size=25><color=#FCCA4AFF> {0}:</color></size>\n",
                    _localizationData.Get("WatchAds"));
                // For example, a "real" reward of 50 shows 100 next to the hard-currency sprite;
                // for "tokens" or any other type only the header is written.
                switch (chestReward.ItemType)
                {
                    case "real":
                        _stringBuilder.ConcatFormat("<sprite name=money_hard> {0}", chestReward.Amount * 2);
                        break;
                    case "ingame":
                        _stringBuilder.ConcatFormat("<sprite name=money_soft> {0}", chestReward.Amount * 2);
                        break;
                    case "chestMoney":
                        _stringBuilder.ConcatFormat("<sprite name=money_chest> {0}", chestReward.Amount * 2);
                        break;
                }
                _doubleText.SetText(_stringBuilder);
            }
        }
        
        /// <summary>
        /// Routes by ItemType: the three currency types fill slot 0 and the amount text, "tokens"
        /// fills slot 1 with the item's icon, rarity colour and count, and any other type shows
        /// nothing. doubleReward only doubles currency amounts.
        /// </summary>
        private void SetReward(ChestsRewardDef rewardDef, bool doubleReward = false)
        {
            _stringBuilder.Length = 0;
            switch (rewardDef.ItemType)
            {
                case "real":
                    _rewards[0].SetActive(true);
                    _stringBuilder.ConcatFormat("<size=90><sprite name=money_hard></size><voffset=0.15em> {0}",
                        doubleReward ? rewardDef.Amount * 2 : rewardDef.Amount);
                    _amount.SetText(_stringBuilder);
                    break;
                case "ingame":
                    _rewards[0].SetActive(true);
                    _stringBuilder.ConcatFormat("<size=90><sprite name=money_soft></size><voffset=0.15em> {0}",
                        doubleReward ? rewardDef.Amount * 2 : rewardDef.Amount);
                    _amount.SetText(_stringBuilder);
                    break;
                case "chestMoney":
                    _rewards[0].SetActive(true);
                    _stringBuilder.ConcatFormat("<size=90><sprite name=money_chest></size><voffset=0.15em> {0}",
                        doubleReward ? rewardDef.Amount * 2 : rewardDef.Amount);
                    _amount.SetText(_stringBuilder);
                    break;
                case "tokens":
                    _rewards[1].SetActive(true);
                    BaseItem itemDef = null;

                    // The item id is looked up among cars first and then among weapons; an id
                    // found in neither throws KeyNotFoundException.
                    if (_definitions.Defs.CarDefDict.ContainsKey(rewardDef.ItemId)) 
                        itemDef = _definitions.Defs.CarDefDict[rewardDef.ItemId];
                    else 
                        itemDef = _definitions.Defs.WeaponDefDict[rewardDef.ItemId];

                    _itemIcon.sprite = _spritesDatabase.GetSprite(itemDef.Icon);

                    _itemRarity.color = _rarity.GetRarity(itemDef.Rarity).ColorWithAlpha;
                    // An amount of 3 reads "x3"; token counts are never doubled.
                    _stringBuilder.ConcatFormat("x{0}", rewardDef.Amount);
                    _itemCount.SetText(_stringBuilder);
                    break;
            }
        }
        private void CloseOnTapAnywhere()
        {
            // Hides the popup first, then claims the normal reward only if a quest was set and the
            // quests module still allows the claim.
            _gui.Hide(gameObject, false);

            if (QuestDef != null && _questModule.CanClaimQuestReward(QuestDef.Id)) {
                SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(QuestDef.Id);
            }
            
            if (_onCompleteAction != null) {
                _onCompleteAction();
                // Cleared after it runs, so a later close does not call it again.
                _onCompleteAction = null;
            }
        }

        private void WatchAds()
        {
            _gui.Hide(gameObject, false);
            // ShowRewardMessage is only passed here, as the ad's callback, so the doubled claim
            // happens only when the ad service invokes it.
            _ads.ShowAd(ShowRewardMessage, "rewardedVideo");
        }
        
        private void ShowRewardMessage()
        {
            var chestReward = _definitions.Defs.ChestsRewardDefDict[QuestDef.RevenueId];
            // The true argument asks the quests module for the doubled claim; this path does not
            // call CanClaimQuestReward first.
            SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(QuestDef.Id, true);
            GameStatistics.OnVideoWatched(_gui.TopScreen.name, "DoubleReward", QuestDef.Id);
            // Shows the popup again and fills it in doubled mode, which hides its double button
            // and shows twice the amounts.
            var dialog = _gui.Show<QuestRewardPopupScreen>();
            dialog.SetBattleQuestRewards(QuestDef.Id, true);
            _doubleButton.gameObject.SetActive(false);
        }
    }
}
