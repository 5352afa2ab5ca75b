// Stand-in for NGUI's UIPanel and UIRoot: panel alpha and clip range, the root's virtual height; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange;	// x, y: centre; z, w: size

	// multiplies the alpha of the panel's widgets
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }

	public Vector4 clipRange { get { return mClipRange; } }

	// the nearest panel on pTransform or its ancestors, or null
	public static UIPanel Find(Transform pTransform, bool pCreateIfMissing)
	{
		for (Transform lTransform = pTransform; lTransform != null; lTransform = lTransform.parent)
		{
			UIPanel lPanel = lTransform.GetComponent<UIPanel>();
			if (lPanel != null) return lPanel;
		}
		return null;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 800;	// the screen's height here

	// the virtual height of the interface, in UI units
	public int activeHeight { get { return manualHeight; } }
}
