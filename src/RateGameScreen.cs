/*
 * Rating prompt. A click recolours the stars up to the clicked one; after a short delay a high
 * rating opens the store page and a low one opens the feedback screen, and both paths mark the
 * game as never to be rated again. Close and RateLater both put the prompt off, NeverRate stops
 * it, and each of them closes the screen.
 */
using LordaraLib;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using System.Collections;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class RateGameScreen : MonoBehaviour
{
    private const float REDIRECT_DELAY = 0.2f;

    [Dependency]
    private Gui _gui;

    [SerializeField]
    private Button[] _stars;

    [SerializeField]
    private Color _ratedColor;

    [SerializeField]
    private Color _specialColor;

    [SerializeField]
    private int _specialButtonIndex;

    private Color[] _originalColors;

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);

        // The colours are captured once in Awake, before any click recolours the stars, so that
        // OnEnable can restore them.
        _originalColors = new Color[_stars.Length];
        for(var i = 0; i < _stars.Length; i++)
        {
            _originalColors[i] = _stars[i].targetGraphic.color;
        }
    }

    private void OnEnable()
    {
        for (var i = 0; i < _stars.Length; i++)
        {
            // Each time the screen opens the stars are reset, and the star at _specialButtonIndex
            // gets _specialColor.
            _stars[i].targetGraphic.color = i == _specialButtonIndex ? _specialColor : _originalColors[i];
        }
    }

    public void Close()
    {
        SharedLogicCommand.RateGameModule.RateGameLater();
        _gui.Close(gameObject);
    }

    public void RateLater()
    {
        SharedLogicCommand.RateGameModule.RateGameLater();
        _gui.Close(gameObject);
    }

    public void NeverRate()
    {
        SharedLogicCommand.RateGameModule.NeverRateGame();
        _gui.Close(gameObject);
    }

    public void OnRatingStarClick(Button star)
    {
        // Stays -1 if star is not in _stars, which greys every star and leads to the feedback
        // screen.
        var index = -1;
        for (var i = 0; i < _stars.Length; i++)
        {
            if (_stars[i] == star)
            {
                index = i;
                break;
            }
        }

        for (var i = 0; i < _stars.Length; i++)
        {
            _stars[i].targetGraphic.color = (i <= index) ? _ratedColor : Color.gray;
        }

        // index is zero-based, so 3 means the fourth star or higher.
        if (index >= 3)
        {
            StartCoroutine(RedirectToGooglePlay());
        }
        else
        {
            StartCoroutine(ShowMessageBox());
        }
    }

    private IEnumerator RedirectToGooglePlay()
    {
        // The choice is recorded before the wait; during the 0.2 second wait the stars recoloured
        // by the click stay on screen.
        SharedLogicCommand.RateGameModule.NeverRateGame();
        yield return new WaitForSeconds(REDIRECT_DELAY);
        Application.OpenURL("market://details?id=com.lorralio.metalmadness");
        _gui.Close(gameObject);
    }

    private IEnumerator ShowMessageBox()
    {
        SharedLogicCommand.RateGameModule.NeverRateGame();
        yield return new WaitForSeconds(REDIRECT_DELAY);
        _gui.Show<SendFeedbackScreen>();
        _gui.Close(gameObject);
    }
}
