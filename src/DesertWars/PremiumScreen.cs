/*
 * Premium subscription panel. Awake injects dependencies, places one shop item per listed premium
 * pack in _container and subscribes to premium purchases. Update redraws the remaining time and a
 * radial fill every frame. A purchase waits one frame, shows a congratulation box and hides the
 * panel.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using Lordara.Modules;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class PremiumScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private Definitions _definitions;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private LocalizationData _localizationData;
        
        [SerializeField] private RectTransform _container;
        [SerializeField] private PremiumShopItem _premiumScreenItemPrefab;
        
        [SerializeField] private RectTransform _activatedContainer;
        [SerializeField] private TextMeshProUGUI _remainTime;
        [SerializeField] private Image _image;


        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            // Packs whose id contains "test" are skipped, and only the listed ones are counted.
            int listed = 0;
            for (int i = 0; i < _definitions.PremiumPackDefs.Count; i++)
            {
                if(_definitions.PremiumPackDefs[i].Id.Contains("test")) continue;
                
                // Each item is a clone of the prefab placed under _container, with
                // worldPositionStays false so it takes the container's layout.
                var item = Instantiate(_premiumScreenItemPrefab, _container, false);
                item.Def = _definitions.PremiumPackDefs[i];
                
                // The best offer is the second listed item.
                if (listed++ == 1)
                {
                    item.SetAsBestOffer();
                }
            }

            // The template is hidden only after cloning, so the clones stay active.
            _premiumScreenItemPrefab.gameObject.SetActive(false);

            _premiumModule.OnBuyPremium.Subscribe(DelayedUpdateMode);
            
            foreach (var button in this.GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() => MasterAudio.PlaySound("UiClick"));
            }
        }

        private void OnDestroy()
        {
            _premiumModule.OnBuyPremium.Unsubscribe(DelayedUpdateMode);
        }

        void DelayedUpdateMode()
        {
            StartCoroutine(DelayedUpdateModeCoroutine());
        }

        IEnumerator DelayedUpdateModeCoroutine()
        {
            // Waiting a frame lets the rest of the current OnBuyPremium dispatch finish before the
            // box appears and the panel hides.
            yield return null;
            
            UpdateMode();
        }

        public void Update()
        {
            var remain = _premiumModule.TimeToFinish(_sharedTime.Now);
           
            // More than a day left chooses the days format; GetDeclension picks among the three
            // localized forms of "day" according to the count, such as 2 days, 3 hours.
            bool moreThanADay = remain.Days > 0;
            
            if (moreThanADay)
            {
                _remainTime.text = string.Format(_localizationData.Get("premium_timer_days"), remain.Days, remain.Days.GetDeclension(_localizationData.Get("day_nominativ"),_localizationData.Get("day_genetiv"), _localizationData.Get("day_plural")), remain.Hours, remain.Minutes, remain.Seconds);
            }
            else
            {
                _remainTime.text = string.Format(_localizationData.Get("premium_timer"), remain.Hours, remain.Minutes, remain.Seconds);
            }

            // Subtracting the progress from 1 makes the image empty as the premium period runs
            // out.
            _image.fillAmount = 1 - _premiumModule.NormalizedProgress(_sharedTime.Now);
        }

        public void Close()
        {
            _gui.Hide(gameObject);
        }

        /// <summary>
        /// Shows the activation message and hides this panel.
        /// </summary>
        private void UpdateMode()
        {
            Debug.Log("UpdateMode");

            GenericMessageBoxDef generic = new GenericMessageBoxDef();
            generic.Icon = "icon_premium_crown";
            generic.Caption = _localizationData.Get("Congratulations");
            generic.Description = _localizationData.Get("premium_activated");
            generic.ButtonALabel = _localizationData.Get("common_ok");
            generic.ButtonAAction = () => { };

            GenericMessageBoxScreen.Show(generic);
         
            Close();
        }
    }
}
