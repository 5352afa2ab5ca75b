// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture): they hold their state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Material mMaterial;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	// made on first use
	public Material material
	{
		get
		{
			if (mMaterial == null) mMaterial = new Material();
			return mMaterial;
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	// the atlas sprite shown
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	// may hold "\n" and NGUI colour codes such as "[ff7f00]"
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UITexture : UIWidget
{
}
