using UnityEngine;

/// <summary>
/// Only keeps the screen awake during loading.
/// </summary>
public class LoadingControlScript : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
