// Stand-in for Unity's Rect: position and size.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		float mX;
		float mY;
		float mWidth;
		float mHeight;

		public Rect(float pLeft, float pTop, float pWidth, float pHeight)
		{
			mX = pLeft; mY = pTop; mWidth = pWidth; mHeight = pHeight;
		}

		/// <summary>
		/// Read-only here; Unity's Rect can also set these.
		/// </summary>
		public float x { get { return mX; } }
		public float y { get { return mY; } }
		public float width { get { return mWidth; } }
		public float height { get { return mHeight; } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mX, mY, mWidth, mHeight);
		}
	}
}
