/*
 * Freezes time while enabled and restores the previous scale when disabled. On click it restores
 * time, saves the last play, fades the music and the screen, then returns to the title.
 */
using UnityEngine;
using System.Collections;

public class GameQuitYesButton : MonoBehaviour
{
	public PlayControlScript	paramPlayControlScript;
	public FadingPanel			paramFadingPanel;

	private float				mCurrentTimeScale;

	void Start()
	{
		if (paramPlayControlScript == null) {
			Debug.LogError("paramPlayControlScript is empty - " + gameObject);
		}
	}

	void OnEnable()
	{
		mCurrentTimeScale = Time.timeScale;
		Time.timeScale = 0f;
	}

	void OnDisable()
	{
		Time.timeScale = mCurrentTimeScale;
	}

	public void OnClick()
	{
		StartCoroutine(_GameOver());
	}

	private IEnumerator _GameOver()
	{
		// Restoring the scale first lets scaled-time waits and frame deltas move again before the
		// fade runs.
		Time.timeScale = mCurrentTimeScale;
		paramPlayControlScript.SaveLastPlay(true);
		BGMScript.FadeOut(0f, 0f);

		yield return StartCoroutine(paramFadingPanel.FadeIn(false));
		paramPlayControlScript.GoToTitle();
	}
}
