/*
 * Handles the main play button. With a free chest slot it opens the lobby dialog directly; with
 * all slots full it first shows a message box about chests. Play picks a slot: the one opening a
 * chest, otherwise the slot whose chest type has the shortest open time. From that slot's
 * remaining time, the box offers to start opening, to open a ready chest, or to open instantly for
 * hard currency, and always offers Play as well. Instant opening shows the rewards through the
 * chest animator, or a premium shop prompt when it yields no result.
 */
namespace DesertWars
{
    using System.Collections.Generic;
    using LordaraLib.UI;
    using UnityDI;
    using LordaraLib.Localization;
    using LordaraLib.ServerClientUtils;
    using LordaraLib.SharedLogic;
    using LordaraLib.SharedLogic.Modules;
    using LordaraLib.SharedLogicClient;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Text;
    using TestPlugins.DesertWars.Protobuff;

    [RequireComponent(typeof(Button))]
    public class PlayButton : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private DesertWarsChestModule _chestModule;
        [Dependency] private ChestSlotsModule _chestSlotsModule;
        [Dependency] private DesertWarsPurchaser _purchaser;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] DefinitionsContainer _definitionsContainer;
        [Dependency] ChestAnimator _chestAnimator;
        
        Button _playButton;
        

        /// <summary>
        /// Reused for the first button's label text; it is cleared once per Play call.
        /// </summary>
        StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// These are composite format strings for the remaining-time label: the days form takes
        /// days, hours and minutes, the hours form takes hours and minutes, and the minutes form
        /// takes minutes and seconds.
        /// </summary>
        string timeFormatDays = "<color=#009EC8FF>{0}</color><size=90%>d <color=#009EC8FF>{1}</color><size=90%>h</size> <color=#009EC8FF>{2}</color><size=90%>m</size>";
        string timeFormatHours = "<color=#009EC8FF>{0}</color><size=90%>h <color=#009EC8FF>{1}</color><size=90%>m</size>";
        string timeFormatMin = "<color=#009EC8FF>{0}</color><size=90%>m <color=#009EC8FF>{1}</color><size=90%>s</size>";
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _playButton = GetComponent<Button>();
            _playButton.onClick.AddListener(Play);
        }

        private void OnDestroy()
        {
            _playButton.onClick.RemoveAllListeners();
        }

        private void Play()
        {
            // Any dialog on top is closed before a new dialog or message box is shown.
            if (_gui.TopDialog != null)
            {
                _gui.Close(_gui.TopDialog.gameObject);
            }

            if (!_chestSlotsModule.HasAnyEmptySlots())
            {
                // slotId stays -1 unless a slot is found opening a chest; -1 then means fall back
                // to shortestChestIndex.
                int slotId = -1;
                long shortestChestTime = long.MaxValue;
                int shortestChestIndex = 0; 
                var slotsInfo = _chestSlotsModule.GetChestSlotsInfo();
                for (int i = 0; i < slotsInfo.Count; i++)
                {
                    // This compares the chest definition's full open time, not the remaining time.
                    // The strict greater-than keeps the first of equal times: for example, times
                    // 3600, 600 and 600 pick index 1.
                    if (shortestChestTime > _chestModule.GetChestByTag(slotsInfo[i].ChestTag).OpenTimeSeconds)
                    {
                        shortestChestTime = _chestModule.GetChestByTag(slotsInfo[i].ChestTag).OpenTimeSeconds;
                        shortestChestIndex = i;
                    }

                    // A slot that is already opening wins and ends the search, even if a later
                    // slot holds a shorter chest.
                    if (_chestSlotsModule.IsOpeningChest(i, _sharedTime.Now))
                    {
                        slotId = i;
                        break;
                    }
                }
                
                Debug.Log("_shortestChestTime "+shortestChestTime + " " + shortestChestIndex);

                slotId = slotId == -1 ? shortestChestIndex : slotId;

                // Cleared here once; each branch below returns, so the label built in one branch
                // never reaches another.
                _stringBuilder.Length = 0;
                var time = _chestSlotsModule.RemainingToOpenTime(slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive());
                // Nothing is opening and the chosen chest still needs time. The first button
                // starts opening that slot, and its label shows the time that will take.
                if (!_chestSlotsModule.IsAnyOpeningChests(_sharedTime.Now) && time.TotalSeconds > 0)
                {
                    _stringBuilder.Append(_localizationData.Get("open"));
                    _stringBuilder.Append(" ");
                    
                    
                    // The unit is chosen by size. For example, 26h 30m gives TotalDays 1.1 and the
                    // days form "1d 2h 30m", while 45m gives the minutes form "45m 0s".
                    if (time.TotalDays >= 1)
                    {
                        _stringBuilder.ConcatFormat(timeFormatDays, time.Days, time.Hours, time.Minutes);
                    }
                    else if (time.TotalHours >= 1)
                    {
                        _stringBuilder.ConcatFormat(timeFormatHours, time.Hours, time.Minutes);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat(timeFormatMin, time.Minutes,  time.Seconds);
                    }


                    
                    
                    var messageBoxDef = new GenericMessageBoxDef();
                    messageBoxDef.Description =
                        $"{_localizationData.Get("NoFreeSlots")} {_localizationData.Get("OpenCrateHint")}";
                    messageBoxDef.Icon = "message_box_assert";
                    
                    
                    messageBoxDef.ButtonALabel = _stringBuilder.ToString();
                    // slotId is captured, so the button acts on the slot chosen when the box was
                    // built.
                    messageBoxDef.ButtonAAction = () => { SharedLogicCommand.ChestSlotsModule.StartOpeningChest(slotId); };
                    
                    
                    messageBoxDef.ButtonBLabel = _localizationData.Get("Play");
                    messageBoxDef.ButtonBAction = DoPlay;
                    
                    
                    
                    messageBoxDef.TapAnywhereAction = () => {};
                    GenericMessageBoxScreen.Show(messageBoxDef);
                    return;
                }

                // The remaining time is zero or less, so the first button opens the chest and
                // shows its rewards in a chest popup.
                if (time.TotalSeconds <= 0)
                {
                    _stringBuilder.Append(_localizationData.Get("open"));


                    var messageBoxDef = new GenericMessageBoxDef();
                    messageBoxDef.Description = _localizationData.Get("CrateIsReadyToOpen");
                    messageBoxDef.Icon = "message_box_assert";
                    
                    
                    messageBoxDef.ButtonALabel = _stringBuilder.ToString();
                    messageBoxDef.ButtonAAction = () =>
                    {
                        // Slot info is read before TryOpenChest, so the chest tag comes from the
                        // slot as it was before the open command.
                        var slotInfo = _chestSlotsModule.GetSlotInfo(slotId);
                        var rewards = SharedLogicCommand.ChestSlotsModule.TryOpenChest(slotId, _purchaser.IsAnySubscriptionActive());
                        var screen = _gui.Show<ChestPopupScreen>(GuiScreenType.Dialog);
                        screen.ShowRewards(slotInfo.ChestTag, rewards);
                    };
                    
                    
                    messageBoxDef.ButtonBLabel = _localizationData.Get("Play");
                    messageBoxDef.ButtonBAction = DoPlay;
                    
                    
                    
                    messageBoxDef.TapAnywhereAction = () => {};
                    GenericMessageBoxScreen.Show(messageBoxDef);
                    return;
                }

                // Reached only when some chest is opening and the chosen one still has time. The
                // label pairs open_now with the hard-currency price for the remaining time, and
                // the builder is still empty here because the earlier branches returned.
                _stringBuilder.ConcatFormat("{0} {1} <sprite name=money_hard>", _localizationData.Get("open_now"), _chestSlotsModule.GetPriceForReducingByMoney(slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive()));
                 var openNowMessageBoxDef = new GenericMessageBoxDef();
                 openNowMessageBoxDef.Description = _localizationData.Get("NoFreeSlots");
                 openNowMessageBoxDef.Icon = "message_box_assert";
                    
                    
                 openNowMessageBoxDef.ButtonALabel = _stringBuilder.ToString();
                 openNowMessageBoxDef.ButtonAAction = () =>
                 {
                     InstantOpenChest(slotId);
                 };
                 
                    
                 openNowMessageBoxDef.ButtonBLabel = _localizationData.Get("Play");
                 openNowMessageBoxDef.ButtonBAction = DoPlay;
                    
                    
                    
                 openNowMessageBoxDef.TapAnywhereAction = (() => {});
                 GenericMessageBoxScreen.Show(openNowMessageBoxDef);
                 return;
            }

            DoPlay();
        }

        private void DoPlay()
        {
            _gui.Show<LobbyScreen>(GuiScreenType.Dialog);
        }


        private void InstantOpenChest(int slotId)
        {
            // The tag is taken before the command runs, so the rewards are presented for the chest
            // that was in the slot.
            var chestTag = _chestSlotsModule.GetSlotInfo(slotId).ChestTag;
            var result =
                SharedLogicCommand.ChestSlotsModule.TryInstantOpenAndGiveRewardsFromChest(slotId, _purchaser.IsAnySubscriptionActive());
            // A null result leads to the not-enough-money prompt with its premium shop button.
            if (result != null)
            {
                ShowRewards(chestTag, result);
            }
            else
            {
                GoToPremiumShop();
            }
        }

        public void ShowRewards(string chestTag, List<ChestsRewardDef>rewards) 
        {
            var chestDef = _chestModule.GetChestByTag(chestTag);
            ShowRewards(chestDef, rewards);
        }

        
        public void ShowRewards(ChestDef def, List<ChestsRewardDef> rewards)
        {
            // The chest's rarity value is cast to ChestType and passed along with the definition
            // and the rewards.
            _chestAnimator.ShowChest((ChestType)def.ChestRarity, def, rewards);
        }

        private void GoToPremiumShop()
        {
            var messageBoxDef = new GenericMessageBoxDef();
            messageBoxDef.Icon = "message_box_assert";
            // The bank_real_genetiv text fills the {0} placeholder of the NotEnoughMoney text.
            messageBoxDef.Description = string.Format(_localizationData.Get("NotEnoughMoney"), _localizationData.Get("bank_real_genetiv"));
            
            
            messageBoxDef.ButtonAAction = () => { };
            messageBoxDef.ButtonALabel = _localizationData.Get("common_cancel");
            
            
            messageBoxDef.ButtonBAction = () =>
            {
                _gui.Show<PremiumShopScreen>(GuiScreenType.Screen).ShowCrystalsScreen();
                // CameFrom is set after the shop screen has been shown and asked for its crystals
                // view.
                PremiumShopScreen.CameFrom = "NotEnoughCrystals";
            };
            messageBoxDef.ButtonBLabel = _localizationData.Get("GoToBank");
            messageBoxDef.TapAnywhereAction = () => { };
            GenericMessageBoxScreen.Show(messageBoxDef);
        }
    }
}
