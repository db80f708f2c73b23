/*
 * Popup that fills an advice line with the first chest price, closes through either of two
 * buttons, and opens lootbox probability info on request.
 */
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class BattleCratePopup : MonoBehaviour {

    [SerializeField]
    private Button _closeOnTapAnywhere;

    [SerializeField]
    private Button _closeButton;

     [SerializeField]
    private TMPro.TextMeshProUGUI _advice2text;

    [Dependency] private ChestSlotsModule _chestSlotsModule;

    private void Awake() {
        // Injection must run first, because the text below reads both _loc and _chestSlotsModule,
        // and only BuildUp sets them.
        ContainerHolder.Container.BuildUp(this);
        
        _closeOnTapAnywhere.onClick.AddListener(CloseOnTapAnywhere);
        _closeButton.onClick.AddListener(CloseOnTapAnywhere);

        // The shared builder is reset to empty before formatting, so text left from an earlier use
        // is not prepended.
        DesertWars.StringCache.builder.Length = 0;
        _advice2text.SetText(DesertWars.StringCache.builder.ConcatFormat(_loc.Get("battle_crate_advice_2"), _chestSlotsModule.chestPrices[0]));
    }

    [Dependency]
    private Gui _gui;

    [Dependency]
    private LocalizationData _loc;

    [Dependency]
    private LootboxProbability _lootboxProbability;

    private void CloseOnTapAnywhere() {
        _gui.Hide(this.gameObject);
    }
    
    public void ShowInfo() {
        _lootboxProbability.ShowInfo("battle_crate", "battle_crate");
    }
}
