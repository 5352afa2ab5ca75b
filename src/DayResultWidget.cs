/*
 * Shows a pop-up result for one day. ShowDayResult hides the widget tree, waits, calls SetUp with
 * the day and stores the rank. It then pops the widget in with a sound, holds it for
 * dayResultDelay and hides it again. Showing and hiding only set the alpha of each UIWidget in the
 * tree, and the objects stay active. Pause freezes only the pop animation's timer.
 */
using UnityEngine;
using System.Collections;

public class DayResultWidget : DayResult
{
	public float				popUpStartDelay = 0;
	public float				popUpScaleDelay = 1f;
	public Vector3				popUpScale1 = new Vector3(1f, 1f, 0f);
	public Vector3				popUpScale2 = new Vector3(.25f, .25f, 0f);
	public float				dayResultDelay = 3f;

	public PlayControlScript	playControlScript;

	public AudioClip			dayResultSound;

	private bool				mIsPause = false;

	public void Start()
	{
		if (playControlScript == null) {
			Debug.LogError("playControlScript is empty - " + gameObject);
		}

		if (dayResultSound == null) {
			Debug.LogError("dayResultSound is empty - " + gameObject);
		}

		// SetUp gets -1 here, before ShowDayResult passes a real day, and the tree starts hidden.
		SetUp(-1);

		ShowWidget(gameObject, false, true);
	}

	public IEnumerator ShowDayResult(int pDay, int pDayRank, float pShowDelay = 0f)
	{
		mIsPause = false;

		ShowWidget(gameObject, false, true);
		yield return null;

		yield return new WaitForSeconds(pShowDelay);

		SetUp(pDay);
		aDayRank = pDayRank;
		yield return StartCoroutine(_PopUp(popUpStartDelay, popUpScaleDelay, popUpScale1, popUpScale2));

		yield return new WaitForSeconds(dayResultDelay);

		ShowWidget(gameObject, false, true);
	}

	public void Pause(bool pIsPause)
	{
		mIsPause = pIsPause;
	}

	private IEnumerator _PopUp(float pPopUpStartDelay, float pPopUpScaleDelay, Vector3 pPopUpScale1, Vector3 pPopUpScale2)
	{
		Transform lTransform = transform;
		Vector3 lLocalScale = lTransform.localScale;

		audio.PlayOneShot(dayResultSound);

		yield return new WaitForSeconds(pPopUpStartDelay);

		ShowWidget(gameObject, true, true);
		float lPopUpScaleTimer = pPopUpScaleDelay;
		while(lPopUpScaleTimer > 0f) {
			// In the first half, the offset shrinks linearly from popUpScale1 to zero, so with the
			// defaults x and y start one unit above the base. In the second half, a popUpScale2
			// bump rises and falls on a parabola and is full at three quarters: a factor of 0.75
			// gives lXFactor 0 and the full offset.
			float lPopUpFactor = 1f - (lPopUpScaleTimer / pPopUpScaleDelay);
			Vector3 lScaleOffset;
			if(lPopUpFactor <= .5f) {
				float lScale1Factor = (.5f - lPopUpFactor) / .5f;
				lScaleOffset = pPopUpScale1 * lScale1Factor;
			} else {
				float lLerpFactor = (lPopUpFactor - .5f) / .5f;
				float lXFactor = lLerpFactor * 2f - 1f;
				float lScale2Factor = -lXFactor*lXFactor + 1f;
				lScaleOffset = pPopUpScale2 * lScale2Factor;
			}
			lTransform.localScale = lLocalScale + lScaleOffset;

			if(!mIsPause) {
				// Each frame takes at least 0.067 s off the timer, so a 1 s pop lasts at most 15
				// frames however slow the frame rate.
				lPopUpScaleTimer -= Mathf.Max(Time.deltaTime, 0.067f);
			}
			yield return null;
		}
		lTransform.localScale = lLocalScale;
	}

	public static void ShowWidget(GameObject pGameObject, bool pShow, bool pEnableChildren)
	{
		UIWidget lWidget = pGameObject.GetComponent<UIWidget>();
		if(lWidget != null) {
			Color lColor = lWidget.color;
			lColor.a = pShow ? 1f : 0f;
			lWidget.color = lColor;
		}

		if(pEnableChildren) {
			foreach(Transform lChildTransform in pGameObject.transform) {
				ShowWidget(lChildTransform.gameObject, pShow, pEnableChildren);
			}
		}
	}
}
