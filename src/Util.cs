using UnityEngine;

/// <summary>
/// Interpolation helpers; t is not clamped.
/// </summary>
public static class Util
{
	public static float Lerp(float pFrom, float pTo, float pT)
	{
		return pFrom + (pTo - pFrom) * pT;
	}

	public static Vector3 Lerp(Vector3 pFrom, Vector3 pTo, float pT)
	{
		// Per component, so Euler angles take the numeric path.
		return new Vector3(Lerp(pFrom.x, pTo.x, pT), Lerp(pFrom.y, pTo.y, pT), Lerp(pFrom.z, pTo.z, pT));
	}

	public static Color Lerp(Color pFrom, Color pTo, float pT)
	{
		return new Color(Lerp(pFrom.r, pTo.r, pT), Lerp(pFrom.g, pTo.g, pT), Lerp(pFrom.b, pTo.b, pT), Lerp(pFrom.a, pTo.a, pT));
	}

	// Ease-out curve: 0 at 0, 1 at 1, fast at first and slowing near the end.
	public static float SinSlope(float pT)
	{
		return Mathf.Sin(pT * Mathf.PI * 0.5f);
	}
}
