/*
 * Settings scene controller: Start() keeps the screen awake, restores normal time scale and warns
 * if its data reference is unset; GoToTitle() pauses the music and loads Title.
 */
using UnityEngine;

public class OptionControlScript : MonoBehaviour
{
    public PlayDataScript paramPlayDataScript;

    // Use this for initialization
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1;

        if (paramPlayDataScript == null)
        {
            Debug.LogError("paramPlayDataScript is null' - " + gameObject);
        }
    }

    public void GoToTitle()
    {
        BGMScript.PauseMusic(true);
        Application.LoadLevel("Title");
    }
}
