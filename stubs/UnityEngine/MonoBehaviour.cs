// Stand-in for UnityEngine.MonoBehaviour (Unity engine): scripts with lifecycle messages, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Internal.Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Internal.Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			return Internal.Coroutines.Start(this, routine, methodName);
		}
		public void StopCoroutine(Coroutine routine) { Internal.Coroutines.Stop(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Internal.Coroutines.Stop(this, routine); }
		public void StopCoroutine(string methodName) { Internal.Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Internal.Coroutines.StopAll(this); }

		public void Invoke(string methodName, float time) { Internal.Coroutines.Invoke(this, methodName, time); }
	}
}
