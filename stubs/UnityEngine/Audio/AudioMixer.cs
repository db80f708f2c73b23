// Stand-in for UnityEngine.Audio.AudioMixer (Unity engine): the exposed parameters set on it are kept and read back.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

		AudioMixer() { }

		public bool SetFloat(string name, float value)
		{
			m_Parameters[name] = value;
			return true;
		}

		/// False, with 0, for a parameter never set.
		public bool GetFloat(string name, out float value) { return m_Parameters.TryGetValue(name, out value); }
	}
}
