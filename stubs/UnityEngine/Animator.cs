// Stand-in for UnityEngine.Animator (Unity engine): which state plays and how far it is. No controller or clips are
// loaded, so every state lasts one second; its normalized time advances with the game time times speed from when it
// is played, or first read. Deactivating its object stops it, so that it starts again when the object is enabled.
using System;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal float m_NormalizedTime;

		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public class Animator : Behaviour
	{
		const float StateLength = 1f;

		float m_Speed = 1f;
		[NonSerialized] internal bool m_Running;
		[NonSerialized] string m_State;
		[NonSerialized] float m_StartNormalizedTime, m_StartTime;

		public float speed
		{
			get { return m_Speed; }
			set { if (m_Running) Restart(NormalizedTime()); m_Speed = value; }
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(stateName, normalizedTime); }

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
		{
			Enter(stateName, normalizedTimeOffset);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!m_Running) Restart(0f);
			return new AnimatorStateInfo { m_NormalizedTime = NormalizedTime() };
		}

		/// A time of -infinity keeps the state's time if it is already playing, else starts it from the beginning.
		void Enter(string stateName, float normalizedTime)
		{
			if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = m_Running && m_State == stateName ? NormalizedTime() : 0f;
			m_State = stateName;
			Restart(normalizedTime);
		}

		void Restart(float normalizedTime)
		{
			m_StartNormalizedTime = normalizedTime;
			m_StartTime = Time.time;
			m_Running = true;
		}

		float NormalizedTime()
		{
			return m_Running ? m_StartNormalizedTime + (Time.time - m_StartTime) * m_Speed / StateLength : 0f;
		}
	}
}
