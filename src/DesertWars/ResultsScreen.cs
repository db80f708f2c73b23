/*
 * Shows the post-battle results screen. When enabled it reads the stored battle result and the
 * active car, fills in names, levels, death, kill and pickup counts and rewards, then reveals
 * award stars, king chest progress and reward blocks one after another through short coroutines.
 * Those coroutines share the _delay and _premDelay fields: any call that turns something on
 * advances them before its first wait, so the next call made in the same frame picks up a later
 * start time. Update refreshes the experience counter and the king chest and ads crate cooldown
 * texts every frame. Buying premium while the screen is visible refreshes both reward panels and
 * grants the premium bonus; either receive button closes the screen and clears the stored result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using DG.Tweening;
using LordaraLib;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class ResultsScreen : MonoBehaviour
	{
		/// <summary>
		/// Injected fields stay null until Awake calls BuildUp, so nothing may use them before
		/// Awake has run.
		/// </summary>
		[Dependency] Gui _gui;
		[Dependency] BattleResultsModule _battleResultsModule;
		[Dependency] PremiumModule _premiumModule;
		[Dependency] SharedTime _sharedTime;
		[Dependency] DefinitionsContainer _definitionsContainer;
		[Dependency] CarsModule _carsModule;
		[Dependency] HonorPointsCalculator _honorPointsCalculator;
		[Dependency] DesertWarsPurchaser _purchaser;
		[Dependency] Rarity _rarity;
		[Dependency] ScoreboardStateHolder _scoreboardStateHolder;
		[Dependency] LocalizationData _localizationData;
		[Dependency] SpritesDatabase _spritesDatabase;
		[Dependency] KingChestModule _kingChestModule;
		[Dependency] AdsManager _ads;
		[Dependency] ChestSlotsModule _chestSlotsModule;
		[Dependency] ExperienceModule _experienceModule;

		[Header("Player")]
		[SerializeField] TextMeshProUGUI _carName;
		[SerializeField] TextMeshProUGUI _weaponName, _upgradeText, _upgrade;
		[SerializeField] Image _icon;

		[Header("Exp")]
		[SerializeField] TextMeshProUGUI _expTxt;
		[SerializeField] TextMeshProUGUI _earnedExpTxt;
		[SerializeField] Image _lastExpSld;
		[SerializeField] Image _earnedExpSld;
		
		[Header("Statistics block")]
		[SerializeField] TextMeshProUGUI _deaths;
		[SerializeField] TextMeshProUGUI _kills;
		[SerializeField] TextMeshProUGUI _barrels;

		[Header("Stars")]
		[SerializeField] GameObject _pickups;
		[SerializeField] GameObject _mvp;
		[SerializeField] Image _victoryStar;
		[SerializeField] Image _fragsStar;
		[SerializeField] Image _pickupsStar;
		[SerializeField] Image _mvpStar;
		[SerializeField] TweenAnimation _kingChestTween;
		[SerializeField] TweenAnimation _kingStarTween;

		[Header("No premium")]
		[SerializeField] CanvasGroup _noPremiumGroup;
		[SerializeField] GameObject _ingameRewardGo;
		[SerializeField] TextMeshProUGUI _ingame;
		[SerializeField] GameObject _chestMoneyGo;
		[SerializeField] TextMeshProUGUI _chestMoney;
		[SerializeField] Button _receiveButton;
		[SerializeField] GameObject _crate;
		[SerializeField] TextMeshProUGUI _crateTxt;
		[SerializeField] TextMeshProUGUI _premiumCrateTxt;
		[SerializeField] GameObject _adsCrateNoPremium;
		[SerializeField] TextMeshProUGUI _adsBtnText;
		[SerializeField] TextMeshProUGUI _adsCrateText;
		[SerializeField] TextMeshProUGUI _adsCrateCooldown;

		[Header("Premium")]
		[SerializeField] CanvasGroup _premiumGroup;
		[SerializeField] TextMeshProUGUI _ingamePremium;
		[SerializeField] TextMeshProUGUI _chestMoneyPremium;
		[SerializeField] TextMeshProUGUI _realPremium;
		[SerializeField] TextMeshProUGUI _victoryCount;
		[SerializeField] GameObject _getPremiumButton;
		[SerializeField] Image[] _premiumStars;
		[SerializeField] TweenAnimation[] _premiumStarsTweens;
		[SerializeField] GameObject _premiumChestMoneyGo;
		[SerializeField] GameObject _premiumIngameGo;
		[SerializeField] GameObject _premiumRealGo;
		[SerializeField] GameObject _premiumCrateGo;
		[SerializeField] GameObject _premiumDefaultCrateGo;
		[SerializeField] GameObject _premiumAdsCrateGo;
		[SerializeField] TextMeshProUGUI _premiumAdsBtnText;
		[SerializeField] TextMeshProUGUI _premiumAdsCrateText;
		[SerializeField] TextMeshProUGUI _premiumAdsCrateCooldown;

		[Header("Stuff to visualize active subscription")]
		[SerializeField] private Image _maskBG;
		[SerializeField] private Mask _maskPremium;
		[SerializeField] private GameObject _maskUnderline;
		[SerializeField] private Image _maskBG_forPremBlock;
		[SerializeField] private Mask _maskPremium_forPremBlock;
		[SerializeField] private GameObject _maskUnderline_forPremBlock;
		[SerializeField] private Button _receiveWithPremiumButton;

		[Header("Captions")]
		[SerializeField] GameObject _victory;
		[SerializeField] GameObject _defeat;

		[Header("Settings")]
		[SerializeField] float _transparentCanvasGroupAlpha;

		[Header("King Chest")]
		[SerializeField] Color _kingChestInactiveColor;
		[SerializeField] Color _kingChestActiveColor;
		[SerializeField] Image _kingChestIcon;
		[SerializeField] Button _kingChestButton;
		[SerializeField] Slider _kingChestSlider;
		[SerializeField] TextMeshProUGUI _kingChestCounter;
		[SerializeField] GameObject _cooldownBlocker;
		[SerializeField] TextMeshProUGUI _cooldownText;

		[SerializeField] GameObject _isCubeMode;
		
		/// <summary>
		/// Running start times for the staggered reveals; SetActive and Enable add 0.4 to them
		/// whenever they turn something on with incrementDelay set.
		/// </summary>
		float _delay, _premDelay;
		float _starsDelay;

		/// <summary>
		/// Set in OnEnable and read by ShowGainedExp to pick victory or defeat experience.
		/// </summary>
		S.BattleResult result;
		/// <summary>
		/// Tweened from the pre-battle experience up to the current value; Update prints it every
		/// frame.
		/// </summary>
		int expAmount;
		string expString;

		/// <summary>
		/// Capacity and maximum capacity are both 128, so a text built here longer than 128
		/// characters throws; every user resets Length to 0 first.
		/// </summary>
		private readonly StringBuilder _stringBuilder = new StringBuilder(128, 128);

		void Awake()
		{
			// Must come first so the injected modules exist before the subscription below.
			ContainerHolder.Container.BuildUp(this);
			// Undone in OnDestroy rather than OnDisable, so the handler stays attached while the
			// screen is hidden.
			_premiumModule.OnBuyPremium.Subscribe(OnBuyPremium);
			// Hidden here so the coroutines started in OnEnable can bring them in one at a time.
			_victoryStar.gameObject.SetActive(false);
			_fragsStar.gameObject.SetActive(false);
			_pickupsStar.gameObject.SetActive(false);
			_mvpStar.gameObject.SetActive(false);
			_premiumCrateGo.gameObject.SetActive(false);
			_premiumIngameGo.gameObject.SetActive(false);
			_premiumRealGo.gameObject.SetActive(false);
			_ingameRewardGo.gameObject.SetActive(false);
			_premiumChestMoneyGo.gameObject.SetActive(false);
			_chestMoneyGo.gameObject.SetActive(false);
			_crate.gameObject.SetActive(false);
			_premiumDefaultCrateGo.gameObject.SetActive(false);
			_kingChestButton.onClick.AddListener(OnKingChestClick);
			_isCubeMode.SetActiveFast(GameModePicker.GameMode == GameMode.GrabPoints);
		}

		void OnDestroy()
		{
			_premiumModule.OnBuyPremium.Unsubscribe(OnBuyPremium);
			_kingChestButton.onClick.RemoveListener(OnKingChestClick);
		}

		void OnEnable()
		{
			result = _battleResultsModule.Results;
			var carState = _carsModule.ActiveCarClone;
			var carDef = _definitionsContainer.Defs.CarDefDict[carState.CarId];
			var carUpgradeDef = _definitionsContainer.Defs.CarUpgradeDefDict[carState.UpgradeId];
			var weaponDef = _definitionsContainer.Defs.WeaponDefDict[carState.MainWeaponId];
			var weaponUpgradeDef = _definitionsContainer.Defs.WeaponUpgradeDefDict[carState.MainWeaponUpgradeId];

			_carName.text = _localizationData.Get(carDef.Name);
			_carName.color = _rarity.GetRarity(carDef.Rarity).Color;
			// Levels are stored zero-based and shown one-based: level 0 displays as "1".
			_upgrade.text = (carUpgradeDef.Level + 1).ToString();
			_upgradeText.text = $"{weaponUpgradeDef.Level + 1}";
			_weaponName.text = _localizationData.Get(weaponDef.Name);
			_weaponName.color = _rarity.GetRarity(weaponDef.Rarity).Color;
			_icon.gameObject.SetActiveFast(true);
			_icon.sprite = _spritesDatabase.GetSprite(carDef.Icon);

			_deaths.text = result.Deaths.ToString(CultureInfo.InvariantCulture);
			_kills.text = result.Destroyed.ToString(CultureInfo.InvariantCulture);
			_barrels.text = result.Collected.ToString(CultureInfo.InvariantCulture);

			_ingame.text = _battleResultsModule.GetBattleRevenueIngame().ToStringFast();
			// The same figures are fetched again with the flag set to fill the premium panel's
			// labels.
			_ingamePremium.text = _battleResultsModule.GetBattleRevenueIngame(true).ToStringFast();
			_realPremium.text = _battleResultsModule.GetBattleRevenueReal().ToStringFast();

			_chestMoney.text = _battleResultsModule.GetBattleChestMoneyReward().ToStringFast();
			_chestMoneyPremium.text = _battleResultsModule.GetBattleChestMoneyReward(true).ToStringFast();

			_stringBuilder.Length = 0;
			_stringBuilder.Append(_localizationData.Get("QuestCollect"));
			_adsBtnText.SetText(_stringBuilder);
			_premiumAdsBtnText.SetText(_stringBuilder);

			_victory.SetActiveFast(result.Victory);
			_defeat.SetActiveFast(!result.Victory);


			// Added on every showing; OnDisable removes all listeners so they do not pile up
			// across showings.
			_receiveButton.onClick.AddListener(Close);
			_receiveWithPremiumButton.onClick.AddListener(Close);

			// One star per award, so numStars runs from 0 to 4.
			int numStars = 0;
			if (result.Victory) numStars += 1;
			if (result.MostKills) numStars += 1;
			if (result.MostPickups) numStars += 1;
			if (result.MVP) numStars += 1;

			// Starts below the total by this battle's stars so the loop counts up to it: Stars 10
			// and numStars 3 gives 7, then shows 8, 9, 10.
			int counter = _kingChestModule.Stars - numStars;
			// The timeline of an earlier showing is dropped, so the count steps with this showing's stars.
			_delay = 0;

			// Stepping only runs while the chest is neither cooling down nor ready; a ready chest
			// shows its total at once below.
			if (!_kingChestModule.IsInCooldown(_sharedTime.Now) && !_kingChestModule.CanOpen()) {
				for (int i = 0; i < numStars; i++) {
					++counter;
					// Each step is queued with _delay, which the star tween's Enable pushes out by
					// 0.4s, so the steps come 0.4s apart from the start of this showing.
					StartCoroutine(SetText(_kingChestCounter, _delay, counter.ToStringFast()));
					StartCoroutine(Enable(_kingStarTween, _delay, true));
				}
			}

			if (_kingChestModule.CanOpen()) {
				_stringBuilder.Length = 0;
				// 25 is the denominator shown here and the divisor for the slider in SetText.
				_stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>/{1}", _kingChestModule.Stars, 25);
				_kingChestCounter.SetText(_stringBuilder);
			}


			// Reset so the star reveals start from zero again. Trace with only Victory and MVP:
			// the victory star appears at 0 and pushes _delay to 0.4; the frags and pickups stars
			// receive 0.4 but stay hidden and add nothing; the MVP star appears at 0.4, so the
			// king chest tween starts at 0.8.
			_delay = 0;

			StartCoroutine(SetActive(_victoryStar.gameObject, _delay, result.Victory));
			StartCoroutine(SetActive(_fragsStar.gameObject, _delay, result.MostKills));
			StartCoroutine(SetActive(_pickupsStar.gameObject, _delay, result.MostPickups));
			StartCoroutine(SetActive(_mvpStar.gameObject, _delay, result.MVP));
			StartCoroutine(Enable(_kingChestTween, _delay, _kingChestModule.CanOpen()));


			// Reward blocks follow the stars; revealing chest money adds 0.4 to _premDelay, so on
			// a victory the in-game reward comes 0.4s after it.
			_premDelay = _delay;
			StartCoroutine(SetActive(_chestMoneyGo, _premDelay, true));
			if (result.Victory)
				StartCoroutine(SetActive(_ingameRewardGo, _premDelay, result.Victory));


			var starsColor = _rarity.GetRarity(3).Color;

			int numPremiumStars = 1;
			// Stars with an index below this count light up; with 2, the first two light and the
			// third stays gray.
			numPremiumStars = _battleResultsModule.PremiumChestStars;

			float accomulatedTime = _delay;
			float added = 0;
			// Each premium star lights 0.1s after the previous, starting at _delay; incrementDelay
			// is false so they do not push the shared timeline.
			for (int i = 0; i < 3; i++) {
				// Reset to gray on every showing so stars lit in an earlier showing wait for their
				// turn.
				_premiumStars[i].color = Color.gray;
				StartCoroutine(SetColor(_premiumStars[i], accomulatedTime, i < numPremiumStars, starsColor));
				StartCoroutine(Enable(_premiumStarsTweens[i], accomulatedTime, i < numPremiumStars, false));
				accomulatedTime += 0.1f;
				added += 0.1f;
			}
			
			// Runs after the three stars, at _delay + 0.3; the icon turns gray when the chest
			// cannot be opened.
			StartCoroutine(SetColor(_kingChestIcon, accomulatedTime, _kingChestModule.CanOpen(), _kingChestActiveColor));
			// The premium crate appears only when all three stars are earned.
			StartCoroutine(SetActive(_premiumCrateGo, accomulatedTime, numPremiumStars >= 3));
			_premDelay = _delay + added / 2;
			StartCoroutine(SetActive(_premiumChestMoneyGo, _premDelay, true));
			if (result.Victory) {
				StartCoroutine(SetActive(_premiumIngameGo, _premDelay, result.Victory));
				StartCoroutine(SetActive(_premiumRealGo, _premDelay, result.Victory));
			}


			_victoryCount.text = $"{_localizationData.Get("Victory")} {numPremiumStars}/3";


			// The pickups award row shows only in GrabPoints mode and the MVP row only in
			// TeamDeathmatch.
			_pickups.SetActive(GameModePicker.GameMode == GameMode.GrabPoints);
			_mvp.SetActive(GameModePicker.GameMode == GameMode.TeamDeathmatch);

			UpdatePremiumState();

			ShowGainedExp();

			MasterAudio.PlaySound("CreditCalculation");
		}

		/// <summary>
		/// Gets the experience earned this battle from the definitions for the current level and
		/// the result, then animates from current minus that gain up to current. Example: Exp 450,
		/// NextLevelExp 1000, gain 30 gives a start of 0.42 and an end of 0.45; the gap 0.03 is
		/// under 0.05, so the end becomes 0.50.
		/// </summary>
		[ContextMenu("ShowGainedExp")]
		public void ShowGainedExp()
		{
			StringCache.builder.Length = 0;

			var defBattleRevenue = result.Victory
				? _definitionsContainer.Defs.BattleRevenueDefs[_experienceModule.Level].VictoryExp
				: _definitionsContainer.Defs.BattleRevenueDefs[_experienceModule.Level].DefeatExp;

			expAmount = _experienceModule.Exp - defBattleRevenue;

			StringCache.builder.ConcatFormat("/{0}", _experienceModule.NextLevelExp);
			_expTxt.SetText(StringCache.builder);

			var fillAmount = (float) (_experienceModule.Exp - defBattleRevenue) / _experienceModule.NextLevelExp;
			var endPos = (float) _experienceModule.Exp / _experienceModule.NextLevelExp;

			// Makes a small gain show at least 0.05 of the bar.
			if (endPos - fillAmount < 0.05) {
				endPos += 0.05f;
			}

			// Both bars start at the old value and only the earned bar moves, so the gap between
			// them shows the gain.
			_lastExpSld.fillAmount = fillAmount;
			_earnedExpSld.fillAmount = fillAmount;

			Sequence sequence = DOTween.Sequence();
			// Insert at 0 runs the counter tween alongside the bar tween: both start after 2s and
			// last 1s.
			sequence
				.Append(DOTween.To(() => _earnedExpSld.fillAmount, x => _earnedExpSld.fillAmount = x, endPos, 1).SetDelay(2))
				.Insert(0,
					DOTween.To(() => expAmount, x => expAmount = x, _experienceModule.Exp, 1).SetDelay(2));
			sequence.Play();
		}

		void OnDisable()
		{
			_receiveButton.onClick.RemoveAllListeners();
			_receiveWithPremiumButton.onClick.RemoveAllListeners();
		}

		void Update()
		{
			StringCache.builder.Length = 0;
			StringCache.builder.Append(expAmount);
			_earnedExpTxt.SetText(StringCache.builder);

			UpdateKingChest();

			var cooldown = _chestSlotsModule.GetAdsChestCooldown(_sharedTime.Now);

			// The text is only rewritten while the cooldown is not negative; after that the last
			// text stays.
			if (cooldown.TotalSeconds >= 0) {
				_stringBuilder.Length = 0;
				_stringBuilder.ConcatFormat("{0} \n<size=80%><color=#FF4B4BFF>{1}h {2}m {3}s</color></size>", _localizationData.Get("AdsCrate"), _chestSlotsModule.GetAdsChestCooldown(_sharedTime.Now).Hours,
					_chestSlotsModule.GetAdsChestCooldown(_sharedTime.Now).Minutes, _chestSlotsModule.GetAdsChestCooldown(_sharedTime.Now).Seconds);
				_adsCrateText.SetText(_stringBuilder);
				_premiumAdsCrateText.SetText(_stringBuilder);
			}
		}

		void OnKingChestClick()
		{
			if (_kingChestModule.CanOpen()) {
				var rewards = LordaraLib.SharedLogicClient.SharedLogicCommand.KingChestModule.TryOpenChest();
				var chestScreen = _gui.Show<ChestPopupScreen>(GuiScreenType.Hud);
				chestScreen.ShowRewards("chest_crown", rewards);
			} else {
				_gui.Show<SuperChestPopupScreen>(GuiScreenType.Hud);
			}
		}

		void UpdateKingChest()
		{
			_cooldownBlocker.SetActiveFast(_kingChestModule.IsInCooldown(_sharedTime.Now));
			_stringBuilder.Length = 0;
			// Rewritten every frame even while the cooldown blocker is hidden.
			_stringBuilder.ConcatFormat("{0} \n{1}h {2}m {3}s", _localizationData.Get("NextKingchestInTime"), _kingChestModule.cooldown.Hours,
				_kingChestModule.cooldown.Minutes, _kingChestModule.cooldown.Seconds);
			_cooldownText.SetText(_stringBuilder);
		}

		void OnBuyPremium()
		{
			// The subscription outlives OnDisable, so purchases made while the screen is hidden
			// are skipped here.
			if (!gameObject.activeSelf)
				return;
			StartCoroutine(DelayedPremiumBonus());
		}

		IEnumerator DelayedPremiumBonus()
		{
			yield return null; //чтоб проиграть активацию
			UpdatePremiumState();
			// Runs after UpdatePremiumState and passes the subscription state as it stands now.
			SharedLogicCommand.BattleResultsModule.GivePremiumAccountBonus(_purchaser.IsAnySubscriptionActive());
		}

		void UpdatePremiumState()
		{
			var premiumActive = _purchaser.IsAnySubscriptionActive();
			_getPremiumButton.SetActiveFast(!premiumActive);
			_receiveButton.gameObject.SetActiveFast(!premiumActive);
			_receiveWithPremiumButton.gameObject.SetActiveFast(premiumActive);
			// Each element pair is switched in opposite directions, so only one panel looks active
			// at a time.
			_premiumGroup.alpha = premiumActive ? 1 : _transparentCanvasGroupAlpha;
			_noPremiumGroup.alpha = premiumActive ? _transparentCanvasGroupAlpha : 1;
			_maskBG.enabled = premiumActive;
			_maskBG_forPremBlock.enabled = !premiumActive;
			_maskPremium.enabled = premiumActive;
			_maskPremium_forPremBlock.enabled = !premiumActive;
			_maskUnderline.SetActiveFast(premiumActive);
			_maskUnderline_forPremBlock.SetActiveFast(!premiumActive);
		}

		public void BuyPremium()
		{
			_gui.Show<PremiumScreen>(GuiScreenType.Hud);
		}

		public void Close()
		{
			_gui.Close(gameObject);
			// The screen is closed before the stored battle result is cleared.
			SharedLogicCommand.BattleResultsModule.CleanResult();
		}

		/// <summary>
		/// Everything before the first yield runs inside the StartCoroutine call, so the delay
		/// increase is visible to the next call made in the same frame; hidden objects still wait
		/// their turn, then get deactivated.
		/// </summary>
		IEnumerator SetActive(GameObject obj, float delay, bool isActive, bool incrementDelay = true)
		{
			if (isActive) {
				if (incrementDelay) {
					_delay += 0.4f;
					_premDelay += 0.4f;
					_starsDelay += 0.4f;
				}
			}

			yield return new WaitForSeconds(delay);
			obj.SetActive(isActive);
		}

		/// <summary>
		/// Switches the tween on for 0.35s and then off again; with isActive false it just stays
		/// off after the wait.
		/// </summary>
		IEnumerator Enable(TweenAnimation obj, float delay, bool isActive, bool incrementDelay = true)
		{
			if (isActive) {
				if (incrementDelay) {
					_delay += 0.4f;
					_premDelay += 0.4f;
					_starsDelay += 0.4f;
				}
			}

			yield return new WaitForSeconds(delay);
			obj.enabled = isActive;
			yield return new WaitForSeconds(0.35f);
			obj.enabled = false;
		}

		IEnumerator SetColor(Image image, float delay, bool isOnColor, Color onColor)
		{
			yield return new WaitForSeconds(delay);
			image.color = isOnColor ? onColor : Color.gray;
		}

		IEnumerator SetText(TextMeshProUGUI text, float delay, string value)
		{
			yield return new WaitForSeconds(delay);
			_stringBuilder.Length = 0;
			_stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>/{1}", value, 25);
			text.SetText(_stringBuilder);
			// The slider uses the chest's real total, not the stepped value, so it shows final
			// progress from the first step on.
			_kingChestSlider.value = (float)_kingChestModule.Stars / 25;
		}

		/// <summary>
		/// Only closes the screen.
		/// </summary>
		void WatchAds()
		{
			Close();
		}
	}
}
