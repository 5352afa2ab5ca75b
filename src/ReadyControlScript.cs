using UnityEngine;

public class ReadyControlScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// A sleep timeout of 0 matches SleepTimeout.NeverSleep, keeping the screen awake.
		Screen.sleepTimeout = 0;
		Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void GoToPlay()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("StageSelect");
	}
}
