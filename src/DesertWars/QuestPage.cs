/*
 * Shows the regular quests as one item per quest in a container and keeps that list current. Awake
 * injects dependencies and hooks the error and reroll-failure events for the page's whole
 * lifetime. The list-change and completion events are hooked only while the page is enabled.
 * Enabling sends a quest update command and rebuilds. Each rebuild destroys all items, creates new
 * ones from the prefab, and refreshes the reroll counter label and the empty-list placeholder.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.Localization;
using TMPro;
using UnityDI;
using UnityEngine.Purchasing;
using LordaraLib.ServerClientUtils;
using LordaraLib.UI;
using S;
using PlayFabInternal;
using LordaraLib.Chests;

namespace DesertWars
{
    public class QuestPage : TabPage
    {
        /// <summary>
        /// Quest class passed to the reroll check in Rebuild; the list itself always comes from
        /// GetRegularQuests.
        /// </summary>
        [SerializeField] private string _questClass = "Regular";
        
        [Dependency] private DesertWarsQuestsModule _questModule;
        [Dependency] private SharedTime _sharedTime;
        [SerializeField] private QuestPageItem _questPrefab;
        [SerializeField] private Transform _questContainer;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private Dictionary<string, QuestDef> _questDefsDictionary;
        [SerializeField] private TextMeshProUGUI _counters;
        [SerializeField] private GameObject _noQuestsAvailable;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _questModule.OnQuestError.Subscribe(OnQuestError);
            _questModule.OnRerollFailed.Subscribe(OnRerollFailed);
        }

        private void OnEnable()
        {
            // Subscribing before the update command is sent means any list change it raises also
            // reaches Rebuild; the explicit Rebuild covers the case where nothing changes.
            _questModule.OnListChanged.Subscribe(Rebuild);
            _questModule.OnQuestCompleted.Subscribe(OnQuestCompleted);
            LordaraLib.SharedLogicClient.CommandProcessor.Process<object, QuestEventsModule_UpdateEvent>(new QuestEventsModule_UpdateEvent());
            Rebuild();
        }

        private void OnDisable()
        {
            _questModule.OnListChanged.Unsubscribe(Rebuild);
            _questModule.OnQuestCompleted.Unsubscribe(OnQuestCompleted);

        }

        private void OnQuestCompleted(QuestDef q)
        {
            Rebuild();
        }

        private void OnDestroy()
        {
            _questModule.OnQuestError.Unsubscribe(OnQuestError);
            _questModule.OnRerollFailed.Unsubscribe(OnRerollFailed);
        }


        private void OnQuestError(string s)
        {
            Debug.LogError(s);
        }
        
        private void OnRerollFailed(System.TimeSpan timeToNextReroll)
        {
            // Whole hours, days included, and minutes: 1 day 2 h 5 min shows as "26:05".
            string timeText = $"{(int)timeToNextReroll.TotalHours:D1}:{timeToNextReroll.Minutes:D2}";
            // The OK button's action is empty; the localized description gets timeText as its only
            // format argument.
            GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef
            {
                Caption = _localizationData.Get("Message"),
                Description = string.Format(_localizationData.Get("QuestRerollFailed"), timeText),
                ButtonAAction = () => { },
                ButtonALabel = _localizationData.Get("OK"),
            };
            GenericMessageBoxScreen.Show(messageBoxDef);
        }
        
        protected override void UpdatePage()
        {
            
        }

        private void Rebuild()
        {
            Debug.Log("Rebuild");
            var quests = _questModule.GetRegularQuests();
            // Children are removed back to front; Destroy is deferred to the end of the frame, so
            // the old items still exist alongside the new ones until then.
            for (int i = _questContainer.childCount - 1; i >=0 ; i--)
            {
                Destroy(_questContainer.GetChild(i).gameObject);
            }

            int questsToShow = quests.Count;
            for (int i = 0; i < quests.Count; i++)
            {
                var pageItem = Instantiate(_questPrefab, _questContainer, false);
                // A quest whose Id has no entry in the definitions dictionary throws
                // KeyNotFoundException here and stops the rebuild.
                pageItem.Init(_questDefsDictionary[quests[i].Id]);
            }

            if (_counters != null)
            {
                // The counter label is visible only while the module reports rerolls available for
                // _questClass at the current shared time.
                _counters.enabled = _questModule.HasQuestsToReroll(_sharedTime.Now, _questClass);
            }

            if (_noQuestsAvailable != null)
            {
                _noQuestsAvailable.SetActive(questsToShow == 0);
            }
        }

        public bool AnyUnclaimedQuests()
        {
            return _questModule.AnyCompletedQuests;
        }
    }
}
