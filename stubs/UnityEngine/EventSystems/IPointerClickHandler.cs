// Stand-in for UnityEngine.EventSystems.IEventSystemHandler and IPointerClickHandler (Unity engine UI).
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
