/*
 * Runs a respawn and match-waiting screen. Setup starts a progress-bar countdown on the injected
 * update provider. The countdown fills the bar from unscaled time, shows the last-second message,
 * waits one real second and then calls the stored completion callback. RespawnNow ends the wait at
 * once, either from the paid button after hard currency is spent or from the skirmish button.
 * Separate coroutines on this component count down before a match and while waiting for opponents,
 * writing into the big label. Game-end events hide the paid button for as long as the component
 * exists.
 */
using DG.Tweening;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using LordaraLib.Utils;
using System.Collections;
using System.Text;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DesertWars {
	public class RespawnScreen : MonoBehaviour {

		/// <summary>
		/// These fields are filled by BuildUp in Awake, so they are unusable before Awake runs.
		/// </summary>
		[Dependency] private UpdateProvider    _updateProvider;
		[Dependency] private Gui              _gui;
		[Dependency] private   MoneyModule      _moneyModule;
		[Dependency] private   LocalizationData _loc;

		[SerializeField] private TextMeshProUGUI _text;
		[SerializeField] private TextMeshProUGUI _bigText;
		[SerializeField] private Image           _progressbar;
		[SerializeField] private GameObject      _progressBar;
		[SerializeField] private GameObject      _paidRespawnButton;
		[SerializeField] private TextMeshProUGUI _respawnButtonText;
		[SerializeField] private RectTransform   _respawnStatusContainer;
		[SerializeField] private Button          _skirmishButton;
        
		private float             _duration      = 7f;
		private string            _lastSecondMessage = "Get ready!";
		private float             _startTimestamp;
		/// <summary>
		/// No-op default, so the callback can be invoked even if Setup was never called.
		/// </summary>
		private System.Action     _onComplete = () => { };
		private Sequence          _bigTextTween;
		private IEnumerator       _respawnNowCoroutine;
		private IEnumerator       _countdownCoroutine;
		private const int         RespawnCost = 1;
		/// <summary>
		/// Shared between WaitForOpponents and the skirmish handler, which passes the remaining
		/// seconds to the HUD.
		/// </summary>
		private int               waitingForOpponentsTimer;
		private readonly Vector3  _respPos = new Vector3(0f, -250f, 0f);
		private StringBuilder     _stringBuilder = new StringBuilder();
		private bool              _showStatisticsScreen;
		[SerializeField] private GameObject _statistics;
		private HUD _hud;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			
			if (GameModePicker.instance != null) {
				GameModePicker.instance.GameModeObject.GameEnded += OnGameEnded;
			}

			_paidRespawnButton.SetActive(false);
			_respawnButtonText.text = $"{_loc.Get("RespawnNow")}  {RespawnCost} <sprite name=money_hard>";

			_bigTextTween = DOTween.Sequence();
            
			// RespawnNow calls StopAllCoroutines, ending WaitForOpponents. The timer keeps its
			// last value, which is one below the number shown: after showing 30 it holds 29.
			_skirmishButton.onClick.AddListener(() => {
				RespawnNow();
				_gui.Hide(gameObject, false);
				var hud = _gui.Show<HUD>(GuiScreenType.hud, withFade: true);
				hud.StartWarmingTimer(waitingForOpponentsTimer);
				GameModePicker.instance.GameModeObject.OnPlayerRespawn();
			});

			_respawnStatusContainer.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Stops the countdown and returns the status bar to its default position whenever the
		/// screen is hidden.
		/// </summary>
		private void OnDisable() {
			KillCountdown();
			_showStatisticsScreen = false;
			MoveRespawnStatusBar();
		}

		private void OnDestroy() {
			if (GameModePicker.instance != null) {
				GameModePicker.instance.GameModeObject.GameEnded -= OnGameEnded;
			}
		}

		private void OnGameEnded() {
			ActivatePaidButton(false);
		}

		public void Setup(string processMessage, string lastSecondMessage, float duration, System.Action onComplete) {
			// Stops any earlier countdown first, so two coroutines never fill the bar at once.
			KillCountdown();

			_startTimestamp   = Time.unscaledTime;
			_text.text        = processMessage;
			_duration         = duration;
			_lastSecondMessage = lastSecondMessage;
			_onComplete       = onComplete;
			_progressbar.fillAmount = 0f;

			// Runs on the update provider, not this component, so StopAllCoroutines here does not
			// stop it. Only KillCountdown or Close can.
			_countdownCoroutine = Countdown();
			_updateProvider.StartCoroutine(_countdownCoroutine);
			_onComplete = onComplete;
		}

		/// <summary>
		/// False puts the bar at the origin. True moves it 250 units down.
		/// </summary>
		public void MoveRespawnStatusBar(bool onRespawn = false) {
			_respawnStatusContainer.anchoredPosition = !onRespawn 
				? Vector3.zero
				: _respPos;
		}

		public void Setup(string processMessage, string lastSecondMessage,
			float duration, System.Action onComplete, bool showStatisticsScreen = false, bool showPogressBar = true) {
			_showStatisticsScreen = showStatisticsScreen;
			Setup(processMessage, lastSecondMessage, duration, onComplete);
			// On the statistics screen the paid button stays hidden. Otherwise it also needs the
			// match to have started.
			ActivatePaidButton(!_showStatisticsScreen);
			_progressBar.SetActive(showPogressBar);
			// Set here as well because ActivatePaidButton returns early when there is no game
			// mode.
			_paidRespawnButton.GetComponent<Button>().interactable = _moneyModule.Real >= RespawnCost;
			
			_hud = _gui.Get<HUD>();
			if (!_showStatisticsScreen) {
				_hud.Respawning = true;
			} else {
				// The skirmish button appears only for waits of at least 10 seconds.
				_skirmishButton.gameObject.SetActive(duration >= 10);
			}
        }

		private Coroutine _waitForOpponents;
		
		public void BeginStartingMatchCountdown(int amount) {
			_skirmishButton.gameObject.SetActive(false);
			
			// Stops the opponent wait, so only one coroutine writes the big label.
			if (!(_waitForOpponents is null)) {
				StopCoroutine(_waitForOpponents);
			}
			
			StartCoroutine(StartingMatchCountdown(amount));
		}
		
		public IEnumerator StartingMatchCountdown(int amount, bool isBigText = false) {
			int timeLeft = amount;

			MoveRespawnStatusBar();
			_text.SetText(_loc.Get("Getready"));

			// Runs amount + 1 steps, one per scaled second. An amount of 3 shows 3, 2, 1, then
			// "Go!".
			while (timeLeft >= 0) {
				if (timeLeft > 0) {
					ChangeWithTween(ref _bigTextTween, _bigText, StringCache.ToStringFast(timeLeft));
				} else {
					ChangeWithTween(ref _bigTextTween, _bigText, "Go!");
				}

				timeLeft--;
				yield return new WaitForSeconds(1f);
			}
		}

		public void StartWaitingForOpponents(int amount) {
			_waitForOpponents = StartCoroutine(WaitForOpponents(amount));
		}
		
		public IEnumerator WaitForOpponents(int amount, bool isBigText = false) {
			waitingForOpponentsTimer = amount;

			while (waitingForOpponentsTimer >= 0) {
				_stringBuilder.Length = 0;
				_stringBuilder.Append(_loc.Get("TimeUntilMatch"));
				_stringBuilder.Append(_loc.Get(": "));
				_stringBuilder.Append(StringCache.FormatTime(System.TimeSpan.FromSeconds(waitingForOpponentsTimer), _loc));
				_bigText.SetText(_stringBuilder);
				waitingForOpponentsTimer--;

				// Hidden once fewer than two seconds remain. After showing 2 the timer becomes 1,
				// and the button is hidden.
				if (waitingForOpponentsTimer < 2) {
					_skirmishButton.gameObject.SetActive(false);
				}

				yield return new WaitForSeconds(1f);
			}
		}

		private void ChangeWithTween(ref Sequence sequence, TextMeshProUGUI label, string text, float delay = 0f) {
			// Tweens only when the text actually changes. The old sequence is killed so scale
			// tweens never stack. Each change punches the label to 1.5 in 0.05 s, then back to 1
			// in 0.2 s.
			if (label.text != text) {
				label.text = text;
				sequence?.Kill();

				sequence = DOTween.Sequence().SetDelay(delay);
				sequence.Append(label.transform.DOScale(1.5f, 0.05f));
				sequence.Append(label.transform.DOScale(1f, 0.2f));
				sequence.Play();
			}
		}

		public void OnPaidRespawnClick() {
			// Respawns only if the spend succeeds. Otherwise nothing changes.
			if (SharedLogicCommand.MoneyModule.TryToSpend(0, RespawnCost)) {
				RespawnNow();
			}
		}

		private void ActivatePaidButton(bool isActive) {
			// Without a game mode the button is left as it is.
			if (GameModePicker.instance == null) { return; }

			_paidRespawnButton.SetActive(GameModePicker.instance.GameModeObject.MatchStarted && isActive);

			if (isActive) {
				var enoughMoney = _moneyModule.Real >= RespawnCost;
				_paidRespawnButton.GetComponent<Button>().interactable = enoughMoney;
				
				// When the player cannot afford it, the button is disabled and its label switches
				// to the not-enough text.
				if (!enoughMoney) {
					_respawnButtonText.text = $"{_loc.Get("NotEnough")} <sprite name=money_hard>";
				}
				else {
					_respawnButtonText.text = $"{_loc.Get("RespawnNow")}  {RespawnCost} <sprite name=money_hard>";
				}
			}
		}

		/// <summary>
		/// Does what the end of Countdown does, but without the one-second pause. It also stops
		/// every coroutine on this component, including the match and opponent timers.
		/// </summary>
		private void RespawnNow() {
			KillCountdown();
			_text.text = _lastSecondMessage;
			ActivatePaidButton(false);
			_onComplete();
			_showStatisticsScreen = false;

			if (_hud != null) {
				_hud.Respawning = false;
			}
			
			CarScript.Player.ResetRespawnTimer();
			StopAllCoroutines();
		}

		private IEnumerator Countdown() {
			UIExtensions.SetActiveFast(_statistics, _showStatisticsScreen);

			// The loop ends once elapsed time reaches the duration. With a duration of 7, the bar
			// is full after 7 unscaled seconds.
			while (!Mathf.Approximately(_progressbar.fillAmount, 1f)) {
				float elapsed = Time.unscaledTime - _startTimestamp;
				_progressbar.fillAmount = Mathf.Clamp01(elapsed / _duration);
				yield return null;
			}
			
			_text.text = _lastSecondMessage;
			ActivatePaidButton(false);
			// Real-time pause, so the last-second message stays visible even when the game is
			// paused.
			yield return new WaitForSecondsRealtime(1f);
			KillCountdown();
			_onComplete();
			_showStatisticsScreen = false;
			
			if (_hud != null) {
				_hud.Respawning = false;
			}
		}
		
		/// <summary>
		/// Hides the screen without calling the completion callback.
		/// </summary>
		public void Close() {
			_updateProvider.StopCoroutine(_countdownCoroutine);
			_gui.Hide(gameObject, false);
		}

		private void KillCountdown() {
			// Clears the big label as well as stopping the countdown.
			_bigText.text = string.Empty;
			if (!(_countdownCoroutine is null)) {
				_updateProvider.StopCoroutine(_countdownCoroutine);
			}
		}
	}
}
