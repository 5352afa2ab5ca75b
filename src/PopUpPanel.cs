/*
 * Once, on Start, activates vCoverObject and moves this UIPanel up by popUpVector1 in world space.
 * After popUpStartDelay it slides the panel back over the first half of popUpScrollDelay and bumps
 * it by popUpVector2 over the second. The panel ends at its start position, and the cover object
 * is deactivated again.
 */
using System.Collections;
using UnityEngine;

public class PopUpPanel : MonoBehaviour
{
	public GameObject vCoverObject;

	public float popUpStartDelay = 1;

	public float popUpScrollDelay = 1f;
	public Vector3 popUpVector1 = new Vector3(0f, 2f, 0f);
	public Vector3 popUpVector2 = new Vector3(0f, 0.1f, 0f);

	private UIPanel mUIPanel;

	public void Awake ()
	{
		// PopUp moves this panel's transform, so the object needs a UIPanel.
		mUIPanel = GetComponent<UIPanel> ();
	}

	public void Start ()
	{
		if (vCoverObject == null) {
			Debug.LogError ("vCoverObject is empty - " + this);
		}

		StartCoroutine (PopUp(popUpStartDelay, popUpScrollDelay, popUpVector1, popUpVector2)); 
	}

	private IEnumerator PopUp (float pPopUpStartDelay, float pPopUpScrollDelay, Vector3 pPopUpVector1, Vector3 pPopUpVector2)
	{
		vCoverObject.SetActive (true);

		Transform lPanelTransform = mUIPanel.transform;
		Vector3 lPanelPosition = lPanelTransform.position;

		lPanelTransform.position = lPanelPosition + pPopUpVector1;

		float lPopUpStartTimer = pPopUpStartDelay;
		while (lPopUpStartTimer > 0f) {
			lPopUpStartTimer -= Time.deltaTime;

		    yield return null;
		}

		float lPopUpScrollTimer = pPopUpScrollDelay;
		while (lPopUpScrollTimer > 0f) {
			// A factor of 0 gives the full popUpVector1 offset, 0.5 gives none, and 0.75 gives the
			// full popUpVector2 bump.
			float lPopUpFactor = 1 - (lPopUpScrollTimer / pPopUpScrollDelay);

			Vector3 lPositionOffset;
			if (lPopUpFactor <= 0.5f) {
				float lVector1Factor = (0.5f - lPopUpFactor) / 0.5f;
				lPositionOffset = pPopUpVector1 * lVector1Factor;
			} else {
				float lVector2Factor = (lPopUpFactor - 0.5f) / 0.5f;
				lPositionOffset = pPopUpVector2 * Mathf.Sin (Mathf.PI * lVector2Factor);
			}

			lPanelTransform.position = lPanelPosition + lPositionOffset;

			lPopUpScrollTimer -= Time.deltaTime;

		    yield return null;
		}

		lPanelTransform.position = lPanelPosition;

		vCoverObject.SetActive (false);
	}
}
