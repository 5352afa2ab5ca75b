// Stand-in for Unity's Light and RenderSettings: lighting state only, nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		Color mColor = Color.white;

		public Color color { get { return mColor; } set { mColor = value; } }
	}

	public static class RenderSettings
	{
		static Color sAmbientLight = new Color(0.2f, 0.2f, 0.2f, 1f);

		public static Color ambientLight { get { return sAmbientLight; } set { sAmbientLight = value; } }

		internal static void Reset() { sAmbientLight = new Color(0.2f, 0.2f, 0.2f, 1f); }
	}
}
