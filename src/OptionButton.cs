/*
 * Title screen click handler that waits for the fading panel's FadeIn(false) to finish before
 * asking the title control script to go to options. Start only logs missing references.
 */
using UnityEngine;
using System.Collections;

public class OptionButton : MonoBehaviour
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
		StartCoroutine(GoToOption());
	}

	public IEnumerator GoToOption()	
	{
		yield return StartCoroutine(paramFadingPanel.FadeIn(false));
		paramTitleControlScript.GoToOption();
	}
}
