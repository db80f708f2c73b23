/*
 * Pulses an Image's alpha between two limits with a DOTween sequence. The pulse restarts on each
 * enable, and the original colour comes back on disable. StartBlink sets the starting alpha,
 * appends two half-period fades and loops them; an optional completion callback deactivates the
 * object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PlanetCommander
{
    public class ImageBlinkAlpha : MonoBehaviour
    {
        [SerializeField]
        private Image _targetImage;
        [Range(0f, 1f)]
        [SerializeField]
        private float _minAlpha;
        [Range(0f, 1f)]
        [SerializeField]
        private float _maxAlpha = 1f;
        [SerializeField]
        private float _blinkPeriod = 0.5f;
        [Tooltip("-1 for loop forever")]
        [SerializeField]
        private int _loops = -1;
        [SerializeField]
        private bool _inverseBlink;
        [SerializeField]
        private bool _disableOnComplete;


        private Sequence _seq;
        private Color _initialColor;


        private void OnEnable()
        {
            StartBlink();
        }

        private void OnDisable()
        {
            _targetImage.color = _initialColor;
            TryToKillSeq();
        }

        private void StartBlink()
        {
            // Captured before the check so OnDisable restores the right colour even when the setup
            // is rejected.
            _initialColor = _targetImage.color;
            // Equal or reversed limits log an error and leave no sequence running.
            if (_minAlpha >= _maxAlpha)
            {
                Debug.LogError("Wrong alpha setup");
                return;
            }

            TryToKillSeq();

            // Starts at the extreme opposite the first fade's target, so each cycle covers the
            // full range.
            _targetImage.color = new Color(_targetImage.color.r, _targetImage.color.g, _targetImage.color.b,
                !_inverseBlink ? _minAlpha : _maxAlpha);
            _seq = DOTween.Sequence();
            if (_inverseBlink)
            {
                _seq.Append(To(_minAlpha));
                _seq.Append(To(_maxAlpha));
            }
            else
            {
                _seq.Append(To(_maxAlpha));
                _seq.Append(To(_minAlpha));
            }

            // -1 loops forever; a finite count such as 3 blinks three times.
            _seq.SetLoops(_loops);

            if (_disableOnComplete)
            {
                // Fires only when the loop count is finite, since an infinitely looping sequence
                // never completes.
                _seq.OnComplete(() => gameObject.SetActive(false));
            }

            _seq.Play();
        }

        private Tweener To(float alpha)
        {
            // Tweens only the alpha; each fade takes half the period, so a 0.5 s period fades for
            // 0.25 s each way.
            return DOTween.To(() => _targetImage.color.a, x => _targetImage.color =
                    new Color(_targetImage.color.r, _targetImage.color.g, _targetImage.color.b, x), alpha,
                _blinkPeriod / 2f);
        }

        private void TryToKillSeq()
        {
            if (_seq != null)
            {
                _seq.Kill();
                _seq = null;
                // Restores the colour so a killed tween does not leave the image mid-fade.
                _targetImage.color = _initialColor;
            }
        }
    }
}
