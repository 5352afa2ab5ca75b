/*
 * On Start, hides this object's widgets for popUpStartDelay, then shows them while the local scale
 * shrinks from base plus popUpScale1 to base, bounces by popUpScale2 and settles. ShowWidget sets
 * widget alpha recursively.
 */
using System.Collections;
using UnityEngine;

public class PopUpButton : MonoBehaviour
{
	public float popUpStartDelay = 0f;
	public float popUpScaleDelay = 1f;
	public Vector3 popUpScale1 = new Vector3(1, 1, 0);
	public Vector3 popUpScale2 = new Vector3(0.25f, 0.25f, 0);

	public void Start ()
	{
		StartCoroutine (PopUp(popUpStartDelay, popUpScaleDelay, popUpScale1, popUpScale2)); 
	}

	public void Awake ()
	{
	}

	private IEnumerator PopUp(float pPopUpStartDelay, float pPopUpScaleDelay, Vector3 pPopUpScale1, Vector3 pPopUpScale2)
	{		
		Transform lTransform = transform;
		Vector3 lLocalScale = lTransform.localScale;

		// The panel found for this transform, if any, is nearly transparent for one frame and then
		// fully opaque.
		UIPanel lPanel = UIPanel.Find (lTransform, false);
		if (lPanel != null) {
			lPanel.alpha = 0.001f;
		}

		yield return null;

		if (lPanel != null) {
			lPanel.alpha = 1f;
		}

		PopUpButton.ShowWidget (this.gameObject, false, true);

		float lPopUpStartTimer = pPopUpStartDelay;
		while (lPopUpStartTimer > 0f) {
			lPopUpStartTimer -= Time.deltaTime;

		    yield return null;
		}

		PopUpButton.ShowWidget (this.gameObject, true, true);

		float lPopUpScaleTimer = pPopUpScaleDelay;
		while (lPopUpScaleTimer > 0f) {
			// The factor rises from 0 to 1. With the defaults, 0.25 gives an offset of (0.5, 0.5,
			// 0) and 0.75 gives (0.25, 0.25, 0) at the sine peak.
			float lPopUpFactor = 1 - (lPopUpScaleTimer / pPopUpScaleDelay);

			Vector3 lScaleOffset;
			if (lPopUpFactor <= 0.5f) {
				float lScale1Factor = (0.5f - lPopUpFactor) / 0.5f;
				lScaleOffset = pPopUpScale1 * lScale1Factor;
			} else {
				float lScale2Factor = (lPopUpFactor - 0.5f) / 0.5f;
				lScaleOffset = pPopUpScale2 * Mathf.Sin (Mathf.PI * lScale2Factor);
			}

			lTransform.localScale = lLocalScale + lScaleOffset;

			// Each frame advances at least 0.067 s, so a 1 s delay lasts at most 15 frames.
			lPopUpScaleTimer -= Mathf.Max (Time.deltaTime, 0.067f);

		    yield return null;
		}

		lTransform.localScale = lLocalScale;
	}

	/// <summary>
	/// Sets alpha to exactly 1 or 0, not the earlier value. Objects without a UIWidget are skipped,
	/// but their children are still visited.
	/// </summary>
	public static void ShowWidget (GameObject pGameObject, bool pShow, bool pEnableChildren)
	{
		UIWidget lUIWidget = pGameObject.GetComponent<UIWidget> ();
		if (lUIWidget != null) {
			Color lColor = lUIWidget.color;
			lColor.a = (pShow) ? 1 : 0;
			lUIWidget.color = lColor;
		}

		if (pEnableChildren) {
			foreach (Transform lChildTransform in pGameObject.transform) {
				PopUpButton.ShowWidget (lChildTransform.gameObject, pShow, pEnableChildren);
			}
		}
	}
}
