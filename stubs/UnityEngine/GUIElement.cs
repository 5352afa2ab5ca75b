// Stand-in for Unity's legacy GUI layer (GUIText, GUITexture): state only, nothing is drawn.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		string mText = "";

		public string text { get { return mText; } set { mText = value; } }
	}

	public class GUITexture : Behaviour
	{
		Texture mTexture;
		Rect mPixelInset;

		public Texture texture { get { return mTexture; } set { mTexture = value; } }
		public Rect pixelInset { get { return mPixelInset; } set { mPixelInset = value; } }
	}
}
