/*
 * On start, shows itself on the iPhone player and in the editor, with the content's left edge at
 * offsetIos, and hides itself elsewhere, using offsetNormal. Its two handlers open the
 * terms-of-use subscription section and the privacy policy page.
 */
using UnityEngine;

public class iOSSubscriptionInfo : MonoBehaviour
{
    [SerializeField]
    private RectTransform _content;
    
    [SerializeField]
    private int offsetNormal = 356;
    [SerializeField]
    private int offsetIos = 635;

    private void Start()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
        {
            gameObject.SetActive(true);
            // Only the left offset changes; the bottom offset is kept.
            _content.offsetMin = new Vector2(offsetIos, _content.offsetMin.y);
        }
        else
        {
            gameObject.SetActive(false);
            _content.offsetMin = new Vector2(offsetNormal, _content.offsetMin.y);
        }
    }
    public void ToUClick()
    {
        Application.OpenURL("http://publisher.example/terms-of-use/#Subscription");
    }

    public void PPClick()
    {
        Application.OpenURL("http://publisher.example/privacy-policy/");
    }
}
