/*
 * Drives a step-by-step tutorial in which each component owns one step and a shared static
 * CurrentStep says which step is active. When a component's step is current and its parent screen
 * is on top, it raises its target above a dimming background, points an arrow at it and shows the
 * matching popups. Clicking the button, or the parent leaving the top, advances the step and saves
 * it through the tutorial shared-logic command. The first instance to start maps the saved step to
 * a resume point.
 */
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using UnityDI;
using LordaraLib.UI;
using LordaraLib.SharedLogicClient;

using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

    /// <summary>
    /// Shared by every instance; each one compares it with its own Step.
    /// </summary>
    public static TutorialStep CurrentStep = TutorialStep.Navigation;

    [Dependency] private Gui _gui;
    [Dependency] private TutorialModule _tutorialModule;
    [Dependency] private ChestSlotsModule _chestSlotsModule;
	[Dependency] private GameStatisticsModule _gameStatsModule;
	[Dependency] private WeaponsModule _weaponsModule;
	[Dependency] private DesertWarsConfig _config;
    [Dependency] private LordaraLib.ServerClientUtils.SharedTime _sharedTime;

    [SerializeField]
    private TutorialStep Step;
    [SerializeField]
    private ArrowSide arrowSide;

    [Header("Optional settings")]
    [SerializeField]
    private GameObject ParentScreen;
    [SerializeField]
    private GameObject targetGameObject;
    [SerializeField]
    private Button button;

    TutorialPopup[] tutorialPoups;

    private Transform currentRoot;

    private Transform originalParent;
    private int originalSiblingIndex;
    private bool isOn;

    private enum ArrowSide {
        None,
        Top,
        Right,
        Left
    }

    void Start () {
        ContainerHolder.Container.BuildUp(this);

        Initalize();

        if (button == null) { button = GetComponent<Button>(); }
        if (targetGameObject == null) { targetGameObject = this.gameObject; }

        // Removes only this component, when its step has already passed or tutorials are turned
        // off in config.
        if (CurrentStep > Step || _config.DisableTutorial)
            Destroy(this);
	}

    /// <summary>
    /// Static, so the saved step is loaded and remapped once per run, by whichever instance starts
    /// first.
    /// </summary>
    private static bool initialized = false;
    private void Initalize() {
        if(initialized) return;
        initialized = true;

        CurrentStep = _tutorialModule.CurrentStep;

        // Steps after Navigation and before Tryout resume at WeaponChest, Navigation and earlier
        // at Navigation, Tryout up to TryoutSlot at TryoutButton, and TryoutSlot up to Advice at
        // Advice; Advice and later stay as saved.
        if(CurrentStep > TutorialStep.Navigation && CurrentStep < TutorialStep.WeaponChest) 
            CurrentStep = TutorialStep.WeaponChest;
        else if(CurrentStep < TutorialStep.WeaponChest) 
            CurrentStep = TutorialStep.Navigation;
        else if(CurrentStep < TutorialStep.Tryout) 
            CurrentStep = TutorialStep.WeaponChest;
        else if(CurrentStep < TutorialStep.TryoutSlot) 
            CurrentStep = TutorialStep.TryoutButton;
        else if(CurrentStep < TutorialStep.Advice) 
            CurrentStep = TutorialStep.Advice;
    }

    private void OnDisable() {
        // StatisticButton_1 also advances if its object is disabled while the step is shown.
        if(isOn && Step == TutorialStep.StatisticButton_1)
            NextStep();
    }

    private void NextStep() {
        if(!isOn) return;
        HideStep();
        // The next step is counted from this component's Step, not from CurrentStep, and a next
        // step of Airdrop_3_1 is replaced by StatisticButton_1.
        CurrentStep = Step + 1;

        if(CurrentStep == TutorialStep.Airdrop_3_1) CurrentStep = TutorialStep.StatisticButton_1;

        SharedLogicCommand.TutorialModule.SetStep(CurrentStep);
        enabled = false;
    }

    bool CheckParentIsOnTop() {
        // True when no ParentScreen is set. Otherwise the parent must be the top dialog when any
        // dialog is visible, or else the top screen.
        return ParentScreen==null || 
                (_gui.AnyVisibleDialog && _gui.TopDialog!=null && _gui.TopDialog.gameObject==ParentScreen) ||
                (!_gui.AnyVisibleDialog && _gui.TopScreen!=null && _gui.TopScreen.gameObject==ParentScreen);
    }

    private bool CanShowStep() {
        var canShow = CurrentStep == Step;
        // The Advice step also waits until at least two matches have been played.
        if (Step == TutorialStep.Advice) canShow = canShow && _gameStatsModule.GetTotalMatches() >= 2;
        
        return canShow;
    }

    void Update () {
        if(CanShowStep() && !isOn && CheckParentIsOnTop()) ShowStep();
        if(isOn && !CheckParentIsOnTop())
            NextStep();

        // While CurrentStep lies strictly between Airdrop_3_1 and Device, the StatisticScreen
        // component pulls it back to StatisticScreen.
        if(CurrentStep > TutorialStep.Airdrop_3_1 && 
            CurrentStep < TutorialStep.Device &&
            Step == TutorialStep.StatisticScreen)
            CurrentStep = TutorialStep.StatisticScreen;
    }

    void ShowStep() {
        // Layout components on the target and its parents are turned off before the target is
        // moved, so they don't rearrange around it; HideStep turns them on again.
        DisableLayout();

        TutorialBackground bg = _gui.Show<TutorialBackground>(GuiScreenType.Window);
        bg.FadeIn();
        bg.transform.SetParent(targetGameObject.transform.root);
        bg.transform.SetAsLastSibling();
        (bg.transform as RectTransform).anchoredPosition = Vector2.zero;
        bg.transform.localScale = Vector3.one;

        // The parent and sibling index are saved so HideStep can put the target back in place.
        originalParent = targetGameObject.transform.parent;
        originalSiblingIndex = targetGameObject.transform.GetSiblingIndex();
        // Reparenting under the background with world position kept draws the target above the dim
        // overlay, at the same spot on screen.
        targetGameObject.transform.SetParent(bg.gameObject.transform, true);

        if(arrowSide == ArrowSide.Top) {
            // The arrow sits just past the graphic's edge at half its size times 1.1, so a
            // 100-unit-tall button gives a 55-unit offset.
            float offsetY = button.targetGraphic.rectTransform.rect.height / 2f * 1.1f;
            bg.ShowArrowTop(targetGameObject.transform.localPosition + Vector3.up * offsetY);
        }

        if(arrowSide == ArrowSide.Right) {
            float offsetX = button.targetGraphic.rectTransform.rect.width / 2f * 1.1f;
            bg.ShowArrowRight(targetGameObject.transform.localPosition + Vector3.right * offsetX);
        }

        if(arrowSide == ArrowSide.Left) {
            float offsetX = button.targetGraphic.rectTransform.rect.width / 2f * 1.1f;
            bg.ShowArrowLeft(targetGameObject.transform.localPosition + Vector3.left * offsetX);
        }

        // Popups are found once, including inactive ones, and reused for later shows.
        if(tutorialPoups == null)
            tutorialPoups = bg.GetComponentsInChildren<TutorialPopup>(true);

        for(int i=0; i<tutorialPoups.Length; i++)
            tutorialPoups[i].gameObject.SetActive(tutorialPoups[i].step == CurrentStep);

        // Needs at least one popup; their parent is raised above the moved target.
        tutorialPoups[0].transform.parent.SetAsLastSibling();

        button.onClick.AddListener(NextStep);

        isOn = true;

        GameStatistics.OnTutorialStatStep(Step.ToString());
    }

    void HideStep() {
        targetGameObject.transform.SetParent(originalParent);
        targetGameObject.transform.SetSiblingIndex(originalSiblingIndex);

        for(int i=0; i<tutorialPoups.Length; i++)
            tutorialPoups[i].gameObject.SetActive(false);

        TutorialBackground bg = _gui.Get<TutorialBackground>();
        bg.FadeOut();
        bg.HideArrow();

        EnableLayout();

        button.onClick.RemoveListener(NextStep);

        isOn = false;
    }

    void DisableLayout() {
        var sizeFitter = targetGameObject.GetComponentInParent<ContentSizeFitter>();
        if (sizeFitter != null) sizeFitter.enabled = false;
        var gridLayout = targetGameObject.GetComponentInParent<GridLayoutGroup>();
        if (gridLayout != null) gridLayout.enabled = false;
        var horizontalLayout = targetGameObject.GetComponentInParent<HorizontalLayoutGroup>();
        if (horizontalLayout != null) horizontalLayout.enabled = false;
        var verticalLayout = targetGameObject.GetComponentInParent<VerticalLayoutGroup>();
        if (verticalLayout != null) verticalLayout.enabled = false;
    }

    void EnableLayout() {
        var sizeFitter = targetGameObject.GetComponentInParent<ContentSizeFitter>();
        if (sizeFitter != null) sizeFitter.enabled = true;
        var gridLayout = targetGameObject.GetComponentInParent<GridLayoutGroup>();
        if (gridLayout != null) gridLayout.enabled = true;
        var horizontalLayout = targetGameObject.GetComponentInParent<HorizontalLayoutGroup>();
        if (horizontalLayout != null) horizontalLayout.enabled = true;
        var verticalLayout = targetGameObject.GetComponentInParent<VerticalLayoutGroup>();
        if (verticalLayout != null) verticalLayout.enabled = true;
    }

    [ContextMenu("Toggle Step")]
    void ToggleStep(){
        if(isOn) HideStep();
        else ShowStep();
    }

    [ContextMenu("ResetTutorial")]
    void ResetTutorial(){
        PlayerPrefs.SetInt("CurrentTutorialStep", 0);
    }
}
