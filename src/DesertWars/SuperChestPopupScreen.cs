/*
 * Popup that shows progress toward the king chest as stars out of 25. Awake injects its
 * dependencies. OnEnable makes both buttons hide the popup and writes the current star count.
 * OnDisable removes the listeners so that showing the popup again does not add them twice.
 */
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DesertWars
{
    public class SuperChestPopupScreen : MonoBehaviour
    {
        [SerializeField] private Button _closeOnTapAnywhere;
        [SerializeField] private Button _closeButton;
        [SerializeField] private TextMeshProUGUI _progressText;

        [Dependency] private Gui _gui;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private KingChestModule _kingChestModule;

        private void Awake() => ContainerHolder.Container.BuildUp(this);

        private void OnEnable()
        {
            _closeOnTapAnywhere.onClick.AddListener(CloseOnTapAnywhere);
            _closeButton.onClick.AddListener(CloseOnTapAnywhere);
            // The star count is shown in a cyan tag against a fixed total of 25. For example, 7
            // stars reads "7/25".
            _progressText.text = $"<color=#74E3E8FF>{_kingChestModule.Stars}</color>/25";
        }
        private void OnDisable()
        {
            _closeOnTapAnywhere.onClick.RemoveAllListeners();
            _closeButton.onClick.RemoveAllListeners();
        }

        private void CloseOnTapAnywhere() => _gui.Hide(gameObject);
    }
}
