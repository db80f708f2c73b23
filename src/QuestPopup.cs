/*
 * Shows a brief quest-progress notice: a message with the localized quest name and a count such as
 * 3/5, coloured by whether the quest is complete. The notice fades in over 0.5 s, and a coroutine
 * waits 2 s from Show before fading it out over 0.5 s. When the fade-out ends, the popup closes
 * through Gui. A single DOTween sequence field holds whichever fade is running, so a new Show or
 * the fade-out can kill it first.
 */
using System.Collections;
using System.Collections.Generic;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

using LordaraLib;
using LordaraLib.Analytics;
using LordaraLib.BattleLogic.Abilities;
using LordaraLib.BattleLogic;
using LordaraLib.BattleLogic.Utils;
using LordaraLib.DataForwarders;
using LordaraLib.Localization;
using LordaraLib.Localization.ForLogic;
using LordaraLib.Localization.ForView;
using LordaraLib.LogicUtils;
using LordaraLib.LogicUtils.AIBT;
using LordaraLib.Serialized;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.GameResults;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.Serializer;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedModels;
using LordaraLib.Utils;
using DesertWars;
using LordaraLib.Exceptions;
using LordaraLib.ServerShared;
using LordaraLib.LogicMessages;
using TMPro;
using DG.Tweening;

public class QuestPopup : MonoBehaviour
{
    [Dependency] private LocalizationData _localizationData;
    [Dependency] private DesertWarsQuestsModule _questModule;
    [Dependency] private Gui _gui;

    [SerializeField] private GameObject _messageBox;
    [SerializeField] private TextMeshProUGUI _message;
    [SerializeField] private TextMeshProUGUI _count;
    [SerializeField] private Image[] _frames;

    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Color _completeColor;
    [SerializeField] private Color _inProgressColor;

    /// <summary>
    /// The fade currently running, either in or out; it is killed before a new one is built so two
    /// tweens never drive the alpha together.
    /// </summary>
    private Sequence _seq;
    private float _fadeDuration = 0.5f;

    /// <summary>
    /// Starts fully transparent so nothing shows before Show fades it in.
    /// </summary>
    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);

        _canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Closes at once, with an error log, when the module has no state for the quest. Otherwise it
    /// rebuilds the texts, restarts the fade-in and restarts the hide timer.
    /// </summary>
    public void Show(QuestDef def)
    {
        var questState = _questModule.GetQuestStateCopy(def.Id);
        if (questState == null)
        {
            Debug.LogError("quest state is null " + def.Id);
            _gui.Close(gameObject);
            return;
        }
        
        TryKill();
        _seq = DOTween.Sequence();

        _canvasGroup.alpha = 0f;

        StringCache.builder.Length = 0;
        // The completed prefix is added only when progress has reached the target; any count above
        // the target also counts as complete.
        if (questState.Completed >= def.Amount)
        {
            StringCache.builder.Append(_localizationData.Get("QuestCompleted"));
        }
        StringCache.builder.Append(" \"<color=#00F46DFF>");
        QuestScreen.GetLocalizedQuestName(def, questState, _localizationData, StringCache.builder);
        StringCache.builder.Append("</color>\"");
        
        _message.SetText(StringCache.builder);
        
        StringCache.builder.Length = 0;
        // For example, Completed 3 with Amount 5 shows "3/5" in the in-progress colour, and 5/5
        // shows in the complete colour; the frames use the same choice.
        _count.SetText(StringCache.builder.ConcatFormat("{0}/{1}", questState.Completed, def.Amount));
        _count.color = questState.Completed < def.Amount ? _inProgressColor : _completeColor;
        for (int i = 0; i < _frames.Length; i++)
        {
            _frames[i].color = questState.Completed < def.Amount ? _inProgressColor : _completeColor;
        }

        _seq.Append(DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 1f, _fadeDuration));
        _seq.Play();
        // Each Show starts a new Hide coroutine; an earlier one is stopped so it cannot fade this
        // notice out early.
        StopAllCoroutines();
        StartCoroutine(Hide());
    }

    /// <summary>
    /// Waits 2 s measured from Show, so the fade-out starts while the notice is fully visible. The
    /// popup closes about 2.5 s after Show.
    /// </summary>
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(2f);
        
        TryKill();
        _seq = DOTween.Sequence();
        _seq.Append(DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 0f, _fadeDuration).OnComplete(() =>
        {
            _gui.Close(gameObject);
        }));

        _seq.Play();
    }

    /// <summary>
    /// Kills the stored sequence if one exists; on a new popup there is none to kill.
    /// </summary>
    private void TryKill()
    {
        if (_seq != null)
        {
            _seq.Kill();
        }
    }
}
