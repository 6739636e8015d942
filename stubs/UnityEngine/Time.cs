// Stand-in for the Unity engine (UnityEngine): Time, advanced by EngineDriver frames, not the real engine.
namespace UnityEngine
{
	public static class Time
	{
		// kept in double so that long runs do not drift; timers compare with Time.Reached
		internal static double frameTime, fixedTime, unscaledTime;
		internal static float frameDelta;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float time { get { return (float)Now; } }
		internal static double Now { get { return inFixedStep ? fixedTime : frameTime; } }
		// whether game time has come to t (within a rounding margin)
		internal static bool Reached(double t) { return Now >= t - 1e-5; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		internal static float fixedDeltaTime = 0.02f;
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		// The driver's clock is the only clock here: unscaled time since the last reset.
		public static float realtimeSinceStartup { get { return (float)unscaledTime; } }
		internal static int frameCount;

		internal static void Reset()
		{
			frameTime = fixedTime = unscaledTime = 0.0;
			frameDelta = 0f;
			inFixedStep = false;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
