/*
 * Closes the quit dialog on click by deactivating it; Start logs a missing dialog reference.
 */
using UnityEngine;

public class ApplicationQuitNoButton : MonoBehaviour
{
	public GameObject dialogObject;

	void Start()
	{
		if (dialogObject == null)
		{
			Debug.LogError("dialogObject is empty - " + gameObject);
			return;
		}
	}

	public void OnClick()	
	{
		dialogObject.SetActive(false);
	}
}
