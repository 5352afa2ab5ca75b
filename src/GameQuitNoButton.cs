/*
 * Closes the quit dialog by deactivating its object on click.
 */
using UnityEngine;

public class GameQuitNoButton : MonoBehaviour
{
	public GameObject			dialogObject;

	void Start()
	{
		if(dialogObject == null) {
			Debug.LogError("dialogObject is empty - " + gameObject);
		}
	}

	public void OnClick()
	{
		dialogObject.SetActive(false);
	}
}
