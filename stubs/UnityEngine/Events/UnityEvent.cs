// Stand-in for UnityEngine.Events.UnityEvent, UnityEvent<T0> and UnityAction (Unity engine): runtime listeners,
// called in the order added; a copy made by Instantiate does not carry them, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.RemoveAll(c => c.Equals(call)); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke() { foreach (var call in m_Calls.ToArray()) call(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Calls.RemoveAll(c => c.Equals(call)); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (var call in m_Calls.ToArray()) call(arg0); }
	}
}
