/*
 * Drives the stage-select scene. Start checks the inspector references and hides the start panel.
 * ShowStartPlay fills the panel for a chosen day and shows it. StartPlay writes that day into the
 * shared play data and then loads the Play scene. Each scene change first pauses the music through
 * BGMScript.
 */
using UnityEngine;

public class StageSelectControlScript : MonoBehaviour
{
	public GameObject vStartPlayObject;
	public DayButton vDayButton;
	public LeaderBoard vLeaderBoard;
	public PlayDataScript paramPlayDataScript;
	
	void Start()
	{
		// These checks only log. Start carries on regardless, so a missing vStartPlayObject still
		// fails at the SetActive call below.
		if (vStartPlayObject == null) Debug.LogError("vStartPlayObject is empty - " + this);
		if (vDayButton == null) Debug.LogError("vDayButton is empty - " + this);
		if (vLeaderBoard == null) Debug.LogError("vLeaderBoard is empty - " + this);
		
		// The start panel stays hidden until a day is picked, because ShowStartPlay is what fills it
		// in.
		vStartPlayObject.SetActive(false);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Time.timeScale = 1.0f;
		
		if (paramPlayDataScript == null)
		{
			Debug.LogError("paramPlayDataScript is null' - "+gameObject);
		}
	}
	
	public void ShowStartPlay(int pDay)
	{
		vDayButton.SetUp(pDay);
		vLeaderBoard.Load (pDay);
		vStartPlayObject.SetActive(true);
	}
	
	public void StartPlay(int pDay)
	{
		// The chosen day is stored in the PlayDataScript's play data before the scene is replaced.
		paramPlayDataScript.aPlayData.aStartDay = pDay;
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Play");
	}
	
	public void GoToTitle()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Title");
	}
	
	public void GoToOpening()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Opening");
	}
}
