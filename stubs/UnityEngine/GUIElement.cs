// Stand-in for Unity's legacy GUI layer (GUIElement, GUIText, GUITexture): state only, nothing is drawn.
namespace UnityEngine
{
	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		string mText = "";

		public string text { get { return mText; } set { mText = value; } }
	}

	public class GUITexture : GUIElement
	{
		Texture mTexture;
		Rect mPixelInset;

		public Texture texture { get { return mTexture; } set { mTexture = value; } }
		public Rect pixelInset { get { return mPixelInset; } set { mPixelInset = value; } }
	}
}
