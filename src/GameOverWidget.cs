/*
 * Runs the game-over sequence. It pops the widget tree in, holds for gameOverMinDelay and plays
 * the attached animation. Unless quitting, it then waits up to gameOverExtraDelay before fading
 * out and returning to the title. mGameOverTimer is shared with OnClick: while the timer is
 * positive, a click pushes it to the limit and ends the wait early.
 */
using UnityEngine;
using System.Collections;

public class GameOverWidget : MonoBehaviour
{
	public bool					popUpOnStart = true;
	public float				popUpStartDelay = 0;
	public float				popUpScaleDelay = 1f;
	public Vector3				popUpScale1 = new Vector3(1f, 1f, 0f);
	public Vector3				popUpScale2 = new Vector3(.25f, .25f, 0f);
	public float				gameOverMinDelay = 3f;
	public float				gameOverExtraDelay = 9f;

	public PlayControlScript	playControlScript;
	public PlayGUIScript		playGUIScript;
	public FadingPanel			fadingPanel;

	private float				mGameOverTimer = 0f;

	public void Start()
	{
		if (playControlScript == null) {
			Debug.LogError("playControlScript is null");
		}
		if (playGUIScript == null) {
			Debug.LogError("playGUIScript is null");
		}
		if(fadingPanel == null) {
			Debug.LogError("fadingPanel is null");
		}

		ShowWidget(gameObject, false, true);
	}

	public void OnClick()
	{
		if(mGameOverTimer > 0f) {
			mGameOverTimer = gameOverExtraDelay;
		}
	}

	public IEnumerator GameOver(bool pQuitGame)
	{
		yield return null;

		// Quitting shows the pop at once, without the start delay.
		yield return StartCoroutine(PopUp(pQuitGame ? 0f : popUpStartDelay, popUpScaleDelay, popUpScale1, popUpScale2));

		// At zero, clicks during the minimum delay do nothing.
		mGameOverTimer = 0f;
		yield return new WaitForSeconds(gameOverMinDelay);

		animation.Play();

		if(!pQuitGame) {
			// A tiny positive start lets OnClick act from here on.
			mGameOverTimer = 0.01f;
			while(mGameOverTimer < gameOverExtraDelay) {
				mGameOverTimer += Time.deltaTime;
				yield return null;
			}
		}

		yield return StartCoroutine(fadingPanel.FadeIn(false));
		
		playControlScript.GoToTitle();
	}

	private IEnumerator PopUp(float pPopUpStartDelay, float pPopUpScaleDelay, Vector3 pPopUpScale1, Vector3 pPopUpScale2)
	{
		Transform lTransform = transform;
		Vector3 lLocalScale = lTransform.localScale;

		ShowWidget(gameObject, false, true);

		// Unlike the day-result pop, this one has no pause and hides the tree before the delay.
		float lPopUpStartTimer = pPopUpStartDelay;
		while(lPopUpStartTimer > 0f) {
			lPopUpStartTimer -= Time.deltaTime;
			yield return null;
		}

		ShowWidget(gameObject, true, true);
		float lPopUpScaleTimer = pPopUpScaleDelay;
		while(lPopUpScaleTimer > 0f) {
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

			// This takes at least 0.067 s per frame, so a 1 s pop takes at most 15 frames.
			lPopUpScaleTimer -= Mathf.Max(Time.deltaTime, 0.067f);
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

		// Recurses through every descendant and sets only alpha, so objects stay active.
		if(pEnableChildren) {
			foreach(Transform lChildTransform in pGameObject.transform) {
				ShowWidget(lChildTransform.gameObject, pShow, pEnableChildren);
			}
		}
	}
}
