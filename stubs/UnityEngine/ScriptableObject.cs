// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Internal.Lifecycle.InvokeMessage(so, "Awake");
			Internal.Lifecycle.InvokeMessage(so, "OnEnable");
			return so;
		}
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
