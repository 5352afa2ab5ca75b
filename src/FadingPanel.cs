/*
 * Covers the screen with a panel whose alpha fades in or out, showing either a loading sprite and
 * label on grey or one random tooltip object on black. Start chooses between an animated Fade, an
 * instant ShowUp, or hiding at once when a static flag is set. Static fields share the skip flag,
 * the chosen tooltip and its hide time across all instances, so a later fade-out still keeps a
 * tooltip up for its minimum time.
 */
using System.Collections;
using UnityEngine;

public class FadingPanel : MonoBehaviour
{
	public enum FadingState
	{
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// True while Fade or ShowUp is running.
	/// </summary>
	public bool isFading
	{
		get { return mIsFading; }
	}

	public const string tooltipObjectName = "Tooltip Object";

	public readonly Color backgroundLoadingColor = new Color(0.25f, 0.25f, 0.25f, 1f);
	public readonly Color backgroundTooltipColor = Color.black;

	public FadingState fadingState = FadingState.FadeOut;

	public float fadeInDelay = 0.2f;
	public float fadeOutDelay = 0.5f;
	public bool fadeOnStart = true;

	public float tooltipShowDelay = 3;

	public bool showTooltip;
	public GameObject[] tooltipObjects;

	public UISprite loadingSprite;
	public UILabel loadingLabel;
	public UILabel tooltipWaitLabel;

	public bool disableNextFading = false;

	private UIPanel mFadingPanel;
	private UISprite mBackgroundSprite;

	/// <summary>
	/// Real-time moment, set by _StartTooltip, until which a fade-out keeps the tooltip shown.
	/// </summary>
	private static float sTooltipHideTime;
	/// <summary>
	/// Shared by every panel. It is set when a fade begins and by ShowUp, and cleared when a
	/// fade-in ends. The next Start consumes it and hides its panel instead of fading.
	/// </summary>
	private static bool sDisableFading;
	/// <summary>
	/// Index of the shown tooltip in tooltipObjects, or -1 when none is pending.
	/// </summary>
	private static int sTooltipId = -1;

	private bool mIsFading;


	public void Awake ()
	{
		if (loadingSprite == null) {
			Debug.LogError ("loadingSprite is empty - " + gameObject);
		}

		mFadingPanel = GetComponent<UIPanel> ();
		if (mFadingPanel == null) {
			Debug.LogError ("can't find " + typeof(UIPanel) + " - " + gameObject);
		}

		GameObject lBackgroundGameObject = transform.FindChild ("Background Sprite").gameObject;
		if (lBackgroundGameObject == null) {
			Debug.LogError ("can't find 'Background Sprite' - " + gameObject);
		}
		mBackgroundSprite = lBackgroundGameObject.GetComponent<UISprite> ();

		if (mBackgroundSprite == null) {
			Debug.LogError ("can't find " + typeof(UISprite) + " - " + this);
		}
	}

	public void Start ()
	{
		if (showTooltip) {
			mBackgroundSprite.color = backgroundTooltipColor;
		} else {
			mBackgroundSprite.color = backgroundLoadingColor;
		}

		if (!sDisableFading) {
			if (fadeOnStart) {
				switch (fadingState) {
				case FadingState.FadeIn:
					StartCoroutine (FadeIn (showTooltip));
					break;
				case FadingState.FadeOut:
					StartCoroutine (FadeOut ());
					break;
				}
			}
			else {
				StartCoroutine (ShowUp(showTooltip));
			}
		} else {
			mFadingPanel.alpha = 0f;
			sDisableFading = false;

			gameObject.SetActive (false);
		}
	}

	public IEnumerator FadeIn (bool pShowTooltip)
	{
		sDisableFading = true;

		gameObject.SetActive (true);

		yield return StartCoroutine (Fade (FadingState.FadeIn, fadeInDelay, pShowTooltip));
	}

	public IEnumerator FadeOut ()
	{
		sDisableFading = true;

		gameObject.SetActive (true);

		yield return StartCoroutine (Fade (FadingState.FadeOut, fadeOutDelay, false));
	}

	public IEnumerator Fade (FadingState pTargetFadingState, float pFadingDelay, bool pShowTooltip)
	{
		// A tooltip still pending from an earlier fade-in counts as well, so the wait label
		// replaces the loading visuals.
		if (sTooltipId >= 0 || pShowTooltip) {
			loadingSprite.gameObject.SetActive (false);
			if (loadingLabel != null) {
				loadingLabel.gameObject.SetActive (false);
			}

			if (tooltipWaitLabel != null) {
				tooltipWaitLabel.gameObject.SetActive (true);
			}

			mBackgroundSprite.color = backgroundTooltipColor;
		} else {
			loadingSprite.gameObject.SetActive (true);
			if (loadingLabel != null) {
				loadingLabel.gameObject.SetActive (true);
			}

			if (tooltipWaitLabel != null) {
				tooltipWaitLabel.gameObject.SetActive (false);
			}

			mBackgroundSprite.color = backgroundLoadingColor;
		}

		mIsFading = true;

		float lSrcAlpha = 0f;
		float lDstAlpha = 0f;

		switch (pTargetFadingState) {
		case FadingState.FadeIn:
			if (pShowTooltip) {
				_StartTooltip ();
			} else {
				_HideTooltip ();
			}

			lSrcAlpha = 0f;
			lDstAlpha = 1f;
			break;
		case FadingState.FadeOut:
			// A pending tooltip holds the panel opaque until its hide time before the alpha ramp
			// starts.
			if (sTooltipId >= 0) {
				yield return StartCoroutine (_ShowTooltipForMinDelay ());
			} else {
				_HideTooltip ();
			}

			lSrcAlpha = 1f;
			lDstAlpha = 0f;
			break;
		}

		float lFadingTimer = 0f;
		// For example, a 0.5 s fade-out with 0.1 s frames sets alpha 1, 0.8, 0.6, 0.4, 0.2, then
		// the exact target after the loop. A zero delay skips the loop.
		while (lFadingTimer < pFadingDelay) {
			float lLerpFactor = lFadingTimer / pFadingDelay;
			mFadingPanel.alpha = Mathf.Lerp (lSrcAlpha, lDstAlpha, lLerpFactor);

			lFadingTimer += Time.deltaTime;

		    yield return null;
		}

		mFadingPanel.alpha = lDstAlpha;

		yield return null;

		fadingState = pTargetFadingState;
		// After a fade-out the panel deactivates and the flag set by FadeOut stays set. A fade-in
		// clears the flag so the next Start fades.
		if (fadingState == FadingState.FadeOut) {
			if (disableNextFading) {
				sDisableFading = true;
			}

			gameObject.SetActive (false);
		} else {
			sDisableFading = false;
		}

		mIsFading = false;
		yield break;
	}

	/// <summary>
	/// Jumps to the end state of fadingState with the same tooltip handling as Fade, then sets the
	/// skip flag.
	/// </summary>
	public IEnumerator ShowUp(bool pShowTooltip)
	{
		mIsFading = true;

		if (sTooltipId >= 0) {
			loadingSprite.gameObject.SetActive (false);
			if (loadingLabel != null) {
				loadingLabel.gameObject.SetActive (false);
			}

			if (tooltipWaitLabel != null) {
				tooltipWaitLabel.gameObject.SetActive (true);
			}
		} else {
			loadingSprite.gameObject.SetActive (true);
			if (loadingLabel != null) {
				loadingLabel.gameObject.SetActive (true);
			}

			if (tooltipWaitLabel != null) {
				tooltipWaitLabel.gameObject.SetActive (false);
			}
		}

		switch (fadingState) {
		case FadingPanel.FadingState.FadeIn:
			if (pShowTooltip) {
				_StartTooltip ();
			} else {
				_HideTooltip ();
			}

			mFadingPanel.alpha = 1f;
			break;
		case FadingPanel.FadingState.FadeOut:
			if (sTooltipId >= 0) {
				yield return StartCoroutine (_ShowTooltipForMinDelay ());
			} else {
				_HideTooltip ();
			}

			mFadingPanel.alpha = 0f;
			gameObject.SetActive (false);
			break;
		}

		sDisableFading = true;

		mIsFading = false;
	}

	private void _StartTooltip ()
	{
		// An empty array draws no index and leaves sTooltipId as it was. The int Random.Range
		// excludes its upper bound.
		if (tooltipObjects.Length > 0) {
			sTooltipId = Random.Range (0, tooltipObjects.Length);
		}

		for (int iTooltip = 0; iTooltip < tooltipObjects.Length; ++iTooltip) {
			tooltipObjects [iTooltip].SetActive (iTooltip == sTooltipId);
		}

		sTooltipHideTime = Time.realtimeSinceStartup + tooltipShowDelay;
	}

	private void _HideTooltip ()
	{
		for (int iTooltip = 0; iTooltip < tooltipObjects.Length; ++iTooltip) {
			tooltipObjects [iTooltip].SetActive (false);
		}

		sTooltipId = -1;
	}

	/// <summary>
	/// Waits on real time, which Time.timeScale does not affect. The id is cleared but the tooltip
	/// object is left active.
	/// </summary>
	private IEnumerator _ShowTooltipForMinDelay ()
	{
		mFadingPanel.alpha = 1f;

		for (int iTooltip = 0; iTooltip < tooltipObjects.Length; ++iTooltip) {
			tooltipObjects [iTooltip].SetActive (iTooltip == sTooltipId);
		}

		while (Time.realtimeSinceStartup < sTooltipHideTime) {
			yield return null;
		}

		sTooltipId = -1;
	}
}
