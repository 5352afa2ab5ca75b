// Stand-in for Unity's Time: frame time, scaled by timeScale, and unscaled real time.
namespace UnityEngine
{
	public static class Time
	{
		static float sTimeScale = 1f;
		static float sDeltaTime;
		internal static double sTime;   // scaled seconds since Reset (WaitForSeconds counts in it)

		// fixed for the frame; 0 while timeScale is 0
		public static float deltaTime { get { return sDeltaTime; } }
		public static float timeScale { get { return sTimeScale; } set { sTimeScale = value; } }
		public static float realtimeSinceStartup { get { return Host.aRealTime; } }

		internal static void BeginFrame()
		{
			sDeltaTime = Host.cFrameTime * sTimeScale;
			sTime += sDeltaTime;
		}

		internal static void Reset()
		{
			sTimeScale = 1f;
			sDeltaTime = 0f;
			sTime = 0;
		}
	}
}
