/*
 * Shows a localized message box whenever the property module reports a failed purchase. Start
 * injects dependencies and then subscribes; OnDestroy removes the same handler. The box has two
 * buttons: Cancel closes it with no action, and the other opens the bank screen.
 */
using UnityEngine;
using UnityDI;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.SharedLogicClient;
using LordaraLib.Localization;

namespace DesertWars
{
    public class PropertyModuleEventsProcessor : MonoBehaviour
    {
        [Dependency]
        private PropertyModule _propertyModule;
        [Dependency]
        private UpgradesModule _upgradesModule;
        [Dependency]
        private ChestSlotsModule _chestSlotsModule;
        [Dependency]
        private LocalizationData _localizationData;

        void Start()
        {
            // BuildUp must run before Subscribe, since _propertyModule is null until injection.
            ContainerHolder.Container.BuildUp(this);
            _propertyModule.OnFailedToBuy.Subscribe(OnFailedToBuy);
        }

        void OnDestroy()
        {
            _propertyModule.OnFailedToBuy.Unsubscribe(OnFailedToBuy);
        }

        private void OnFailedToBuy()
        {
            var def = new GenericMessageBoxDef();
            def.Icon = "message_box_assert";
            def.Caption = _localizationData.Get("Purshasefailed");
            // The "NotEnoughMoney" text is used as a format string, and its placeholder receives
            // the localized currency name.
            def.Description = string.Format(_localizationData.Get("NotEnoughMoney"), _localizationData.Get("bank_real_genetiv"));
            def.ButtonALabel = _localizationData.Get("Cancel");
            def.ButtonAAction = () => { };
            def.ButtonBLabel = _localizationData.Get("GoToBank");
            def.ButtonBAction = () =>
            {
                PlayerStatsOverlay.OpenBankScreen();
            };

            GenericMessageBoxScreen.Show(def);
        }
    }
}
