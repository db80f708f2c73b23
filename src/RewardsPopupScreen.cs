/*
 * Runs the reward sequence after a chest is opened. ShowRewards stores the rewards and starts
 * WaitAndStart, which one frame later shows the first reward as a large card. Each Claim moves to
 * the next card. After the last card, ShowAllRewards fills a pooled grid with every reward one at
 * a time and then shows OK, which closes the popup and notifies ChestAnimator. Update redraws the
 * counters and the slider every frame by interpolating from beforeAmount to currentAmount by
 * progressBarValue. Tapping the screen while a single card shows speeds up its animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using I2.Loc;
using LordaraLib.EconomySystem;
using LordaraLib.JsonSerializable;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RewardsPopupScreen : MonoBehaviour, IPointerClickHandler
{
    [Dependency] private MoneyModule _moneyModule;
    [Dependency] private WeaponsModule _weaponsModule;
    [Dependency] private CarsModule _carsModule;
    [Dependency] private LocalizationData _localizationData;
    [Dependency] private Gui _gui;
    [Dependency] private Rarity _rarity;
    [Dependency] private Definitions _definitions;
    [Dependency] private SpritesDatabase _spritesDatabase;
    [Dependency] private ChestAnimator _chestAnimator;
    
    [SerializeField] private GameObject rewardBlock;
    [SerializeField] private GameObject allRewardsBlock;
    [SerializeField] private GridLayoutGroup allRewardsGrid;
    [SerializeField] private ScrollRect scrollRect;

    [Header("Reward info")]
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI tokensAmount;
    [SerializeField] private TextMeshProUGUI moneyAmount;
    [SerializeField] private TextMeshProUGUI rewardType;
    [SerializeField] private TextMeshProUGUI rewardName;
    [SerializeField] private TextMeshProUGUI lootBoxName;
    [SerializeField] private TextMeshProUGUI nextLevel;
    [SerializeField] private GameObject _readyToUpgrade;

    [Header("Reward card")] 
    [SerializeField] private ParticleSystem _particle;
    [SerializeField] private Image _blur;
    [SerializeField] private Image _blurBig;
    [SerializeField] private Image _overlay;
    [SerializeField] private Image _carTokenIcon;
    [SerializeField] private Image _weaponTokenIcon;
    [SerializeField] private Image _softIcon;
    [SerializeField] private Image _border;
    [SerializeField] private TextMeshProUGUI _amount;
    [SerializeField] private Tooltip _tooltip;
    
    [Header("Buttons")]
    [SerializeField] Button claimButton;
    [SerializeField] Button okButton;
    [SerializeField] Button speedupSmallRewards;
    [SerializeField] private ChestRewardItem rewardItemPrefab;
    [SerializeField] private GameObject window;
    public TextMeshProUGUI tapToOpen;
    [Range(0, 1)]
    [SerializeField] private float progressBarValue;
    private Animator animator;
    /// <summary>
    /// These defaults apply only until SetupReward sets each value for a reward.
    /// </summary>
    private int tokensNeeded = 5;
    private int currentRewardIndex;
    private int beforeAmount = 15;
    private int currentAmount = 15;
    private ChestDef _def;
    private List<ChestsRewardDef> _rewards;
    /// <summary>
    /// Scales how fast the per-item delay in the grid runs down: 1 by default, 5 after the speed-up
    /// button is pressed. WaitAndStart resets it to 1.
    /// </summary>
    private float smallRewardsSpeedFacor = 1f;
    /// <summary>
    /// True while the grid is shown; it stops OnPointerClick from speeding up the animator.
    /// </summary>
    private bool showAll;
    /// <summary>
    /// Grid items are kept between openings. The pool only grows, and items beyond the current
    /// reward count are hidden.
    /// </summary>
    private List<ChestRewardItem> _smallRewardItems = new List<ChestRewardItem>();

    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        animator = GetComponent<Animator>();
        claimButton.onClick.AddListener(Claim);
        okButton.onClick.AddListener(() => Close());
        speedupSmallRewards.onClick.AddListener(() => smallRewardsSpeedFacor = 5f);
    }

    void OnEnable()
    {
        window.SetActive(false);
        tapToOpen.enabled = true;
        // The reward card is hidden through its CanvasGroup alpha while the tap-to-open prompt is
        // shown.
        rewardBlock.GetComponent<CanvasGroup>().alpha = 0f;
    }

    public void ShowRewards(ChestDef def, List<ChestsRewardDef> rewards)
    {
        _rewards = rewards;
        _def = def;
        tapToOpen.enabled = false;
        claimButton.gameObject.SetActive(true);
        okButton.gameObject.SetActive(false);
        // Stopping all coroutines cancels a sequence that is still running from an earlier call,
        // including its grid fill, before the new one starts.
        StopAllCoroutines();
        StartCoroutine(WaitAndStart());
    }

    private IEnumerator WaitAndStart()
    {
        allRewardsBlock.SetActive(false);
        // The grid is hidden at once, but the card is shown one frame later.
        yield return null;
        rewardBlock.SetActive(true);
        window.SetActive(true);
        rewardBlock.GetComponent<CanvasGroup>().alpha = 1f;
        // With no chest definition, a generic congratulations title is used.
        lootBoxName.text = _def != null ? _localizationData.Get(_def.Name) : _localizationData.Get("Congratulations");
        currentRewardIndex = 0;
        smallRewardsSpeedFacor = 1f;
        // The first reward is read without a check, so the list must hold at least one entry.
        SetupReward(_rewards[0]);
        animator.speed = 1f;
        animator.Play("reward_anim", 0, 0);
        claimButton.gameObject.SetActive(false);
        // Claim stays hidden for one second, unless SpeedUp shows it sooner.
        enableClaimButton = StartCoroutine(EnableClaimButton());
    }

    private Coroutine enableClaimButton = null;

    private IEnumerator EnableClaimButton()
    {
        yield return  new WaitForSeconds(1f);
        claimButton.gameObject.SetActive(true);
    }
    
    public void Claim()
    {
        // Stops any pending enable so that it cannot show the button after this claim hides it
        // again.
        if (enableClaimButton != null)
        {
            StopCoroutine(enableClaimButton);
        }
        // With 3 rewards, the claims at indices 0 and 1 advance to the next card, and the claim at
        // index 2 switches to the grid.
        if (currentRewardIndex < _rewards.Count - 1)
        {
            currentRewardIndex++;
            SetupReward(_rewards[currentRewardIndex]);
            animator.speed = 1f;
            animator.Play("reward_anim", 0, 0);
            claimButton.gameObject.SetActive(false);
            enableClaimButton = StartCoroutine(EnableClaimButton());
        }    
        else
        {
            showAll = true;
            StartCoroutine(ShowAllRewards());
        }
    }

    private ChestsRewardDef _chestsRewardDef;

    private IEnumerator ShowAllRewards()
    {
        rewardBlock.SetActive(false);
        allRewardsBlock.SetActive(true);
        claimButton.gameObject.SetActive(false);
        speedupSmallRewards.gameObject.SetActive(true);

        scrollRect.enabled = true;
        // Vector2.up is the top of the scroll area.
        scrollRect.normalizedPosition = Vector2.up;
        animator.speed = 1f;
        int itemsCount = _smallRewardItems.Count;
        // Creates only as many items as are missing. For example, with 4 pooled items and 7
        // rewards, 3 are cloned under the prefab's parent.
        for (int i = 0; i < _rewards.Count - itemsCount; i++)
        {
            ChestRewardItem newItem = Instantiate(rewardItemPrefab, rewardItemPrefab.transform.parent);
            newItem.transform.localScale = Vector3.one;
            newItem.gameObject.SetActive(true);
            _smallRewardItems.Add(newItem);
        }
        // All items are hidden first and then shown one per reward, so extra pooled items stay
        // hidden.
        for (int i = 0; i < _smallRewardItems.Count; i++)
        {
            _smallRewardItems[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < _rewards.Count; i++)
        {
            _smallRewardItems[i].gameObject.SetActive(true);
            var upgradeAvailable = false;
            // Upgrade is flagged when the tokens held reach the price of the next upgrade. Rewards
            // that are neither a car nor a weapon stay false.
            if (_definitions.CarDefDict.ContainsKey(_rewards[i].ItemId))
            {
                upgradeAvailable = _moneyModule.Tokens(_rewards[i].ItemId) >= _carsModule.GetNextOrLastUpgrade(_rewards[i].ItemId).TokenPrice;
            } else if (_definitions.WeaponDefDict.ContainsKey(_rewards[i].ItemId))
            {
                upgradeAvailable = _moneyModule.Tokens(_rewards[i].ItemId) >= _weaponsModule.GetNextOrLastUpgrade(_rewards[i].ItemId).TokenPrice;
            }
            _smallRewardItems[i].UpdateReward(_rewards[i], upgradeAvailable);
            // From index 12 on, every sixth item (12, 18, 24, …) waits a frame and starts another
            // smooth scroll toward the bottom.
            if (i > 6)
            {
                if (i % 6 == 0)
                {
                    yield return null;
                    StartCoroutine(ScrollDown());
                }
            }
            // Each item waits 0.4 s at factor 1, or about 0.08 s at factor 5.
            float timer = 0.4f;

            while (timer > 0)
            {
                yield return null;
                timer -= Time.deltaTime * smallRewardsSpeedFacor;
            }
        }
        
        claimButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(true);
        speedupSmallRewards.gameObject.SetActive(false);
        
        // Scrolling stays on only when there are more than 12 rewards.
        scrollRect.enabled = _rewards.Count > 12;
    }

    IEnumerator ScrollDown()
    {
        // Each frame moves part of the way toward the bottom and stops once y is at or below 0.01.
        // Several of these loops may run at the same time.
        while (scrollRect.normalizedPosition.y > 0.01f)
        {
            scrollRect.normalizedPosition = Vector2.Lerp(scrollRect.normalizedPosition, Vector2.zero, Time.deltaTime * 7);
            yield return null;
        }
    }

    /// <summary>
    /// Fills the large card. It handles "ingame" money and "tokens"; for any other type it only
    /// hides the three icons.
    /// </summary>
    void SetupReward(ChestsRewardDef reward)
    {
        _chestsRewardDef = reward;
        _carTokenIcon.gameObject.SetActive(false);
        _weaponTokenIcon.gameObject.SetActive(false);
        _softIcon.gameObject.SetActive(false);
        Color color;
        var main = _particle.main;
        if (reward.ItemType == "ingame")
        {
            _softIcon.gameObject.SetActive(true);
            color = Color.white;
            _border.color = color;
            
            // The blurs, overlay and particles use 0.6 alpha, while the border stays opaque.
            color.a = 0.6f;
            _blur.color = color;
            _blurBig.color = color;
            _overlay.color = color;
            main.startColor = color;
            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("+{0}<sprite name=money_soft>", reward.Amount);
            _amount.SetText(StringCache.builder);
            // The current balance is taken as already including the reward. For example, a balance
            // of 150 and a reward of 50 animate from 100 to 150.
            currentAmount = _moneyModule.Ingame;
            beforeAmount = currentAmount - reward.Amount;
            
            moneyAmount.gameObject.SetActive(true);
            slider.gameObject.SetActive(false);
            
            Color rewardColor = color;
            // The type label color is a darker copy at full opacity; white becomes (0.75, 0.75,
            // 0.75, 1).
            rewardColor *= 0.75f;
            rewardColor.a = 1;
            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("<color=#{0}>{1}", 
                ColorUnitls.ColorToHex(rewardColor), _localizationData.Get("resource"));
            rewardType.SetText(StringCache.builder);
            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("{0}", 
                _localizationData.Get("bank_inapp"));
            rewardName.SetText(StringCache.builder);
            _tooltip.SetupTooltip(Tooltip.TipType.SoftMoney);
            _particle.Play();
        }
        else if (reward.ItemType == "tokens")
        {
            // Cars are searched first, then weapons. The id must match one of them, or item is
            // null when its Icon is read.
            BaseItem item = _definitions.CarDefs.FirstOrDefault(c => c.Id == reward.ItemId);
            if (item == null)
            {
                item = _definitions.WeaponDefs.FirstOrDefault(w => w.Id == reward.ItemId);
                var sprite = _spritesDatabase.GetSprite(item.Icon);
                _weaponTokenIcon.gameObject.SetActive(true);
                _weaponTokenIcon.sprite = sprite;
            }
            else
            {
                var sprite = _spritesDatabase.GetSprite(item.Icon);
                _carTokenIcon.gameObject.SetActive(true);
                _carTokenIcon.sprite = sprite;
            }
            
            color = _rarity.GetRarity(item.Rarity).Color;
            _border.color = color;
            
            color.a = 0.6f;
            _blur.color = color;
            _blurBig.color = color;
            _overlay.color = color;
            _carTokenIcon.color = color;
            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("x{0}", reward.Amount);
            _amount.SetText(StringCache.builder);
            // Rarity is read again from the dictionaries for the labels. The name uses the
            // rarity's own hex color, and the type label uses the darkened color.
            int rarity = 0;
            if (_definitions.WeaponDefDict.ContainsKey(reward.ItemId))
            {
                rarity = _definitions.WeaponDefDict[reward.ItemId].Rarity;
            }
            else if (_definitions.CarDefDict.ContainsKey(reward.ItemId))
            {
                rarity = _definitions.CarDefDict[reward.ItemId].Rarity;
            }
            
            LootboxContentDescription lootboxContentDesc = _rarity.GetRarity(rarity);
            Color rewardColor = lootboxContentDesc.Color;
            rewardColor *= 0.75f;
            rewardColor.a = 1;
            
            if (_definitions.CarDefDict.ContainsKey(reward.ItemId))
            {
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat("<color=#{0}>{1}", 
                    lootboxContentDesc.GetHexColor(), _localizationData.Get(_definitions.CarDefDict[reward.ItemId].Name));
                rewardName.SetText(StringCache.builder);
                currentAmount = _moneyModule.Tokens(reward.ItemId);
                beforeAmount = currentAmount - reward.Amount;
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat("<color=#{0}>{1}", 
                    ColorUnitls.ColorToHex(rewardColor), _localizationData.Get(lootboxContentDesc.Car));
                rewardType.SetText(StringCache.builder);
                CarUpgradeDef nextUpgrade = _carsModule.GetNextOrLastUpgrade(reward.ItemId);
                tokensNeeded = nextUpgrade.TokenPrice;
                StringCache.builder.Length = 0;
                // Shows the upgrade's Level plus one; an upgrade at Level 3 shows "4".
                StringCache.builder.Concat(nextUpgrade.Level + 1);
                nextLevel.SetText(StringCache.builder);
                _tooltip.SetupTooltip(Tooltip.TipType.CarToken, item);
            }
            else
            {
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat("<color=#{0}>{1}", 
                    lootboxContentDesc.GetHexColor(), _localizationData.Get(reward.ItemId));
                rewardName.SetText(StringCache.builder);
                currentAmount = _moneyModule.Tokens(reward.ItemId);
                beforeAmount = currentAmount - reward.Amount;
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat("<color=#{0}>{1}", 
                    ColorUnitls.ColorToHex(rewardColor), _localizationData.Get(lootboxContentDesc.Weapon));
                rewardType.SetText(StringCache.builder);
                WeaponUpgradeDef nextUpgrade = _weaponsModule.GetNextOrLastUpgrade(reward.ItemId);
                tokensNeeded = nextUpgrade.TokenPrice;
                StringCache.builder.Length = 0;
                StringCache.builder.Concat(nextUpgrade.Level + 1);
                nextLevel.SetText(StringCache.builder);
                
                _tooltip.SetupTooltip(Tooltip.TipType.WeaponToken, item);
            }


            moneyAmount.gameObject.SetActive(false);
            slider.gameObject.SetActive(true);

            // Particles play only for rarity above 0.
            if (item.Rarity > 0)
            {
                main.startColor = color;
                _particle.Play();
            }
        }
    }


    private void Close()
    {
        _gui.Hide(gameObject);
        showAll = false;
        // ChestAnimator is told that the rewards were collected after the popup is hidden.
        _chestAnimator.OnRewardsCollected();
    }

    void Update()
    {
        StringCache.builder.Length = 0;
        StringCache.builder.ConcatFormat("<size=40><sprite name=money_soft></size> {0}", 
            beforeAmount + Mathf.RoundToInt((currentAmount - beforeAmount) * progressBarValue));
        moneyAmount.SetText(StringCache.builder);
        StringCache.builder.Length = 0;
        StringCache.builder.ConcatFormat("{0}/{1}", 
            beforeAmount + Mathf.RoundToInt((currentAmount - beforeAmount) * progressBarValue), tokensNeeded);
        tokensAmount.SetText(StringCache.builder);
        // Fill is the interpolated count divided by tokensNeeded, clamped to 0–1. Update runs for
        // money rewards too, where tokensNeeded is left over from the last token reward or the
        // default.
        slider.value = Mathf.Clamp01((beforeAmount + (currentAmount - beforeAmount) * progressBarValue) / tokensNeeded);
        // Marked ready once the interpolated count reaches the price. For example, 12/10 is ready.
        _readyToUpgrade.SetActiveFast((beforeAmount + (currentAmount - beforeAmount) * progressBarValue) / tokensNeeded >= 1);
        var color = tapToOpen.color;
        // PingPong(Time.time, 2) runs from 0 to 2, so the prompt alpha pulses between 0.15 and
        // 0.55.
        color.a = 0.15f + 0.2f * Mathf.PingPong(Time.time, 2);
        tapToOpen.color = color;
    }

    private void OnDisable()
    {
        var main = _particle.main;
        // Resets the particle color so that a later card starts from white.
        main.startColor = Color.white;
        showAll = false;
    }

    public void GoToGarage(ChestsRewardDef def)
    {
        // Closes first, then opens the car setup screen with the car selector or the main-gun
        // selector and selects the rewarded item there.
        Close();
        if (_definitions.CarDefDict.ContainsKey(def.ItemId))
        {
            CarSelectScreen carSelectScreen = _gui.Show<SetupCarScreen>(GuiScreenType.Window).DoChangeCar();
            carSelectScreen.OnSelect(def.ItemId, true);
        }
        else if (_definitions.WeaponDefDict.ContainsKey(def.ItemId))
	    {
		    WeaponSelectScreen weaponSelectScreen = _gui.Show<SetupCarScreen>(GuiScreenType.Window).DoChangeMainGun();
		    weaponSelectScreen.OnSelect(def.ItemId, true);
	    }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!showAll)
        {
            SpeedUp();
        }
    }

    public void SpeedUp()
    {
        // Plays the card animation at 10× speed and shows Claim at once, without waiting for the
        // one-second delay.
        animator.speed = 10f;
        claimButton.gameObject.SetActive(true);
    }
}
