// Stand-in for Unity's Material: colour and main texture state, nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		Color mColor = Color.white;
		Texture mMainTexture;
		Vector2 mMainTextureOffset = Vector2.zero;
		Vector2 mMainTextureScale = Vector2.one;

		public Material() { }

		// a copy of pSource (what Renderer.material hands out)
		public Material(Material pSource)
		{
			name = pSource.name;
			mColor = pSource.mColor;
			mMainTexture = pSource.mMainTexture;
			mMainTextureOffset = pSource.mMainTextureOffset;
			mMainTextureScale = pSource.mMainTextureScale;
		}

		public Color color { get { return mColor; } set { mColor = value; } }
		public Texture mainTexture { get { return mMainTexture; } set { mMainTexture = value; } }
		public Vector2 mainTextureOffset { get { return mMainTextureOffset; } set { mMainTextureOffset = value; } }
		public Vector2 mainTextureScale { get { return mMainTextureScale; } set { mMainTextureScale = value; } }
	}
}
