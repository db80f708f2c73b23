/*
 * Switches one tab on or off by setting its CanvasGroup's alpha and raycast blocking, so the
 * page's GameObject stays active. It tells an ITabPage on that object when the tab is shown or
 * hidden, and shows an optional "active" marker.
 */
using UnityEngine;

namespace DesertWars
{
    public class TabElement : MonoBehaviour
    { 
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private GameObject _isActive;
        private ITabPage _page;


        private void Awake()
        {
            if (_canvasGroup != null)
            {
                // The page is looked up once here. If there is no ITabPage component, _page stays
                // null and Show and Hide skip it.
                _page = _canvasGroup.gameObject.GetComponent<ITabPage>();
            }
            
            if (_isActive != null)
            {
                _isActive.SetActiveFast(false);
            }
        }
        
        public void Show()
        {
            // Hiding keeps the object active: alpha 0 makes it invisible and turning off raycast
            // blocking keeps its hidden controls from taking input.
            _canvasGroup.alpha = 1;
            _canvasGroup.blocksRaycasts = true;
            if (_page != null)
            {
                _page.SetActive(true);
            }
            
            if (_isActive != null)
            {
                _isActive.SetActiveFast(true);
            }
        }

        public void Hide()
        {
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = false;
            if (_page != null)
            {
                _page.SetActive(false);
            }
            
            if (_isActive != null)
            {
                _isActive.SetActiveFast(false);
            }
        }
    }
}
