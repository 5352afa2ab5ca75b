/*
 * On start, keeps the screen from sleeping, waits for the fading panel's FadeIn(true) to finish,
 * then loads the Title scene.
 */
using UnityEngine;
using System.Collections;

public class LoadTitle : MonoBehaviour
{
	public FadingPanel paramFadingPanel;


	public void Start()
	{
		if (paramFadingPanel == null)
		{
			Debug.LogError("paramFadingPanel is empty - " + this);
		}

		// Keeps the screen from sleeping while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		StartCoroutine(GoToTitle());
	}

	public IEnumerator GoToTitle()	
	{	
		yield return StartCoroutine(paramFadingPanel.FadeIn(true));

		Application.LoadLevel("Title");
	}
}
