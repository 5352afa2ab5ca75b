// Stand-in for Unity's Random: a seeded generator (reseeded by Host.Reset, so runs repeat).
namespace UnityEngine
{
	public static class Random
	{
		const int cSeed = 12345;
		static System.Random sRandom = new System.Random(cSeed);

		internal static void Reset() { sRandom = new System.Random(cSeed); }

		// in [0, 1], both ends included
		public static float value { get { return (float)(sRandom.Next(0, 0x1000001) / (double)0x1000000); } }

		// min and max both included
		public static float Range(float pMin, float pMax) { return pMin + (pMax - pMin) * value; }

		// max excluded; min when the range is empty
		public static int Range(int pMin, int pMax) { return pMax <= pMin ? pMin : sRandom.Next(pMin, pMax); }
	}
}
