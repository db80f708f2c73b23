// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine UI): the first enabled one is current. No pointer
// input reaches the stand-in, so the pointer is over no object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		public static EventSystem current { get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; } }

		public bool IsPointerOverGameObject() { return false; }

		protected override void OnEnable() { s_EventSystems.Add(this); }
		protected override void OnDisable() { s_EventSystems.Remove(this); }
	}
}
