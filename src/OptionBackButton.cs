/*
 * Handles leaving the options screen. The Backspace or Escape key first closes the referenced
 * dialog if it is open. Otherwise that key, like a click, fades the panel and goes to the title
 * screen.
 */
using UnityEngine;
using System.Collections;

public class OptionBackButton : MonoBehaviour
{
	public OptionControlScript paramOptionControlScript;
	public FadingPanel paramFadingPanel;
	public GameObject dialogObject;

	void Start()
	{
		if (paramOptionControlScript == null) Debug.LogError("paramOptionControlScript is empty - " + gameObject);
		if (dialogObject == null) Debug.LogError("dialogObject is empty - " + gameObject);
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Backspace) || 
		    Input.GetKeyUp(KeyCode.Escape))
		{
			// The key press is consumed by closing the dialog, so leaving the screen takes a
			// second press.
			if (dialogObject.activeInHierarchy == true)
			{
				dialogObject.SetActive(false);
			}
			else
			{
				StartCoroutine(GoToTitle());
			}
		}
	}
	
	public void OnClick()
	{
		StartCoroutine(GoToTitle());
	}
	
	public IEnumerator GoToTitle()
	{
		// The fade finishes before the scene change, and user data is saved after GoToTitle is
		// called.
		yield return StartCoroutine(paramFadingPanel.FadeIn(false));
		paramOptionControlScript.GoToTitle();
		PlayData.sInstance.aUserData.Save();
	}
}
