/*
 * Passes clicks on this screen to the guide script's OnClick handler.
 */
using UnityEngine;

public class GuideScreen : MonoBehaviour
{
	public GuideScript		paramGuideScript;

	private void Start()
	{
		if(paramGuideScript == null) {
			Debug.LogError("paramGuideScript is empty - " + gameObject);
		}
	}

	public void OnClick()
	{
		paramGuideScript.OnClick();
	}
}
