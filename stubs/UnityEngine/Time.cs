// Stand-in for UnityEngine.Time (Unity engine): advanced by the frame loop (Engine.Step).
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_Realtime, s_FixedTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;
		static float s_FixedDeltaTime = 0.02f;
		static float s_TimeScale = 1f;

		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		/// <summary>
		/// Any value is stored in this stub, where Unity reports an error for a time scale outside
		/// 0 to 100.
		/// </summary>
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_Realtime = s_FixedTime = 0f;
			s_FrameCount = 0;
			s_FixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
		}
	}
}
