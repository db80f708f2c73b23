// Stand-in for UnityEngine.Canvas (Unity engine UI): the root of a UI; nothing is drawn.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
	}
}
