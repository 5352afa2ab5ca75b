/*
 * Confirms the reset: it clears the play record, saves user data at once, and then closes the
 * dialog.
 */
using UnityEngine;
public class ResetPlayYesButton : MonoBehaviour
{
	public GameObject dialogObject;
	
	void Start()
	{
		if (dialogObject == null) Debug.LogError("dialogObject is empty - " + gameObject);
	}
	
	public void OnClick()
	{
		PlayData.sInstance.aUserData.ResetPlayRecord();
		// The reset is saved immediately, so it lasts even if the options screen is left another
		// way.
		PlayData.sInstance.aUserData.Save();
		dialogObject.SetActive(false);
	}
}
