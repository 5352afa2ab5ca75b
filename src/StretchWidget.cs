using UnityEngine;

/// <summary>
/// Scales the positions and local scales of the children of stretchPanel, and so of all its
/// descendants, by the ratio of its current clip size to the clip size captured in Awake.
/// </summary>
public class StretchWidget : MonoBehaviour
{
	public enum StretchDirection
	{
		None = 0, 
		Horizontal = 1, 
		Vertical = 2, 
		Both = 3
	}

	public UIPanel stretchPanel;
	public StretchDirection stretchDirection = StretchDirection.Vertical;

	private Vector4 mBaseClipRange;
	private Vector4 mStretchClipRange;

	private void Awake ()
	{
		// The Awake clip range is the reference size of the first stretch. Every later stretch is
		// computed against the previous one, which the children already carry.
		mBaseClipRange = stretchPanel.clipRange;
		mStretchClipRange = mBaseClipRange;
	}

	private void Start ()
	{
		Stretch (mBaseClipRange, stretchPanel.clipRange);

		mStretchClipRange = stretchPanel.clipRange;
	}

	private void Update ()
	{
		// Only changes in size (z, w) trigger a stretch; a clip offset that moves on its own does
		// not.
		if (mStretchClipRange.z != stretchPanel.clipRange.z ||
			mStretchClipRange.w != stretchPanel.clipRange.w) {

			Stretch (mStretchClipRange, stretchPanel.clipRange);

			mStretchClipRange = stretchPanel.clipRange;
		}
	}

	public void Stretch (Vector4 pBaseClipRange, Vector4 pStretchClipRange)
	{
        Vector2 lStretchScale;

		switch (stretchDirection) {
		case StretchDirection.Horizontal: {
				// Horizontal mode uses the height ratio for both axes so the aspect ratio is kept.
				// For example, base w 320 and current w 480 give a scale of 1.5.
				float lStretchScaleValue = pStretchClipRange.w / pBaseClipRange.w;
				lStretchScale = new Vector2 (lStretchScaleValue, lStretchScaleValue);
				break;
			}
		case StretchDirection.Vertical: {
				// Vertical mode uses the width ratio for both axes.
				float lStretchScaleValue = pStretchClipRange.z / pBaseClipRange.z;
				lStretchScale = new Vector2 (lStretchScaleValue, lStretchScaleValue);
				break;
			}
		case StretchDirection.Both: {
				lStretchScale = new Vector2 (
									pStretchClipRange.z / pBaseClipRange.z, 
									pStretchClipRange.w / pBaseClipRange.w);
				break;
			}
		default:
			return;
		}

		// An unchanged size yields exactly 1, so nothing is touched.
		if (lStretchScale == Vector2.one) {
			Debug.Log (string.Format ("pBaseClipRange{0} pStretchClipRange{1} -> skipped", pBaseClipRange, pStretchClipRange));
			return;
		}

		Debug.Log (string.Format ("pBaseClipRange{0} pStretchClipRange{1}", pBaseClipRange, pStretchClipRange));

		AdjustChildTransform (stretchPanel.transform, lStretchScale);
	}

	public void AdjustChildTransform (Transform pTransform, Vector2 pStretchScale)
	{
		// Each child is scaled, and so is its world position. Deeper descendants follow through
		// their parent's scale, so they are not scaled again.
		foreach (Transform lChildTransform in pTransform) {
			AdjustTransform (lChildTransform, pStretchScale);
		}
	}

	public void AdjustTransform (Transform pTransform, Vector2 pStretchScale)
	{
		// Position is multiplied in world space, so the scaling is about the world origin, not
		// about the panel.
		Vector3 lPosition = pTransform.position;
		lPosition.x *= pStretchScale.x;
		lPosition.y *= pStretchScale.y;

		Debug.Log (string.Format ("{0}.position {1}->{2}", pTransform.gameObject, pTransform.position, lPosition));

		pTransform.position = lPosition;

		Vector3 lScale = pTransform.localScale;
		lScale.x *= pStretchScale.x;
		lScale.y *= pStretchScale.y;

		Debug.Log (string.Format ("{0}.localScale {1}->{2}", pTransform.gameObject, pTransform.localScale, lScale));

		pTransform.localScale = lScale;
	}
}
