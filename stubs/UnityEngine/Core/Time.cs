// Stand-in for the Unity engine (UnityEngine.Time): frame time advanced by the PlayerLoop; realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_time;
		static float s_deltaTime;
		static int s_frameCount;
		static float s_timeScale = 1f;

		public static float time
		{
			get { return s_time; }
		}

		public static float deltaTime
		{
			get { return s_deltaTime; }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance(float unscaledDelta)
		{
			s_frameCount++;
			// No cap is applied here, unlike Unity, which limits each step by
			// Time.maximumDeltaTime.
			s_deltaTime = unscaledDelta * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void ResetTime()
		{
			s_time = 0f;
			s_deltaTime = 0f;
			s_frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
