// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine UI): lets the pointer hit a Canvas's graphics.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
