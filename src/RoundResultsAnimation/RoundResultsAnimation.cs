using System;
using UnityEngine;
using UnityEngine.UI;

namespace RoundResultsAnimation
{
    /// <summary>
    /// All color settings for the Animation
    /// </summary>
    [Serializable]
    public class Preset
    {
        public Color BackgroundColor;
        public Color BrightColor;
        public Color GlowColor;
        public Color FontOutline;
        public Color FontShadow;
    }

    /// <summary>
    /// This script is responsible for the animation.
    /// Use ShowMessage to show animation, prior to disable UI Element via SetActive(false);
    /// And register callback via OnComplete to do whatever you need, when animation is complete.
    /// </summary>
    public class RoundResultsAnimation : MonoBehaviour
    {
        [SerializeField]
        private Preset[] _presets;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Graphic[] _brightElements;
        [SerializeField]
        private Graphic[] _glowElements;
        [SerializeField]
        private Outline _outline;
        [SerializeField]
        private Shadow _shadow;
        [SerializeField]
        private Graphic _background;
        [SerializeField]
        private Graphic[] _flares;
        [SerializeField]
        private Text _text;

        private string _secondMessageText;
        private bool _flaresCopied;

        /// <summary>
        /// ShowMessage overwrites this with its callback. That drops handlers added with += and
        /// leaves it null when no callback is given.
        /// </summary>
        public event Action OnComplete = delegate { };

        /// <summary>
        /// Shows single message animation
        /// </summary>
        /// <param name="text">text what is being shown</param>
        /// <param name="preset">color setting index</param>
        /// <param name="callback">callback when animation complete</param>
        public void ShowMessage(string text, int preset, Action callback = null)
        {
            // Saving callback
            OnComplete = callback;
            _text.text = text;

            // preset must be a valid index into _presets. PlayWithColor also activates the object,
            // so the Animator is active when CrossFade is called.
            PlayWithColor(_presets[preset]);
            // A zero duration at normalized time 0 on layer 0 jumps straight to the start of the
            // state, so calling again mid-animation restarts it.
            _animator.CrossFade("SingleMessage", 0, 0, 0);
        }

        /// <summary>
        /// Shows double message animation
        /// </summary>
        /// <param name="message1">text what is being shown</param>
        /// <param name="message2">text what is being shown in 1.5s</param>
        /// <param name="preset">color setting index</param>
        /// <param name="callback">callback when animation complete</param>
        public void ShowMessage(string message1, string message2, int preset, Action callback = null)
        {
            // Saving callback
            OnComplete = callback;
            _text.text = message1;
            // Held until the animation's keyframe calls ShowSecondMessage.
            _secondMessageText = message2;

            PlayWithColor(_presets[preset]);
            _animator.CrossFade("DoubleMessage", 0, 0, 0);
        }

        /// <summary>
        /// Applying colors from preset
        /// </summary>
        /// <param name="preset">preset to be applied</param>
        private void PlayWithColor(Preset preset)
        {
            // Set bright color element colors
            foreach (var element in _brightElements)
            {
                element.color = preset.BrightColor;
            }

            // Set glow elementcolors
            foreach (var element in _glowElements)
            {
                element.color = preset.GlowColor;
            }

            // Set flare colors
            foreach (var element in _flares)
            {
                // Copying the material lets each flare be tinted without recolouring the shared
                // asset. The copy is made on the first call and tinted again on later ones.
                if (!_flaresCopied)
                    element.material = Instantiate(element.material);
                element.material.SetColor("_Color", preset.BrightColor);
            }
            _flaresCopied = true;

            // Set font outline and shadow color
            _outline.effectColor = preset.FontOutline;
            _shadow.effectColor = preset.FontShadow;

            // Set background color
            _background.color = preset.BackgroundColor;

            // Activates gameobject, animation will be played automatically
            gameObject.SetActive(true);
        }

        /// <summary>
        /// This should be called from event trigger at the end of the animation
        /// </summary>
        public void OnAnimationCompleted()
        {
            // Disable gameobject
            gameObject.SetActive(false);

            // Calls callback
            if (OnComplete != null)
            {
                // Deactivation comes first, so a callback that calls ShowMessage again reactivates
                // the object instead of being undone.
                OnComplete();
            }
        }

        /// <summary>
        /// This method is called inside animation at the second keyframe
        /// </summary>
        public void ShowSecondMessage()
        {
            // Shows whatever the latest double message stored; a single message doesn't clear it.
            _text.text = _secondMessageText;
        }
    }
}
