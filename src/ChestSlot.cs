/*
 * Shows one chest slot of the main menu and keeps it in step with the chest-slot module. Awake
 * injects dependencies, subscribes to slot changes and wires the click; Init then sets which slot
 * this is and pulls its current state. OnSlotsChanged caches the slot info and, when a chest newly
 * appears, its definition and a pending arrival animation. Update redraws the slot every frame
 * from that cached state and the remaining open time, and it plays the animation once the main
 * menu is on top with no dialog open. A click opens the chest shop for an empty slot, opens a
 * ready chest, or shows info on a locked one.
 */
using System;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using System.Collections.Generic;
using DesertWars;
using I2.Loc;
using UnityDI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Text;

public class ChestSlot : MonoBehaviour
{
    [Dependency] private ChestSlotsModule _chestSlotsModule;
    [Dependency] private DesertWarsChestModule _chestModule;
    [Dependency] private Definitions _definitions;
    [Dependency] private SharedTime _sharedTime;
    [Dependency] private Gui _gui;
    [Dependency] private DesertWarsPurchaser _purchaser;

    [SerializeField] private GameObject Plus;
    [SerializeField] private GameObject Glow;
    [SerializeField] private GameObject ChestBlock;
    [SerializeField] private GameObject IsOpening;
    [SerializeField] private GameObject NotOpening;
    [SerializeField] private GameObject SpeedUpButton;
    [SerializeField] private TextMeshProUGUI OpenTime;
    [SerializeField] private TextMeshProUGUI TimeLeft;
    [SerializeField] private Button SlotButton;
    [SerializeField] private Image Icon;
    [SerializeField] private Image Frame;
    [SerializeField] private LootboxContentDescription[] ChestInfos;
    [SerializeField] private ShaderValueInterpolator _shaderAnimator;
    [SerializeField] private Animator _animator;

    private int slotId;
    private ChestSlotInfo slotInfo;
    private ChestDef chestDef;
    private Button _speedUpBtn;

    private MainMenuScreen _mainMenuScreen;
    private bool needAnimation;
    
    
    /// <summary>
    /// Reused every frame for the countdown text and cleared by setting Length to 0. Its capacity
    /// and its maximum capacity are both 64 characters.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder(64, 64);

    void Awake()
    {
        // BuildUp fills the [Dependency] fields, so it must run before _chestSlotsModule is used
        // on the next line.
        ContainerHolder.Container.BuildUp(this);
        _chestSlotsModule.OnSlotsChanged.Subscribe(OnSlotsChanged);
        SlotButton.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// slotId is set before OnSlotsChanged runs because that method reads the slot by this id. The
    /// parent MainMenuScreen is kept for the top-screen check in Update.
    /// </summary>
    public void Init(int _slotId)
    {
        slotId = _slotId;
        _mainMenuScreen = GetComponentInParent<MainMenuScreen>();
        OnSlotsChanged();
    }

    void OnDestroy() => _chestSlotsModule.OnSlotsChanged.Unsubscribe(OnSlotsChanged);

    private void OnSlotsChanged()
    {
        // The previous HasChest value is used to detect an empty-to-filled change. chestDef and
        // the arrival animation are set only on that change.
        bool oldState = slotInfo.HasChest;
        slotInfo = _chestSlotsModule.GetSlotInfo(slotId);

        if (slotInfo.HasChest && !oldState)
        {
            chestDef = _chestModule.GetChestByTag(slotInfo.ChestTag);
            needAnimation = true;
        }
    }

    void Update()
    {
        Plus.SetActive(!slotInfo.HasChest);
        ChestBlock.SetActive(slotInfo.HasChest);
        if (slotInfo.HasChest)
        {
            // ChestRarity is used directly as an index into ChestInfos, so every rarity must be
            // within that array.
            Icon.sprite = ChestInfos[chestDef.ChestRarity].Icon;
            // Remaining time depends on whether any subscription is active. A value of zero or
            // less means the chest can be opened.
            TimeSpan remaining = _chestSlotsModule.RemainingToOpenTime(slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive());
            // Three visible states: opening with time left shows IsOpening and the speed-up
            // button, locked and not opening shows NotOpening, and no time left shows only Glow.
            IsOpening.SetActive(remaining.Ticks > 0L && slotInfo.IsOpening);
            SpeedUpButton.SetActive(remaining.Ticks > 0L && slotInfo.IsOpening);

            stringBuilder.Length = 0;
            // TimeSpan.Hours is only the hours part of the span, from 0 to 23. For example, 1 day
            // 2 h 5 m 9 s shows as "2h 5m 9s".
            stringBuilder.AppendFormat("{0}h {1}m {2}s", remaining.Hours, remaining.Minutes, remaining.Seconds);
            OpenTime.SetText(stringBuilder);
            TimeLeft.SetText(stringBuilder);

            NotOpening.SetActive(remaining.Ticks > 0L && !slotInfo.IsOpening);
            Glow.SetActive(remaining.Ticks <= 0L);
        }

        // needAnimation stays set until no dialog is visible and this slot's menu is the top
        // screen, so a chest that arrives behind another screen animates later.
        if (!_gui.AnyVisibleDialog && _gui.TopScreen == _mainMenuScreen)
        {
            if (needAnimation)
            {
                AnimateNewChest();
                needAnimation = false;
            }
        }
    }

    private void OnClick()
    {
        if (!slotInfo.HasChest)
        {
            var store = _gui.Show<PremiumShopScreen>(GuiScreenType.Window);
            store.ShowChestsScreen();
            PremiumShopScreen.CameFrom = "EmptyChestSlot";
        }
        else if (_chestSlotsModule.RemainingToOpenTime(slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive()).Ticks <= 0L)
        {
            // The slot info is read before TryOpenChest runs, so the popup gets the tag the slot
            // had before the command.
            ChestSlotInfo previousSlotInfo = _chestSlotsModule.GetSlotInfo(slotId);
            List<ChestsRewardDef> pair = SharedLogicCommand.ChestSlotsModule.TryOpenChest(slotId, _purchaser.IsAnySubscriptionActive());
            ChestPopupScreen screen = _gui.Show<ChestPopupScreen>(GuiScreenType.MaxWindow);
            screen.ShowRewards(previousSlotInfo.ChestTag, pair);
        }
        else
        {
            ChestPopupScreen screen = _gui.Show<ChestPopupScreen>(GuiScreenType.MaxWindow);
            screen.ShowChestInfo(slotId);
        }
    }

    /// <summary>
    /// The context menu entry lets the animation be triggered from the Inspector.
    /// </summary>
    [ContextMenu("Try animate")]
    public void AnimateNewChest()
    {
        _shaderAnimator.DoAnimations();
        _animator.Play("NewChest");
    }
}
