/*
 * Closes the reset-play confirmation dialog without changing any data.
 */
using UnityEngine;
public class ResetPlayNoButton : MonoBehaviour
{
	public GameObject dialogObject;

	void Start()
	{
		if (dialogObject == null) Debug.LogError("dialogObject is empty - " + gameObject);
	}

	public void OnClick()
	{
		dialogObject.SetActive(false);
	}
}
