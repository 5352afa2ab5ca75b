/*
 * On click, bounces popUpPanel and slides it away by popUpVector1, waits popUpEndDelay, pauses the
 * music through BGMScript and loads levelName.
 */
using System.Collections;
using UnityEngine;

public class GoToLevel : MonoBehaviour
{
	public string levelName;

	public UIPanel popUpPanel;
	public float popUpScrollDelay = 1f;
	public Vector3 popUpVector1 = new Vector3(0f, 2f, 0f);
	public Vector3 popUpVector2 = new Vector3(0f, 0.1f, 0f);
	public float popUpEndDelay = 1f;

	public void OnClick ()
	{
		StartCoroutine (PopUp(popUpEndDelay, popUpScrollDelay)); 
	}

	private IEnumerator PopUp (float pPopUpEndDelay, float pPopUpScrollDelay)
	{
		Vector3 lPanelPosition = popUpPanel.transform.position;

		float lPopUpScrollTimer = pPopUpScrollDelay;
		while (lPopUpScrollTimer > 0f) {
			// The factor falls from 1 to 0. Above 0.5 the offset is a half-sine bump of
			// popUpVector2; below it the offset grows linearly toward popUpVector1. With the
			// defaults, 0.75 gives (0, 0.1, 0) and 0.25 gives (0, 1, 0).
			float lPopUpFactor = lPopUpScrollTimer / pPopUpScrollDelay;

			Vector3 lPositionOffset;
			if (lPopUpFactor <= 0.5f) {
				float lVector1Factor = (0.5f - lPopUpFactor) / 0.5f;
				lPositionOffset = popUpVector1 * lVector1Factor;
			} else {
				float lVector2Factor = (lPopUpFactor - 0.5f) / 0.5f;
				lPositionOffset = popUpVector2 * Mathf.Sin (Mathf.PI * lVector2Factor);
			}

			popUpPanel.transform.position = lPanelPosition + lPositionOffset;

			lPopUpScrollTimer -= Time.deltaTime;

		    yield return null;
		}

		// Snaps to the full offset, which the last loop frame stops short of.
		popUpPanel.transform.position = lPanelPosition + popUpVector1;

		float lPopUpEndTimer = pPopUpEndDelay;
		while (lPopUpEndTimer > 0f) {
			lPopUpEndTimer -= Time.deltaTime;

		    yield return null;
		}

		BGMScript.PauseMusic (true);

		Application.LoadLevel (levelName);
	}
}
