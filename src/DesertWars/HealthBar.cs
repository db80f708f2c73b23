/*
 * Shows a floating status bar for one car. It covers health and barrier fills, segmented
 * max-health bars, ally or enemy colour, a cube score, the distance to the player, the owner's
 * name while the player targets it, and damage numbers that fly off on each hit. Values are pushed
 * in through setters, distance refreshes in a coroutine about once a second, and the target name
 * updates in Update. Damage numbers come from a pool shared by all bars: ShowHit takes an inactive
 * text, DropNumber animates and returns it, and OnDisable returns any still in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DesertWars
{
    public class HealthBar : MonoBehaviour
    {
        /// <summary>
        /// Static, so every health bar shares one pool of damage numbers; entries of destroyed
        /// objects are pruned in Awake and in ShowHit.
        /// </summary>
        private static List<TextMeshProUGUI> numbersPool = new List<TextMeshProUGUI>();

        [Dependency]
        private NamesHolderRegistry _namesHolderRegistry;
        [SerializeField]
        private TextMeshProUGUI _floatingCombatTextPrefab;
        public string ownerName;

        [SerializeField]
        private GameObject _scoreCounter;
        [SerializeField]
        private TextMeshProUGUI _scores;
        [SerializeField]
        private Image _health;

        [SerializeField]
        private Image _barrier;

        [SerializeField]
        private TextMeshProUGUI _distanceLabel;
        [SerializeField]
        private HorizontalLayoutGroup _barsLayout;
        [SerializeField]
        private GameObject[] _bars;
        [SerializeField]
        private TextMeshProUGUI _targetName;

        [SerializeField]
        private Color _enemyColor = Color.red;
        [SerializeField]
        private Color _allyColor = Color.green;

        /// <summary>
        /// Reused for distance, score and name text; both its capacity and its maximum are 128
        /// characters.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder(128, 128);

        [SerializeField]
        private AnimationCurve _highDamageCurve;
        [SerializeField]
        private Transform _highDamageParent;
        [SerializeField]
        private Transform _lowDamageParent;

        private CarScript _owner;
        private AlignToWorldObject _allign;
        private Sequence _sequence;

        /// <summary>
        /// Seconds for a full 0-to-1 alpha change, used by DurationToValue.
        /// </summary>
        private float _fullFadeDuration = 0.3f;
        /// <summary>
        /// Texts this bar is animating, tracked so MoveNumbersToPool can reclaim them when the bar
        /// is disabled.
        /// </summary>
        private List<TextMeshProUGUI> activeNumbers = new List<TextMeshProUGUI>();

        /// <summary>
        /// Starts at -1 so the first Score assignment, even 0, always writes the text.
        /// </summary>
        private int _scoresAmount = -1;

        /// <summary>
        /// Health covered by one bar segment in SetMaxHealth.
        /// </summary>
        private int healthPerBar = 50;


        private void Awake()
        {
            // Fills the [Dependency] fields, such as the names registry, from the shared
            // container; the owner setter and Update use it.
            ContainerHolder.Container.BuildUp(this);
            // The prefab serves only as a template, so it is hidden.
            _floatingCombatTextPrefab.gameObject.SetActive(false);
            _allign = GetComponent<AlignToWorldObject>();
            _distanceLabel.SetText(ownerName);
            _targetName.SetText(string.Empty);
            _scores.SetText(string.Empty);

            // Texts that were under destroyed parents compare equal to null in Unity and are
            // dropped before counting.
            numbersPool.RemoveAll(g => g == null);

            // init pool
            if (numbersPool.Count < 5)
            {
                // Adds five texts whenever fewer than five survive, so three survivors grow the
                // pool to eight.
                for (int i = 0; i < 5; i++)
                {
                    // Created under this bar's parent, the same place DropNumber and
                    // MoveNumbersToPool return texts to.
                    var text = Instantiate(_floatingCombatTextPrefab, transform.parent);
                    numbersPool.Add(text);
                    text.gameObject.SetActive(false);
                }
            }
        }

        private void OnEnable()
        {
            // Started on every enable; Unity stops it when the object is disabled.
            StartCoroutine(EverySecondUpdate());
        }

        IEnumerator EverySecondUpdate()
        {
            while (true)
            {
                if (_allign != null && _allign.Target && CarScript.Player)
                {
                    _stringBuilder.Length = 0;

                    var distance = (int)(_allign.Target.position - CarScript.Player.transform.position).magnitude;

                    // Integer division rounds down to tens: 47 m shows as 40m.
                    distance = distance / 10 * 10; //to decades
                    _stringBuilder.ConcatFormat("{0}m", distance);
                    _distanceLabel.SetText(_stringBuilder);
                }

                // A random wait of 0.8 to 1.2 seconds keeps many bars from updating on the same
                // frame.
                yield return new WaitForSeconds(Random.Range(0.8f, 1.2f));
            }
        }

        public CarScript owner
        {
            set
            {
                _owner = value;
                // Offline play keeps the current ownerName; otherwise it is looked up from the
                // owner's view id.
                if (GameModePicker.GameMode == GameMode.Offline)
                    return;

                ownerName = _namesHolderRegistry.GetUnitName(UnitIdUtils.GetUnitId(_owner.ViewId));
            }
        }

        public int Score
        {
            set
            {
                // A zero or negative value clears the text.
                if(value == _scoresAmount)
                    return;

                // The sprite tag draws the cubes icon in front of the number.
                if (value > 0)
                {
                    _stringBuilder.Length = 0;
                    _stringBuilder.ConcatFormat("<sprite name=cubes>{0}", value);
                    _scores.SetText(_stringBuilder);
                    _scoresAmount = value;
                }
                else
                {
                    _scores.SetText(string.Empty);
                    _scoresAmount = value;
                }
            }
        }

        public float Health
        {
            set
            {
                if (_health == null)
                    return;

                // Expects a 0..1 fraction; values outside are clamped.
                _health.fillAmount = Mathf.Clamp01(value);
            }
        }

        public float Barrier
        {
            set
            {
                if (_barrier == null)
                    return;

                _barrier.fillAmount = Mathf.Clamp01(value);
            }
        }

        public bool IsAlly
        {
            set
            {
                if (_health == null)
                    return;

                // Only the health fill is recoloured.
                _health.color = value ? _allyColor : _enemyColor;
            }
        }

        public void SetMaxHealth(int health)
        {
            // One bar per 50 health, rounded up; 100 health gives exactly 2 bars with no spacing.
            int remainder = health % healthPerBar;

            int numberOfBars = 0;

            if (remainder == 0)
            {
                numberOfBars = health / healthPerBar;
                _barsLayout.spacing = 0;
            }
            else
            {
                numberOfBars = health / healthPerBar + 1;

                var layoutRect = (_barsLayout.transform as RectTransform).rect;
                // The spacing squeezes the bars so the last one shows only the remainder: 120
                // health gives 3 bars and a barRemainder of 0.6.
                float barRemainder = 1.0f - (remainder * 1.0f / healthPerBar);

                // For 120 health on a 300-unit-wide layout, the spacing is 300 / 3 * 0.6 = 60.
                _barsLayout.spacing = layoutRect.width / numberOfBars * barRemainder;
            }

            // Bars past the count are hidden; if the count exceeds the array, every bar stays
            // active.
            for (int i = 0; i < _bars.Length; i++)
            {
                _bars[i].SetActive(i < numberOfBars);
            }

        }

        public void ShowHit(int damage)
        {
            if (_floatingCombatTextPrefab == null)
                return;

            TextMeshProUGUI text = null;

            // Texts destroyed with another bar's parent since the last Awake are dropped first.
            numbersPool.RemoveAll(g => g == null);

            // Takes the first text not active in the hierarchy; if all are in use, a new one is
            // added to the shared pool.
            for (int i = 0; i < numbersPool.Count; i++)
            {
                var pooled = numbersPool[i];
                if (!pooled.gameObject.activeInHierarchy)
                {
                    text = pooled;
                    break;
                }
            }

            if (text == null)
            {
                text = Instantiate(_floatingCombatTextPrefab, _floatingCombatTextPrefab.transform.parent);
                numbersPool.Add(text);
            }

            text.gameObject.SetActive(true);

            // Damage relative to max hitpoints, scaled by 5: 20 damage on 100 max gives 1.0, so
            // any hit above 13% of max counts as high damage.
            float severity = (float)(5 * damage) / _owner.damageable.maxHitpoints;
            if (severity > .65f)
            {
                // Parenting with worldPositionStays false, then zeroing position and scale, puts
                // the text at the chosen parent's origin.
                text.transform.SetParent(_highDamageParent, false);
            }
            else
            {
                text.transform.SetParent(_lowDamageParent, false);
            }
            text.transform.localPosition = Vector3.zero;
            text.transform.localScale = Vector3.one;
            // Hue moves from yellow (0.13) toward red (0.02) as severity rises; Lerp clamps, so
            // severity above 1 stays red.
            Color color = Color.HSVToRGB(Mathf.Lerp(0.13f, 0.02f, severity), 0.9f, 1f);
            color.a = 1f;
            text.color = color;
            text.SetText(StringCache.ToStringFast(damage));
            // Runs on this bar, so disabling the bar stops the animation and OnDisable returns the
            // text.
            StartCoroutine(DropNumber(text, severity));
        }

        IEnumerator DropNumber(TextMeshProUGUI text, float severity)
        {
            activeNumbers.Add(text);
            // The integer overload is used, so vx falls in -100..99 and vy in 150..249.
            float vx = Random.Range(-100, 100);
            float vy = Random.Range(150, 250);

            if (severity > .65f)
                vy *= 1 + (severity / 2);

            var velocity = new Vector3(vx, vy, 0);
            var timeLeft = 1.5f;

            while (timeLeft > 0)
            {
                text.transform.localPosition += velocity * Time.deltaTime;

                if (severity > .65f)
                {
                    // The curve is sampled on elapsed time normalised to 0..1 over the 1.5 s life.
                    float p = _highDamageCurve.Evaluate(1f - (timeLeft / 1.5f));
                    text.transform.localScale = (1f + p) * Vector3.one;
                }

                // A constant downward pull of 400 units per second squared bends the path into an
                // arc.
                velocity.y -= 400 * Time.deltaTime;

                if (timeLeft < 0.5f)
                {
                    var c = text.color;
                    // In the last 0.5 s, alpha drops by deltaTime / 0.5 per frame and reaches 0 by
                    // the end.
                    c.a = Mathf.MoveTowards(c.a, 0, Time.deltaTime / 0.5f);
                    text.color = c;
                }

                timeLeft -= Time.deltaTime;
                yield return null;
            }

            activeNumbers.Remove(text);
            // Moved back under this bar's parent and hidden so ShowHit can pick it again.
            text.transform.SetParent(transform.parent, false);
            text.gameObject.SetActive(false);
        }

        private float DurationToValue(float target)
        {
            CanvasGroup cg = _floatingCombatTextPrefab.GetComponent<CanvasGroup>();
            // Time to fade from the prefab CanvasGroup's current alpha to target: 1 to 0 takes 0.3
            // s, and 0.5 to 0 takes 0.15 s.
            return Mathf.Abs(cg.alpha - target) * _fullFadeDuration;
        }

        private void OnDisable()
        {
            MoveNumbersToPool();
        }

        public void MoveNumbersToPool()
        {
            // Texts whose animation was cut short are reset the same way DropNumber ends.
            foreach (var text in activeNumbers)
            {
                text.transform.SetParent(transform.parent, false);
                text.gameObject.SetActive(false);
            }

            activeNumbers.Clear();
        }

        private void Update()
        {
            if (CarScript.Player == null || CarScript.Player.targetSelector.targetCar == null)
            {
                _targetName.SetText(string.Empty);
                return;
            }

            _stringBuilder.Length = 0;

            // Only the bar whose owner is the player's current target shows the name; the others
            // are blanked.
            if (_owner == CarScript.Player.targetSelector.targetCar)
            {
                _stringBuilder.Append(_namesHolderRegistry.GetUnitName(UnitIdUtils.GetUnitId(_owner.ViewId)));
                _targetName.SetText(_stringBuilder);
            }
            else
            {
                _stringBuilder.Append(string.Empty);
                _targetName.SetText(_stringBuilder);
            }
        }
    }
}
