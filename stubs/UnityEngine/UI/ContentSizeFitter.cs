// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity engine UI): sizes its RectTransform to the content; no layout
// is computed here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
	}
}
