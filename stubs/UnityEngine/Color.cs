// Stand-in for Unity's Color: RGBA floats.
namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float pR, float pG, float pB, float pA) { r = pR; g = pG; b = pB; a = pA; }
		public Color(float pR, float pG, float pB) { r = pR; g = pG; b = pB; a = 1f; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

		// t is clamped to [0, 1]
		public static Color Lerp(Color pA, Color pB, float pT)
		{
			pT = Mathf.Clamp(pT, 0f, 1f);
			return new Color(pA.r + (pB.r - pA.r) * pT, pA.g + (pB.g - pA.g) * pT, pA.b + (pB.b - pA.b) * pT, pA.a + (pB.a - pA.a) * pT);
		}
	}
}
