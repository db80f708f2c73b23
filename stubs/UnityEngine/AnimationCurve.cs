// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine): evaluated linearly between its keys and held
// at the first and last key outside them.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		[SerializeField] float m_Time;
		[SerializeField] float m_Value;

		public Keyframe(float time, float value) { m_Time = time; m_Value = value; }

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;

		public AnimationCurve() { m_Keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// The keys in time order.
		public Keyframe[] keys
		{
			get { return (Keyframe[])(m_Keys ?? new Keyframe[0]).Clone(); }
			set
			{
				m_Keys = (Keyframe[])value.Clone();
				Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float time)
		{
			var k = m_Keys;
			if (k == null || k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (time < k[i].time)
					return Mathf.Lerp(k[i - 1].value, k[i].value, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].value;
		}
	}
}
