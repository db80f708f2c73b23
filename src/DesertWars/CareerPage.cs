/*
 * Shows the career steps as a horizontal row of CareerStepItem cards, one per step definition
 * whose state is not yet claimed. Awake builds the row once. UpdateSteps later drops claimed
 * cards, refreshes the rest and switches between the row and the empty placeholder. After a step's
 * reward popup calls back, OnStepComplete slides the row left and tells the next card when the
 * slide ends. 2.5 seconds later it removes the claimed card and puts the row back at x 0.
 * SetActive, called with the tab's visibility, refreshes the cards or stops their particles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LordaraLib.ModulesClient;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class CareerPage: MonoBehaviour, ITabPage
    {
        [Dependency] private DesertWarsQuestsModule _questModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private LordaraLib.Localization.LocalizationData _localizationData;
        [Dependency] private Definitions _definitions;

        [SerializeField] private RectTransform _stepsContainer;
        [SerializeField] private CareerStepItem _stepPrefab;
        [SerializeField] private ScrollRect _scrollView;
        [SerializeField] private GameObject _noSteps;
        
        private RectTransform _stepRect;
        private HorizontalLayoutGroup _stepLayout;
        private CanvasGroup _canvasGroup;
        private bool _isActive;

        private List<CareerStepItem> _stepItems = new List<CareerStepItem>();
        

        private void Awake()
        {
            // Fills the [Dependency] fields; it must run before the loop below reads _definitions
            // and _questModule.
            UnityDI.ContainerHolder.Container.BuildUp(this);

            // The prefab is switched on while cloning so each clone starts active and runs its own
            // Awake before Init, then switched off again so the template itself stays hidden.
            _stepPrefab.gameObject.SetActive(true);
            _stepRect = _stepPrefab.GetComponent<RectTransform>();
            _stepLayout = _stepsContainer.GetComponent<HorizontalLayoutGroup>();
            _canvasGroup = GetComponent<CanvasGroup>();
            for (int i = 0; i < _definitions.CareerStepDefs.Count; i++)
            {
                var state = _questModule.CareerStepsStates().FirstOrDefault(s => s.Id == _definitions.CareerStepDefs[i].Id);
                
                // A step with no state yet still gets a card; only steps already claimed are
                // skipped.
                if (state != null && state.Claimed) continue;
                
                var item = Instantiate(_stepPrefab, _stepsContainer, false);
                item.Init(this, _definitions.CareerStepDefs[i]);
                _stepItems.Add(item);   
            }
            
            _stepPrefab.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Also ends a slide that closing the window cut short (its DoUpdateSteps stopped with
            // it): the claimed step goes and the row is put back at x 0.
            UpdateSteps(true);
            _stepsContainer.anchoredPosition = new Vector2(0, _stepsContainer.localPosition.y);
        }

        private void UpdateSteps(bool removeClaimed = false)
        {
            // Walks backwards so RemoveAt does not shift the items still to be visited.
            for (int i = _stepItems.Count-1; i >= 0; i--)
            {
                if (removeClaimed)
                {
                    var state = _questModule.CareerStepsStates().FirstOrDefault(s => s.Id == _stepItems[i].CareerStepDef.Id);
                    
                    if (state != null && state.Claimed)
                    {
                        Destroy(_stepItems[i].gameObject);
                        _stepItems.RemoveAt(i);
                        continue;
                    }
                }

                _stepItems[i].UpdateItem();
            }
            
            _noSteps.SetActiveFast(_stepItems.Count == 0);
            _scrollView.gameObject.SetActiveFast(_stepItems.Count != 0);
        }

        [ContextMenu("OnStepComplete")]
        public void OnStepComplete()
        {
            _scrollView.enabled = _stepItems.Count > 2;
            
            // Input stays blocked through the slide and until DoUpdateSteps ends, so no second
            // claim can start mid-animation.
            _canvasGroup.blocksRaycasts = false;

            // Slide distance is one and a half card widths plus both paddings, one spacing and a
            // fixed 150. Example: width 400, paddings 10 and 10, spacing 20 gives -(400 + 200 + 10
            // + 10 + 20 + 150) = -790.
            var posX = -(_stepRect.rect.width + _stepRect.rect.width/2f  + _stepLayout.padding.left + _stepLayout.padding.right + _stepLayout.spacing + 100 + 50);
            
            // One-second tween snapping to whole values; the card at index 1 is told when it ends.
            _stepsContainer.DOLocalMoveX(posX, 1, true).OnComplete(OnTransitionFinished);
            StartCoroutine(DoUpdateSteps());
        }

        private IEnumerator DoUpdateSteps()
        {
            // Waits past the one-second slide before the claimed card is destroyed and the row
            // snaps back.
            yield return new WaitForSeconds(2.5f);
            UpdateSteps(true);
            _stepsContainer.anchoredPosition = new Vector2(0, _stepsContainer.localPosition.y);
            // Input comes back only if the tab is still active; otherwise TabElement.Show turns it
            // on when the tab is shown again.
            _canvasGroup.blocksRaycasts = _isActive;
        }

        private void OnTransitionFinished()
        {
            // Index 1 is the step after the claimed first one; the last step has none after it.
            if (_stepItems.Count > 1) _stepItems[1].OnTransitionFinished();
        }

        public void SetActive(bool isActive)
        {
            _isActive = isActive;
            for (int i = 0; i < _stepItems.Count; i++)
            {
                if (isActive)
                {
                    _stepItems[i].UpdateItem();
                }
                else
                {
                    _stepItems[i].HideParticles();
                }
            }
        }
    }
}
