/*
 * Fades a CanvasGroup in from zero whenever the object is enabled, and fades it out before asking
 * Gui to go back or hide the object. Only one tween runs at a time: each new fade kills the
 * previous one and starts from the current alpha.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
    public class AnimatedShowHide : MonoBehaviour {

        [Dependency]
        private Gui _gui;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        private Tweener _tweener;
        private float _fullFadeDuration = 0.3f;

        private void KillTweener() {
            if(_tweener != null) {
                _tweener.Kill();
                _tweener = null;
            }
        }

        private void Awake() {
            _canvasGroup.alpha = 0f;
        }

        private void Start() {
            // Injection happens here, so _gui is set only after Start, and Back and Hide rely on
            // it.
            ContainerHolder.Container.BuildUp(this);
        }

        private void OnDestroy() {
            KillTweener();
        }

        private void OnEnable() {
            _canvasGroup.alpha = 0f;
            KillTweener();
            _tweener = DOTween.To(() => _canvasGroup.alpha, (float x) => _canvasGroup.alpha = x, 1f, DurationToValue(1f));
        }

        /// <summary>
        /// Duration scales with the remaining distance, so the speed stays constant: going from
        /// alpha 0.4 to 0 takes 0.4 × 0.3 = 0.12 seconds.
        /// </summary>
        private float DurationToValue(float target) {
            return Mathf.Abs(_canvasGroup.alpha - target) * _fullFadeDuration;
        }

        public void Back() {
            HideAnim(() => {
                _gui.GoBack();
            });
        }

        public void Hide() {
            HideAnim(() => {
                _gui.Hide(gameObject);
            });
        }

        private void HideAnim(Action onComplete) {
            KillTweener();
            _tweener = DOTween.To(() => _canvasGroup.alpha, (float x) => _canvasGroup.alpha = x, 0f, DurationToValue(0f)).OnComplete(() => onComplete());
        }
    }
}
