/*
 * Each time the object is enabled, it jumps to rest plus popUpVector1, waits popUpStartDelay,
 * slides back linearly over the first half of popUpScrollDelay, bounces by popUpVector2 along a
 * half sine and snaps to rest. popUpLocal picks local or world coordinates for every step.
 */
using System.Collections;
using UnityEngine;

public class PopUpObject : MonoBehaviour
{
	public bool popUpLocal = false;
	public float popUpStartDelay = 1f;
	public float popUpScrollDelay = 1f;
	public Vector3 popUpVector1 = new Vector3(0f, 2f, 0f);
	public Vector3 popUpVector2 = new Vector3(0f, 0.1f, 0f);

	public void Start ()
	{
	}

	public void OnEnable ()
	{
		StartCoroutine (PopUp(popUpStartDelay, popUpScrollDelay, popUpVector1, popUpVector2)); 
	}

	private IEnumerator PopUp (float pPopUpStartDelay, float pPopUpScrollDelay, Vector3 pPopUpVector1, Vector3 pPopUpVector2)
	{
		Transform thisTransform = transform;

		// Whatever position the object has when enabled becomes the rest position.
		Vector3 thisPosition;
		if (popUpLocal) {
			thisPosition = thisTransform.localPosition;
			thisTransform.localPosition = thisPosition + pPopUpVector1;
		} else {
			thisPosition = thisTransform.position;
			thisTransform.position = thisPosition + pPopUpVector1;
		}

		float lPopUpStartTimer = pPopUpStartDelay;
		while (lPopUpStartTimer > 0f) {
			lPopUpStartTimer -= Time.deltaTime;

		    yield return null;
		}

		float lPopUpScrollTimer = pPopUpScrollDelay;
		while (lPopUpScrollTimer > 0f) {
			// With the defaults, a factor of 0.25 gives an offset of (0, 1, 0) and 0.75 gives (0,
			// 0.1, 0).
			float lPopUpFactor = 1 - (lPopUpScrollTimer / pPopUpScrollDelay);

			Vector3 lPositionOffset;
			if (lPopUpFactor <= 0.5f) {
				float lVector1Factor = (0.5f - lPopUpFactor) / 0.5f;
				lPositionOffset = pPopUpVector1 * lVector1Factor;
			} else {
				float lVector2Factor = (lPopUpFactor - 0.5f) / 0.5f;
				lPositionOffset = pPopUpVector2 * Mathf.Sin (Mathf.PI * lVector2Factor);
			}

			if (popUpLocal) {
				thisTransform.localPosition = thisPosition + lPositionOffset;
			} else {
				thisTransform.position = thisPosition + lPositionOffset;
			}

			lPopUpScrollTimer -= Time.deltaTime;

		    yield return null;
		}

		if (popUpLocal) {
			thisTransform.localPosition = thisPosition;
		} else {
			thisTransform.position = thisPosition;
		}
	}
}
