/*
 * Drives the in-match heads-up display: health, barrier and ammo bars, score and timer texts,
 * effect icons, kill feed and the two team panels of car icons with per-player counts. Awake
 * injects the [Dependency] fields, warms the effect-icon pool and subscribes to scoreboard
 * updates. Each update splits scoreboard players into the local team and the enemy team by unit
 * id. Coroutines then fill each panel slot once that unit's car exists. The rest is setters that
 * other match code calls to push values in. Update pulses score backgrounds near the win threshold
 * and switches canvas raycasting while dialogs are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityStandardAssets.CrossPlatformInput;
using TMPro;
using Object = UnityEngine.Object;

namespace DesertWars
{
    public class HUD : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency] private DefinitionsContainer _definitionsContainer;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private GrabPointsGameMode _gameMode;

		[SerializeField] private SpriteAtlas _spritesDatabase;


        #region GrabPoints

        [SerializeField] private GameObject _grabPointsPanel;
        [SerializeField] private CanvasGroup _controlsGroup;
		[SerializeField] private CanvasGroup _menuButton;

        [SerializeField] private KillFeed _killFeed;

		[Header("Drive Buttons")]
		public AxisTouchButton Throttle;
		public AxisTouchButton Brake;
		public AxisTouchButton Left;
		public AxisTouchButton Right;

        #endregion

        #region Skirmish

        [Header("Skirmish")] [SerializeField] private GameObject _skirmishPanel;
        [SerializeField] private TextMeshProUGUI _skirmishDescription;

        #endregion

        #region Scores

        [Header("Scores")] public GameObject scoresGroup;
        [SerializeField] private TeamPoints _playerTeam;
        [SerializeField] private TeamPoints _enemyTeam;
        [SerializeField] private Image _playerScoreBackground;
        [SerializeField] private Image _enemyScoreBackground;
        [SerializeField] private Material _myTeamMaterial;
        [SerializeField] private Material _enemyTeamMaterial;
        /// <summary>
        /// Last points passed to SetPoints for each side; Update reads them every frame to drive
        /// the score background alpha.
        /// </summary>
        private int _playerScore;
        private int _enemyScore;

        #endregion

        #region Bars

        /// <summary>
        /// Parent of the segmented health bars; HealthVisible toggles it.
        /// </summary>
        [Header("Health")] public GameObject _healthBarGroup;
        [SerializeField] private Image _healthBar;
        [SerializeField] private Image _armorBar;
        [SerializeField] private Image _barrier;
        [SerializeField] private HorizontalLayoutGroup _barsLayout;
        /// <summary>
        /// One segment object per healthPerBar points; SetMaxHealth activates only as many as the
        /// maximum health needs.
        /// </summary>
        [SerializeField] private GameObject[] _bars;
        [SerializeField] private TextMeshProUGUI _currentHealth;
        [SerializeField] private TextMeshProUGUI _maxHealth;
        private int _maxHealthPoints;

        [SerializeField] private RadialHealthBarWidget _radialHealthBar;
        [SerializeField] private Image _healthBase;

        #endregion

        #region Messages

        [Header("Messages")] [SerializeField] private TextMeshProUGUI _timer;
        [SerializeField] private TextMeshProUGUI _statusLine;
        [SerializeField] private Image _bigTextBG;
        [SerializeField] private TextMeshProUGUI _bigText;
        [SerializeField] private TextMeshProUGUI _countdownText;
        [SerializeField] private GameObject _inactivityLine;
        [SerializeField] private TextMeshProUGUI _inactivityText;

        #endregion

        #region Input

        [Header("Input")] public GameObject _movementButtons;
        [SerializeField] private GameObject _movementJoystick;

        #endregion

        #region Barrel counter

        [Header("Barrel")] public GameObject _barrelCounter;
        [SerializeField] private TextMeshProUGUI _barrelCounterText;

        #endregion

        #region Ammo

        [Header("Ammo")] public GameObject ammoBlock;
        [SerializeField] private Image _ammo;
        [SerializeField] private Image _reload;
        [SerializeField] private GameObject[] _ammoBars;

        #endregion

        #region Effects

        [Header("Effects")] public GameObject effectsBlock;
        [SerializeField] private EffectIcon _effectIconPrefab;
        /// <summary>
        /// Icons currently shown, in the order added; every entry is also in effectsPool.
        /// </summary>
        private readonly List<EffectIcon> effectIcons = new List<EffectIcon>();
        /// <summary>
        /// Shared by the health, time and warming texts so they can be rebuilt each call without
        /// new strings; each user clears it first.
        /// </summary>
        private readonly StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// Holds every icon ever created, active or not; an inactive icon counts as free for
        /// AddEffect to reuse.
        /// </summary>
        private readonly List<EffectIcon> effectsPool = new List<EffectIcon>(8);

        #endregion

        #region Tweens

        /// <summary>
        /// Each text keeps its own punch sequence so a new change on one label only kills that
        /// label's running animation.
        /// </summary>
        Sequence _bigTextTween;
        Sequence _statusLineTween;
        Sequence _countdownTextTween;

        #endregion

        [Header("Effects")] public GameObject statsButton;
        private MatchStatisticScreen _statsScreen;
        private MatchStatisticScreen _matchStatisticScreen;

		[Header("Team panels")]
		public Image[] _playerTeamIcons;
		public TextMeshProUGUI[] _playerTeamCubes;
		public Image[] _enemyTeamIcons;
		public TextMeshProUGUI[] _enemyTeamCubes;
		[SerializeField] private GameObject[] _playerTeamOnRespawn;
		[SerializeField] private GameObject[] _enemyTeamOnRespawn;
		/// <summary>
		/// Unit ids shown in the local team panel, in slot order; the slot index i maps to
		/// _playerTeamIcons[i] and the matching cube text and respawn marker.
		/// </summary>
		private readonly List<int> _playerTeamIds = new List<int>();
		private readonly List<int> _enemyTeamIds = new List<int>();

		[Header("Team panels")]
		public Crosshair Crosshair;

        /// <summary>
        /// Resets both team panels to empty slots, then refills them from the current id lists if
        /// the HUD is active, and hides all effect icons.
        /// </summary>
        public void ClearHud()
        {
	        // Bounded by the shortest of the six slot arrays so no index goes out of range if the
	        // inspector arrays differ in length.
	        for(var i = 0; i < _playerTeamIcons.Length && i < _enemyTeamIcons.Length && i < _playerTeamOnRespawn.Length && i < _enemyTeamOnRespawn.Length && i < _playerTeamCubes.Length &&
	                       i < _enemyTeamCubes.Length; i++)
	        {
		        _playerTeamIcons[i].sprite = _spritesDatabase.GetSprite("hud_car_noicon");
		        _enemyTeamIcons[i].sprite = _spritesDatabase.GetSprite("hud_car_noicon");
		        _playerTeamOnRespawn[i].SetActiveFast(false);
		        _enemyTeamOnRespawn[i].SetActiveFast(false);
		        _playerTeamCubes[i].text = 0.ToStringFast();
		        _enemyTeamCubes[i].text = 0.ToStringFast();
		       _killFeed.ClearFeed();
		       _bigTextBG.enabled = false;

		        // In GrabPoints the timer text is cleared as part of the reset; other modes keep
		        // their timer.
		        if (GameModePicker.GameMode == GameMode.GrabPoints)
		        {
			        _timer.SetText(string.Empty);
		        }
	        }

			// StartCoroutine needs an active object, so panels are only refilled while the HUD is
			// shown.
			if (gameObject.activeSelf)
			{
				SetTeamPanels(_playerTeamIds, _playerTeamIcons, _playerTeamCubes, _playerTeamOnRespawn);
				SetTeamPanels(_enemyTeamIds, _enemyTeamIcons, _enemyTeamCubes, _enemyTeamOnRespawn);
			}

	        RemoveAllEffects();
        }

        /// <summary>
        /// Refreshes only the respawn markers, using the ids already sorted into teams, without
        /// reloading icons or counts.
        /// </summary>
        public void UpdateAllRespawnTimers()
        {
	        UpdateTeamRespawnTimers(_enemyTeamIds, _enemyTeamOnRespawn);
	        UpdateTeamRespawnTimers(_playerTeamIds, _playerTeamOnRespawn);
        }

        private void UpdateTeamRespawnTimers(List<int> ids, GameObject[] spawnTimers)
        {
	        // Walks slots up to the shorter of the id list and the marker array; a marker is shown
	        // while that unit's car is not alive.
	        for(var i = 0; i < Mathf.Min(ids.Count, spawnTimers.Length); i++)
	        {
		        var state = _scoreboardStateHolder.State.Players.FirstOrDefault(p => p.UnitId == ids[i]);
		        if (state == null)
		        {
					// A unit missing from the scoreboard ends the whole pass, so later slots keep
					// their current marker state.
					return;
		        }
				var carScript  = CarScript.GetByUnitId(state.UnitId);

				if (carScript == null)
				{
					// No car object yet for this unit; the slot's marker is left as it is.
					continue;
				}

            		spawnTimers[i].SetActiveFast(!carScript.damageable.isAlive);
	        }
        }

        /// <summary>
        /// Order matters: dependencies must be injected by BuildUp before the scoreboard
        /// subscription and the _gui canvas lookups below.
        /// </summary>
        private void Awake()
        {
            // Pre-creates eight inactive-by-prefab icons under the prefab's parent so AddEffect
            // usually reuses instead of instantiating mid-match.
            for (var i = 0; i < 8; i++)
            {
                var icon = Instantiate(_effectIconPrefab);
                icon.transform.SetParent(_effectIconPrefab.transform.parent);
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = Vector3.zero;
                effectsPool.Add(icon);
            }

            ContainerHolder.Container.BuildUp(this);

            _bigTextTween = DOTween.Sequence();
            _statusLineTween = DOTween.Sequence();
            _countdownTextTween = DOTween.Sequence();

            _scoreboardStateHolder.OnUpdateState += ScoreboardStateHolderOnOnUpdateState;

            _flowPropertyId = Shader.PropertyToID("_Flow");

			_graphicRaycaster = _gui.Canvas.GetComponent<GraphicRaycaster>();
			_graphicRaycasterPopups = _gui.PopUpCanvas.GetComponent<GraphicRaycaster>();

            // Outside the menu and debug scene the scoreboard may already hold players, so the
            // panels are filled once right away instead of waiting for the next update event.
            if (GameModePicker.GameMode != GameMode.None && GameModePicker.GameMode != GameMode.DebugScene)
            {
	            ScoreboardStateHolderOnOnUpdateState();
            }
        }

        private void OnEnable()
        {
            // The saved input choice defaults to Buttons; a stored value matching neither Buttons
            // nor Joystick hides both control sets.
            var inputType = PlayerPrefs.GetInt("Input", (int) InputType.Buttons);
            _movementButtons.SetActive(inputType == (int) InputType.Buttons);
            _movementJoystick.SetActive(inputType == (int) InputType.Joystick);

            _inactivityLine.SetActive(false);
        }

        /// <summary>
        /// Update switches both raycasters off while no dialog is visible, so they are switched
        /// back on when the HUD stops updating.
        /// </summary>
        private void OnDisable()
        {
	        if (_graphicRaycasterPopups != null)
	        {
		        _graphicRaycasterPopups.enabled = true;
	        }
	        if (_graphicRaycaster != null)
	        {
		        _graphicRaycaster.enabled = true;
	        }
        }

        /// <summary>
        /// Restores raycasting, unsubscribes from the scoreboard, and resets the radial bar colour
        /// to white.
        /// </summary>
        private void OnDestroy()
        {
	        if (_graphicRaycasterPopups != null)
	        {
		        _graphicRaycasterPopups.enabled = _graphicRaycaster.enabled = true;
	        }

	        if (_scoreboardStateHolder != null)
	        {
		        _scoreboardStateHolder.OnUpdateState -= ScoreboardStateHolderOnOnUpdateState;
	        }

	        if (_radialHealthBar != null)
	        {
		        _radialHealthBar.SetColor(Color.white);
	        }
        }

        /// <summary>
        /// Rebuilds the two team id lists from the scoreboard. The barrel count is refreshed before
        /// the null check, so it updates even when no player list exists.
        /// </summary>
        private void ScoreboardStateHolderOnOnUpdateState()
        {
            SetPlayerBarrels(_scoreboardStateHolder.GetScore(PhotonNetwork.player.ID));

            if (_scoreboardStateHolder.State == null ||
                _scoreboardStateHolder.State.Players == null)
            {
	            return;
            }

            foreach (var state in _scoreboardStateHolder.State.Players)
            {
	            // Players with an unknown team are skipped and keep whatever list they were in
	            // from earlier updates.
	            if (state.Team == Team.Unknown)
	            {
		            continue;
	            }

                // While the local team list is empty, the first known-team player goes there
                // regardless of team. Example: if the enemy's unit comes first in the list with
                // CarScript.PlayerTeam not yet matching, it lands in the local panel.
                if (CarScript.PlayerTeam == state.Team || _playerTeamIds.Count == 0)
                {
	                // Membership is exclusive: adding an id to one list removes every copy of it
	                // from the other, so a team switch moves the player across.
	                if(!_playerTeamIds.Contains(state.UnitId))
					    _playerTeamIds.Add(state.UnitId);

	                // i is stepped back after RemoveAt so the element that slides into slot i is
	                // still checked.
	                for (var i = 0; i < _enemyTeamIds.Count; i++)
	                {
		                if (_enemyTeamIds[i] == state.UnitId)
		                {
							_enemyTeamIds.RemoveAt(i);
			                i--;
		                }
	                }
                }
                else
                {
	                if(!_enemyTeamIds.Contains(state.UnitId))
						_enemyTeamIds.Add(state.UnitId);

	                for (var i = 0; i < _playerTeamIds.Count; i++)
	                {
		                if (_playerTeamIds[i] == state.UnitId)
		                {
							_playerTeamIds.RemoveAt(i);
			                i--;
		                }
	                }
                }
            }

            // Drops ids whose unit has left the scoreboard; again i-- keeps the loop from skipping
            // the next id after a removal.
            for (var i = 0; i < _playerTeamIds.Count; i++)
            {
	            if (!_scoreboardStateHolder.State.Players.Any(x => x.UnitId == _playerTeamIds[i]))
	            {
		            _playerTeamIds.RemoveAt(i);
		            i--;
	            }
            }

            for (var i = 0; i < _enemyTeamIds.Count; i++)
            {
	            if (!_scoreboardStateHolder.State.Players.Any(x => x.UnitId == _enemyTeamIds[i]))
	            {
		            _enemyTeamIds.RemoveAt(i);
		            i--;
	            }
            }

            // The panels have three slots per side; more ids are logged but only the first slots
            // that fit the arrays are drawn.
            if (_playerTeamIds.Count > 3)
            {
	            Debug.LogError("_playerTeamIds.Count > 3");
            }
            if (_enemyTeamIds.Count > 3)
            {
	            Debug.LogError("_enemyTeamIds.Count > 3");
            }

            if (gameObject.activeSelf)
            {
	            SetTeamPanels(_playerTeamIds, _playerTeamIcons, _playerTeamCubes, _playerTeamOnRespawn);
	            SetTeamPanels(_enemyTeamIds, _enemyTeamIcons, _enemyTeamCubes, _enemyTeamOnRespawn);
            }
        }

        /// <summary>
        /// Adds a kill feed entry with both car icons. First throws InvalidOperationException if
        /// either unit is missing from the scoreboard, and the car lookups expect both cars to
        /// still exist.
        /// </summary>
        public void OnKill(int damagerViewId, int targetViewId)
        {
            if (GameModePicker.GameMode == GameMode.None || GameModePicker.GameMode == GameMode.DebugScene || GameModePicker.GameMode == GameMode.TutorialMission)
            {
                return;
            }

            var damagerState =
                _scoreboardStateHolder.State.Players.First(p => p.UnitId == UnitIdUtils.GetUnitId(damagerViewId));
            var targetState =
                _scoreboardStateHolder.State.Players.First(p => p.UnitId == UnitIdUtils.GetUnitId(targetViewId));
            var damagerCarDef =
                _definitionsContainer.Defs.CarDefDict[CarScript.GetByUnitId(UnitIdUtils.GetUnitId(damagerViewId))
                    ._upgradeDef.ItemId];
            var targetCarDef =
                _definitionsContainer.Defs.CarDefDict[CarScript.GetByUnitId(UnitIdUtils.GetUnitId(targetViewId))
                    ._upgradeDef.ItemId];

            // The flag is true when the killer is on the local player's team, and the sprite names
            // are "killfeed_" plus each car definition's icon.
            _killFeed.OnKill(damagerState.Team == CarScript.Player.Team,
                _spritesDatabase.GetSprite("killfeed_" + damagerCarDef.Icon),
                _spritesDatabase.GetSprite("killfeed_" + targetCarDef.Icon));
        }

        public void SetPlayerBarrels(int counter)
        {
            _barrelCounterText.text = counter.ToStringFast();
        }

		/// <summary>
		/// Starts one coroutine per filled slot; each waits for its car and then sets icon, count
		/// and respawn marker. Slots past ids.Count are left untouched here.
		/// </summary>
		private void SetTeamPanels(List<int> ids, Image[] icons, TextMeshProUGUI[] cubeTexts, GameObject[] spawnTimers)
		{
			for (var i = 0; i < Mathf.Min(ids.Count, spawnTimers.Length); i++)
			{
				StartCoroutine(SetItemInTeamPanel(i, ids, icons, cubeTexts, spawnTimers));
			}
		}

		/// <summary>
		/// Waits one frame at a time until the car for this slot is spawned, showing the respawn
		/// marker meanwhile. It ends early if the player leaves the scoreboard or the list no longer
		/// reaches this slot. ids is read by index each frame, so changes to the list between frames
		/// affect which player this slot shows.
		/// </summary>
		private IEnumerator SetItemInTeamPanel(int index, List<int> ids, Image[] icons, TextMeshProUGUI[] cubeTexts, GameObject[] spawnTimers)
		{
			ScoreboardPlayerState state;
			CarScript carScript;

			while (true)
			{
				yield return null;

				state = index < ids.Count ? _scoreboardStateHolder.State.Players.FirstOrDefault(p => p.UnitId == ids[index]) : null;
				if (state == null)
				{
					yield break;
				}

				carScript = CarScript.GetByUnitId(state.UnitId);
				if (carScript != null)
				{
					break;
				}

				spawnTimers[index].SetActiveFast(true);
			}

			// Car found: the marker now shows only if the car is dead.
			spawnTimers[index].SetActiveFast(!carScript.damageable.isAlive);
				
			var carUpgradeDef = carScript._upgradeDef;
			var carDef = _definitionsContainer.Defs.CarDefDict[carUpgradeDef.ItemId];

			icons[index].sprite = _spritesDatabase.GetSprite("hud_" + carDef.Icon);

			// Team Deathmatch shows kills per player; every other mode shows the number of items
			// the player holds.
			if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
			{
				cubeTexts[index].text = state.Kills.ToStringFast();
			}
			else 
			{
				cubeTexts[index].text = state.Items.Count.ToStringFast();
			}
		}

		/// <summary>
		/// Points for the local team go to the player side; points for any other team go to the
		/// enemy side. Values over 9, exactly 9 and under 9 change the background that Update
		/// draws.
		/// </summary>
		public void SetPoints(Team team, int points)
        {
	        // The barrel counter is shown only in GrabPoints.
	        _barrelCounter.SetActive(GameModePicker.GameMode == GameMode.GrabPoints);

	        _grabPointsPanel.SetActive(true);
	        _skirmishPanel.SetActive(false);

	        var myTeam = CarScript.PlayerTeam;

            if (team == myTeam)
            {
                _playerTeam.SetPoints(points);
                _playerScore = points;
            }
            else
            {
                _enemyTeam.SetPoints(points);
                _enemyScore = points;
            }
        }
        
        /// <summary>
        /// Shows the skirmish waiting panel with the localized waiting text; the barrel counter is
        /// hidden in this state.
        /// </summary>
        public void SetSkirmishPlayers(int currentPlayers, int totalPlayers)
        {
            _barrelCounter.SetActive(false);
            
            _grabPointsPanel.SetActive(true);
            _skirmishPanel.SetActive(true);
            
            _skirmishDescription.SetText(_localizationData.Get("WaitingForPlayers"));
        }
        
        public bool HealthVisible
        {
            get { return _healthBarGroup.activeSelf; }
            set { _healthBarGroup.SetActive(value); }
        }

        /// <summary>
        /// Write-only: true hides the driving controls and makes them non-interactive; false
        /// restores full alpha and interaction.
        /// </summary>
        public bool Respawning
        {
            set
            {
                _controlsGroup.alpha = !value ? 1 : 0;
                _controlsGroup.interactable = !value;
            }
        }

        /// <summary>
        /// Takes a 0..1 fraction and shrinks the bar through its sizeDelta width offset; Lerp
        /// clamps the input. Example: parent width 200 and value 0.25 give x = -150, and 1 gives 0.
        /// </summary>
        public float Health
        {
            set
            {
                var size = _healthBar.rectTransform.sizeDelta;
                var parentWidth = _healthBar.transform.parent.GetComponent<RectTransform>().rect.width;
                size.x = Mathf.Lerp(-parentWidth, 0.0f, value);
                _healthBar.rectTransform.sizeDelta = size;
            }
        }

        /// <summary>
        /// Same width mapping as Health, but the bar is fully transparent at exactly 0 and fully
        /// opaque for any other value. Nothing happens if no barrier image is assigned.
        /// </summary>
        public float Barrier
        {
            set
            {
                if (_barrier != null)
                {
                    var size = _barrier.rectTransform.sizeDelta;

                    var parentWidth = _barrier.transform.parent.GetComponent<RectTransform>().rect.width;

                    var color = _barrier.color;
                    if (value == 0f)
                    {
                        color.a = 0;
                    }
                    else
                    {
                        color.a = 1;
                    }
                    _barrier.color = color;

                    size.x = Mathf.Lerp(-parentWidth, 0.0f, value);
                    _barrier.rectTransform.sizeDelta = size;
                }
            }
        }


        public float AmmoPercent
        {
            set { _ammo.fillAmount = value; }
        }

        public float ReloadPercent
        {
            set { _reload.fillAmount = value; }
        }

        /// <summary>
        /// Sets the "/ max" label and lays out the segments at healthPerBar points each, with the
        /// spacing shrinking the visible segments so the last one reads as partial.
        /// </summary>
        public void SetMaxHealth(int health)
        {
            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat("/ {0}", health);
			
            if (_maxHealth != null)
            {
                _maxHealth.SetText(_stringBuilder);
            }

            _maxHealthPoints = health;
            var remainder = health % healthPerBar;
            var barsCount = 0;
            if (remainder == 0)
            {
                barsCount = health / healthPerBar;
                _barsLayout.spacing = 0;
            }
            else
            {
                // Example with 50 per bar: 120 gives remainder 20 and 3 bars. barRemainder is 1 -
                // 20/50 = 0.6, so a 300-wide layout gets spacing 300/3*0.6 = 60. Exactly 100 gives
                // 2 bars and zero spacing, and 0 gives 0 bars, all hidden.
                barsCount = health / healthPerBar + 1;
                var layoutRect = ((RectTransform) _barsLayout.transform).rect;
                var barRemainder = 1 - (remainder * 1.0f / healthPerBar);
                _barsLayout.spacing = layoutRect.width / barsCount * barRemainder;
            }

            for (var i = 0; i < _bars.Length; i++)
            {
                _bars[i].SetActive(i < barsCount);
            }
        }

        public void SetCurrentHealth(int health)
        {
			_stringBuilder.Length = 0;
			_stringBuilder.Append(health);
            if (_currentHealth != null)
            {
                _currentHealth.SetText(_stringBuilder);
            }
        }

        /// <summary>
        /// One ammo segment per round: segments with index below ammo are active, so values above
        /// the array length show all and 0 or less shows none.
        /// </summary>
        public void SetMaxAmmo(int ammo)
        {
            for (var i = 0; i < _ammoBars.Length; i++)
            {
                _ammoBars[i].SetActive(i < ammo);
            }
        }

        /// <summary>
        /// Zero clears the timer text; any other value is formatted as a localized time span.
        /// </summary>
        public void SetTime(int seconds)
        {
            if (seconds == 0)
            {
				_stringBuilder.Length = 0;
				_stringBuilder.Append(string.Empty);
                _timer.SetText(_stringBuilder);
            }
            else
            {
                _timer.SetText(TimeSpan.FromSeconds(seconds).FormatTime(_localizationData));
            }
        }

        public void SetStatusText(string text)
        {
			ChangeWithTween(ref _statusLineTween, _statusLine, text);
        }

        /// <summary>
        /// The dark background is enabled only for non-empty text, so passing an empty string both
        /// clears and hides it.
        /// </summary>
        public void SetBigText(string text, float delay = 0f)
        {
	        _bigTextBG.enabled = !string.IsNullOrEmpty(text);

			ChangeWithTween(ref _bigTextTween, _bigText, text);
        }

        public void ShowAFKWarning()
        {
            if (!_inactivityLine.activeSelf)
            {
                _inactivityLine.SetActive(true);
            }
        }

        public void HideAFKWarning()
        {
            if (_inactivityLine.activeSelf)
            {
                _inactivityLine.SetActive(false);
            }
        }

		public void SetCountdownTick(string text)
		{
			ChangeWithTween(ref _countdownTextTween, _countdownText, text);
		}


		/// <summary>
		/// Tints the countdown with the own-team or enemy material before animating the new text.
		/// </summary>
		public void SetCountdownTick(string text, bool isMyTeam)
        {
            _countdownText.fontSharedMaterial = isMyTeam ? _myTeamMaterial : _enemyTeamMaterial;
			ChangeWithTween(ref _countdownTextTween, _countdownText, text);

		}

        /// <summary>
        /// Handle of the running warming countdown, kept so a new start or a stop can end the
        /// previous one.
        /// </summary>
        private Coroutine WarmingTimerCoroutine;

        public void StartWarmingTimer(int amount, bool isBigText = false)
        {
            if (WarmingTimerCoroutine != null)
                StopCoroutine(WarmingTimerCoroutine);

            // StartCoroutine needs an active object, so while the HUD is inactive no countdown
            // starts and the old one stays stopped.
            if (gameObject.activeInHierarchy)
                WarmingTimerCoroutine = StartCoroutine(WarmingTimer(amount, isBigText));
        }

        public void StopWarmingTimer(bool isBigText = false)
        {
            if (WarmingTimerCoroutine != null)
                StopCoroutine(WarmingTimerCoroutine);
            _bigTextBG.enabled = false;
        }

        /// <summary>
        /// Counts down once per second from amount to 0 inclusive, updating the timer and the big
        /// text each tick. Example: amount 3 shows 3, 2, 1, 0 over about four seconds; the 0 tick
        /// clears the timer through SetTime, and then the background is hidden.
        /// </summary>
        private IEnumerator WarmingTimer(int amount, bool isBigText = false)
        {
			_bigTextBG.enabled = true;
            var timeLeft = amount;
            while (timeLeft >= 0)
            {
                SetTime(timeLeft);

                _stringBuilder.Length = 0;
                _stringBuilder.Append(_localizationData.Get("TimeUntilMatch"));
                _stringBuilder.Append(_localizationData.Get(" "));
                _stringBuilder.Append(TimeSpan.FromSeconds(timeLeft).FormatTime(_localizationData));
				_bigText.SetText(_stringBuilder);
                timeLeft--;
                yield return new WaitForSeconds(1f);
            }
			_bigTextBG.enabled = false;
		}

		/// <summary>
		/// Only a real change of text re-triggers the animation. The previous sequence is killed
		/// first so punches do not stack. The label scales to 1.5 in 0.05 s, then back to 1 in 0.2
		/// s.
		/// </summary>
		private void ChangeWithTween(ref Sequence sequence, TextMeshProUGUI label, string text, float delay = 0.0f)
        {
            if (label.text != text)
            {
                label.text = text;

                if (sequence != null)
                {
                    sequence.Kill();
                }
                sequence = DOTween.Sequence();
                sequence.SetDelay(delay);
                sequence.Append(label.transform.DOScale(1.5f, 0.05f));
                sequence.Append(label.transform.DOScale(1f, 0.2f));
                sequence.Play();
            }
        }

        /// <summary>
        /// Toggles the statistics screen: opens it if this HUD holds no reference, otherwise closes
        /// it and forgets the reference.
        /// </summary>
        public void ShowStats()
        {
			if (_matchStatisticScreen == null)
			{
				_matchStatisticScreen = _gui.Show<MatchStatisticScreen>(GuiScreenType.MatchStatistic);
			}
			else
			{
				_gui.Close<MatchStatisticScreen>();
				_matchStatisticScreen = null;
			}
        }

        public void GotoMainMenu()
        {
            BackButtonHandler.ExitToMenuDialog();
        }

        public void ResetCar()
        {
            CarScript.ResetVehicle();
        }

        /// <summary>
        /// Reuses the first inactive icon in the pool; when all are active a new one is created
        /// under the same parent and added to the pool for later reuse.
        /// </summary>
        public void AddEffect(Effect e)
        {
            EffectIcon icon = null;
            for (var i = 0; i < effectsPool.Count; i++)
            {
                if (!effectsPool[i].gameObject.activeSelf)
                {
                    icon = effectsPool[i];
                    break;
                }
            }

            if (icon == null)
            {
                icon = Instantiate(_effectIconPrefab);
                icon.transform.SetParent(_effectIconPrefab.transform.parent);
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = Vector3.zero;
                effectsPool.Add(icon);
            }


            icon.gameObject.SetActive(true);
            icon.SetEffect(e);
            effectIcons.Add(icon);
        }

        /// <summary>
        /// Finds the first shown icon whose effect equals e; unknown effects are ignored, and the
        /// icon goes back to the pool by being deactivated.
        /// </summary>
        public void RemoveEffect(Effect e)
        {
            var icon = effectIcons.FirstOrDefault(i => i.effect == e);
            if (icon != null)
            {
                effectIcons.Remove(icon);
                icon.gameObject.SetActive(false);
            }
        }

        public void RemoveAllEffects()
        {
            foreach (var icon in effectIcons)
            {
                icon.gameObject.SetActive(false);
            }
            effectIcons.Clear();
        }

        /// <summary>
        /// Below 9 the background is invisible and above 9 it is fully opaque. At exactly 9 the
        /// alpha ping-pongs between 0 and 1 over two seconds of scaled time.
        /// </summary>
        private void UpdateScoreBackground(Image image, int score)
        {
            var color = image.color;
            if (score < 9)
            {
                image.color = new Color(color.r, color.g, color.b, 0);
            }
            else if (score == 9)
            {
                var alpha = Mathf.PingPong(Time.time, 1.0f);
                image.color = new Color(color.r, color.g, color.b, alpha);
            }
            else
            {
                image.color = new Color(color.r, color.g, color.b, 1);
            }
        }

        private void Update()
        {
            UpdateScoreBackground(_enemyScoreBackground, _enemyScore);
            UpdateScoreBackground(_playerScoreBackground, _playerScore);
            
            var isDialogVisible = _gui.AnyVisibleDialog;
            // Both canvases take pointer raycasts only while some dialog is visible.
            _graphicRaycasterPopups.enabled = _graphicRaycaster.enabled = isDialogVisible;

            // Changes the shared TMP material, so every text using it pulses too. Face dilate
            // swings between -0.1 and 0.1 on unscaled time, so it keeps pulsing while the game is
            // paused.
            _inactivityText.fontSharedMaterial.SetFloat("_FaceDilate", -0.1f + 0.4f * Mathf.PingPong(Time.unscaledTime, 0.5f));
        }

        private int _flowPropertyId;

        private GraphicRaycaster _graphicRaycaster;
        private GraphicRaycaster _graphicRaycasterPopups;

        /// <summary>
        /// Health points per bar segment, used by SetMaxHealth for both segment count and spacing.
        /// </summary>
        private int healthPerBar = 50;

        /// <summary>
        /// Waits 2 seconds, shows the text as big text for 4 seconds, then clears it. Overlapping
        /// hints are not cancelled, so an earlier hint's clear can remove a later one.
        /// </summary>
        public void ShowHint(string text)
        {
            StartCoroutine(DoShowHint(text, 4f, 2f));
        }

        private IEnumerator DoShowHint(string text, float duration, float delay)
        {
            yield return new WaitForSeconds(delay);
            SetBigText(text);
            yield return new WaitForSeconds(duration);
            SetBigText(string.Empty);
        }
    }
}
