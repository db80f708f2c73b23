/*
 * Loops a sweep of a target transform, with an optional small bounce of a second transform and a
 * pause between passes. Awake records the resting position and computes the end point. OnEnable
 * builds a looping DOTween sequence with an optional fixed or random start delay. OnDisable kills
 * the sequence and puts the transforms back.
 */
using DG.Tweening;
using UnityEngine;

namespace PlanetCommander
{
    public class ImageBlinkEffect : MonoBehaviour
    {
        private Sequence _sequence;

        [SerializeField]
        private Transform _parent;
        [SerializeField]
        private Transform _target;

        [SerializeField]
        private Transform _onCompleteEffectTarget;

        /// <summary>
        /// _speed is used as the duration in seconds of one sweep, and _blinkInterval as the pause
        /// after each pass.
        /// </summary>
        [SerializeField]
        private float _speed = 1f,
            _blinkInterval = 2f;
        /// <summary>
        /// A fixed delay above zero takes priority; otherwise a random delay applies when
        /// _randomDelayMax is positive.
        /// </summary>
        [SerializeField]
        private float _delay = 0f, _randomDelayMin = 0f, _randomDelayMax = 0f;

        [SerializeField]
        private bool _leftToRight = true;

        private Vector3 _originalPosition;
        private Vector3 _endPosition;

        private void Awake()
        {
            if (_target != null)
            {
                _originalPosition = _target.localPosition;
                // Left to right mirrors the start through the origin, so (-50, 10) ends at (50,
                // -10); otherwise both coordinates are made positive, giving (50, 10). z is always
                // 0.
                _endPosition = _leftToRight
                    ? new Vector3(-_originalPosition.x, -_originalPosition.y, 0)
                    : new Vector3(Mathf.Abs(_originalPosition.x), Mathf.Abs(_originalPosition.y), 0);
            }

        }
        private void OnEnable()
        {
            // A fresh sequence is built on every enable; OnDisable kills the previous one.
            _sequence = null;
            _sequence = DOTween.Sequence();
            if (_delay > 0)
            {
                _sequence.SetDelay(_delay);
            }
            else if(_randomDelayMax > 0)
            {
                _sequence.SetDelay(Random.Range(_randomDelayMin, _randomDelayMax));
            }

            if (_target != null)
            {
                _target.localPosition = _originalPosition;
                _parent.localScale = Vector3.one;

                _sequence.Append(_target.DOLocalMove(_endPosition, _speed));
                // A zero-length move snaps the target back to the start for the next pass.
                _sequence.Append(_target.DOLocalMove(_originalPosition, 0));

            }

            if (_onCompleteEffectTarget != null)
                _sequence.Append(_onCompleteEffectTarget.DOLocalMoveY(5f, 0.3f).SetLoops(2, LoopType.Yoyo));

            _sequence.AppendInterval(_blinkInterval);
            // -1 repeats the whole sequence until the object is disabled.
            _sequence.SetLoops(-1);
            _sequence.Play();
        }

        private void OnDisable()
        {
            _sequence.Kill();
            if (_onCompleteEffectTarget != null)
            {
                // Puts the bounce target back at local zero in case it was stopped mid-bounce.
                _onCompleteEffectTarget.localPosition = Vector3.zero;
            }

            if (_target != null)
            {
                _target.localPosition = _originalPosition;
                _parent.localScale = Vector3.one;
            }
        }
    }
}
