// Stand-in for UnityEngine.ParticleSystem (Unity engine): its settings and whether it plays. As in Unity the modules
// are structs that write through to the system; no particles are simulated.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		MinMaxGradient m_StartColor = Color.white;
		MinMaxCurve m_StartSpeed = 5f, m_StartSize = 1f, m_RateOverTime = 10f;
		/// <summary>
		/// The burst list starts empty and nothing in this class resizes it, so GetBurst and
		/// SetBurst throw for every index, unlike Unity, where bursts set through SetBursts or the
		/// Inspector make each index below burstCount valid.
		/// </summary>
		Burst[] m_Bursts = new Burst[0];
		Vector3 m_ShapeScale = Vector3.one;
		bool m_CollisionEnabled, m_ColorOverLifetimeEnabled;
		MinMaxGradient m_ColorOverLifetime = new Gradient();
		bool m_Playing;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public CollisionModule collision { get { return new CollisionModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		/// The legacy start colour: main.startColor's colour.
		public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }

		public bool isPlaying { get { return m_Playing; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { SetPlaying(true, withChildren); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

		void SetPlaying(bool playing, bool withChildren)
		{
			if (!withChildren) { m_Playing = playing; return; }
			foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_Playing = playing;
		}

		public struct Burst
		{
			public Burst(float time, short minCount, short maxCount) : this() { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }

			public float time { get; set; }
			public short minCount { get; set; }
			public short maxCount { get; set; }
		}

		/// <summary>
		/// Only the constant mode exists in this stub; Unity's MinMaxCurve also holds curves and
		/// two-constant ranges, with a mode that chooses among them.
		/// </summary>
		public struct MinMaxCurve
		{
			readonly float m_Constant;

			public MinMaxCurve(float constant) { m_Constant = constant; }

			public float constant { get { return m_Constant; } }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			readonly Color m_Color;
			readonly Gradient m_Gradient;

			public MinMaxGradient(Color color) { m_Color = color; m_Gradient = null; }
			public MinMaxGradient(Gradient gradient) { m_Color = default(Color); m_Gradient = gradient; }

			public Color color { get { return m_Color; } }
			public Gradient gradient { get { return m_Gradient; } }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }

			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
			public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
			public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }

			public Burst GetBurst(int index)
			{
				if (index < 0 || index >= m_System.m_Bursts.Length) throw new IndexOutOfRangeException("Burst index out of range");
				return m_System.m_Bursts[index];
			}

			public void SetBurst(int index, Burst burst)
			{
				if (index < 0 || index >= m_System.m_Bursts.Length) throw new IndexOutOfRangeException("Burst index out of range");
				m_System.m_Bursts[index] = burst;
			}
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_System;
			internal ShapeModule(ParticleSystem system) { m_System = system; }

			public Vector3 scale { get { return m_System.m_ShapeScale; } set { m_System.m_ShapeScale = value; } }
		}

		public struct CollisionModule
		{
			readonly ParticleSystem m_System;
			internal CollisionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_CollisionEnabled; } set { m_System.m_CollisionEnabled = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem m_System;
			internal ColorOverLifetimeModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_ColorOverLifetimeEnabled; } set { m_System.m_ColorOverLifetimeEnabled = value; } }
			public MinMaxGradient color { get { return m_System.m_ColorOverLifetime; } set { m_System.m_ColorOverLifetime = value; } }
		}
	}
}
