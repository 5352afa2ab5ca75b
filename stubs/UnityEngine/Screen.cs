// Stand-in for Unity's Screen: a 480 x 800 portrait phone screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }

		// -2: the system setting (SleepTimeout.SystemSetting)
		public static int sleepTimeout { get; set; } = -2;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
