// Stand-in for UnityEngine.UI.Mask (Unity engine UI): clips its children to its graphic; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
	}
}
