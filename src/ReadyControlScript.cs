using UnityEngine;

public class ReadyControlScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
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
