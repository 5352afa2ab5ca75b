/*
 * Quits the application on click after setting game time to zero for one frame.
 */
using UnityEngine;
using System.Collections;
public class ExitButton : MonoBehaviour
{
	public void OnClick()	
	{
		StartCoroutine(QuitApplication());
	}

	public IEnumerator QuitApplication()	
	{
		Time.timeScale = 0.0f;
		yield return null;
		Application.Quit();
	}
}
