// Stands in for Unity's engine: game time, advanced by the stand-in's frames.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_FixedTime, s_UnscaledTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime;
		internal static bool s_InFixedStep;

		// Inside FixedUpdate, time and deltaTime are those of the fixed step, as in Unity.
		public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
		public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
		public static float fixedTime => (float)s_FixedTime;
		public static float unscaledTime => (float)s_UnscaledTime;
		public static float unscaledDeltaTime => s_UnscaledDeltaTime;
		public static float realtimeSinceStartup => (float)s_UnscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			s_Time = s_FixedTime = s_UnscaledTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_InFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
