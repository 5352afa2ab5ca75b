/*
 * Opens the reset-play confirmation dialog. The dialog starts hidden, and a click shows it and
 * plays its AudioSource clip once.
 */
using UnityEngine;
public class ResetPlayButton : MonoBehaviour
{
	public GameObject dialogObject;
	
	void Start()
	{
		if (dialogObject == null) Debug.LogError("dialogObject is empty - " + gameObject);
		dialogObject.SetActive(false);
	}
	
	public void OnClick()
	{
		dialogObject.SetActive(true);
		// The dialog object must carry an AudioSource, since its clip is played directly.
		AudioSource lAudioSource = dialogObject.GetComponent<AudioSource>();
		lAudioSource.PlayOneShot(lAudioSource.clip);
	}
}
