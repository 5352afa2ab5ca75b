// Stand-in for Unity's Mathf: float math helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		// Unity rounds halves to even, as Math.Round does
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		public static float Clamp(float pValue, float pMin, float pMax)
		{
			if (pValue < pMin) return pMin;
			if (pValue > pMax) return pMax;
			return pValue;
		}

		public static int Clamp(int pValue, int pMin, int pMax)
		{
			if (pValue < pMin) return pMin;
			if (pValue > pMax) return pMax;
			return pValue;
		}

		// t is clamped to [0, 1]
		public static float Lerp(float pFrom, float pTo, float pT)
		{
			return pFrom + (pTo - pFrom) * Clamp(pT, 0f, 1f);
		}
	}
}
