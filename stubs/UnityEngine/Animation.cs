// Stand-in for UnityEngine.Animation (Unity engine, legacy): which of its clips plays; a clip plays once through its
// length with the game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		/// Serialized so that an authored animation has a clip, as one made in the editor does.
		[SerializeField] AnimationClip m_Clip;
		List<KeyValuePair<string, AnimationClip>> m_Clips = new List<KeyValuePair<string, AnimationClip>>();
		[NonSerialized] string m_Playing;
		[NonSerialized] float m_StartTime;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips.RemoveAll(c => c.Key == newName);
			m_Clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
		}

		/// Plays the default clip.
		public bool Play() { return m_Clip != null && Play(m_Clip.name); }

		public bool Play(string animation)
		{
			if (Find(animation) == null) return false;
			m_Playing = animation;
			m_StartTime = Time.time;
			return true;
		}

		public void Stop() { m_Playing = null; }

		/// Moves the playing clip back to its start.
		public void Rewind() { m_StartTime = Time.time; }

		public bool IsPlaying(string name)
		{
			return m_Playing == name && Time.time - m_StartTime < AnimationClip.Length;
		}

		AnimationClip Find(string name)
		{
			foreach (var c in m_Clips)
				if (c.Key == name) return c.Value;
			return m_Clip != null && m_Clip.name == name ? m_Clip : null;
		}
	}
}
