// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (Unity engine UI): the data of a pointer event.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}
