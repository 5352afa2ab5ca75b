/*
 * Title screen click handler that waits for the fading panel's FadeIn(false) to finish before
 * asking the title control script to go to stage select. Start only logs missing references.
 */
using UnityEngine;
using System.Collections;

public class PlayButton : MonoBehaviour
{
	public TitleControlScript paramTitleControlScript;
	public FadingPanel paramFadingPanel;


	public void Start()
	{
		if (paramTitleControlScript == null)
		{
			Debug.LogError("paramTitleControlScript is null - " + gameObject);
		}
		if (paramFadingPanel == null)
		{
			Debug.LogError("paramFadingPanel is null - " + gameObject);
		}
	}

	public void OnClick()	
	{
		StartCoroutine(GoToStageSelect());
	}

	public IEnumerator GoToStageSelect()	
	{
		yield return StartCoroutine(paramFadingPanel.FadeIn(false));
		paramTitleControlScript.GoToStageSelect();
	}
}
