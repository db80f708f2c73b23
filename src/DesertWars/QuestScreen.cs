/*
 * Quest tab panel that switches between its combat-mission and career tabs, lights the new-quest
 * indicators and formats quest names and descriptions. On enable it checks the indicators once,
 * subscribes to the quests module's list-change event so that they are checked again, and opens
 * the career tab; on disable it unsubscribes. The two static methods build localized text from a
 * quest definition and its state, and career quests are named by their description.
 */
using System.Text;
using DarkTonic.MasterAudio;
using I2.Loc;
using LordaraLib;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class QuestScreen : TabPanel
    {
        [Dependency] private LevelInitializer _levelInitializer;

        [Dependency] private AudioMixerSettingsLoader _audioMixer;

        [Dependency] private DesertWarsQuestsModule _questModule;

        [SerializeField] 
        private GameObject _newQuestIndicator;

        [SerializeField] 
        private GameObject _newCareerQuestIndicator;

        public void Awake()
        {
            // Injects the [Dependency] fields, including the quests module that OnEnable
            // subscribes to.
            ContainerHolder.Container.BuildUp(this);
            
            foreach (var b in GetComponentsInChildren<UnityEngine.UI.Button>(true))
            {
                b.onClick.AddListener(()=> { MasterAudio.PlaySound("UiClick"); });
            }
        }

        private void OnEnable()
        {
            // Checked once directly because the subscription only reacts to later list changes.
            CheckNews();
            _questModule.OnListChanged.Subscribe(CheckNews);
            ShowCareerGoals();
        }

        private void OnDisable()
        {
            _questModule.OnListChanged.Unsubscribe(CheckNews);
        }

        private void CheckNews()
        {
            _newQuestIndicator.SetActiveFast(_questModule.AnyCompletedQuests);
            // The career indicator lights for completed career quests or for completed steps.
            _newCareerQuestIndicator.SetActiveFast(_questModule.AnyCompletedCareerQuests || _questModule.AnyCompleteSteps);
        }
        
        public void ShowDailyReawards()
        {
        }

        public void ShowCombatMissions()
        {
            // The combat-mission tab is taken as the first entry of tabs and the career tab as the
            // second.
            ShowTab(tabs[0]);
        }
        
        public void ShowCareerGoals()
        {
            ShowTab(tabs[1]);
        }
        
        public void Play()
        {
            _levelInitializer.LoadLevel();
        }

        /// <summary>
        /// When no builder is given, the shared StringCache.builder is cleared and used, so the
        /// result shares that builder with its other users; a builder passed in is appended to
        /// without being cleared.
        /// </summary>
        public static StringBuilder GetLocalizedQuestName(QuestDef def, S.QuestState state, LocalizationData loc, StringBuilder stringBuilder = null)
        {
            if (def.QuestClass == "Career") {
                return GetLocalizedQuestDescription(def, state, loc, stringBuilder);
            }
            
            if (stringBuilder == null)
            {
                stringBuilder = StringCache.builder;
                stringBuilder.Length = 0;
            }

            // For non-career quests state must not be null, since its parameter is read here
            // without a check.
            if (!string.IsNullOrEmpty(state.AdditionalQuestParameter))
            {
                return stringBuilder.ConcatFormat(
                    loc.Get(def.Name), def.Amount, loc.Get(state.AdditionalQuestParameter));
            }
            
            return stringBuilder.ConcatFormat(
                loc.Get(def.Name), def.Amount);
        }

        public static StringBuilder GetLocalizedQuestDescription(QuestDef def, S.QuestState state, LocalizationData loc, StringBuilder stringBuilder = null)
        {
            if (stringBuilder == null)
            {
                stringBuilder = StringCache.builder;
                stringBuilder.Length = 0;
            }

            // For car- or gun-dependent quests the localized parameter from the state is the third
            // format argument; with no state or an empty parameter only the amount is passed.
            if (def.QuestType == "DependsOnCar" || def.QuestType == "DependsOnGun")
            {
                if (state == null || string.IsNullOrEmpty(state.AdditionalQuestParameter))
                {
                    return stringBuilder.ConcatFormat(
                        loc.Get(def.Description), def.Amount);
                }
                return stringBuilder.ConcatFormat(
                    loc.Get(def.Description), def.Amount, loc.Get(state.AdditionalQuestParameter));
            }
            
            if (def.QuestType == "ReachLevel")
            {
                // Shows Amount + 1, so a quest with Amount 4 reads as level 5.
                return stringBuilder.ConcatFormat(
                    loc.Get(def.Description), def.Amount+1);
            }
            
            return stringBuilder.ConcatFormat(
                loc.Get(def.Description), def.Amount, loc.Get(def.Param));
        }
    }
}
