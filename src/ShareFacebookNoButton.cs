/*
 * Closes the dialog and resumes the game if it was paused. Releasing Backspace or Escape does the
 * same as a click.
 */
using UnityEngine;

public class ShareFacebookNoButton : MonoBehaviour
{
    public ShareScreenshotButton paramShareScreenshotButton;
    public PlayControlScript paramPlayControlScript;
    public GameObject dialogObject;

    void Start()
    {
        if (paramShareScreenshotButton == null)
        {
            Debug.LogError("paramShareScreenshotButton is empty - " + gameObject);
        }
        if (dialogObject == null)
        {
            Debug.LogError("dialogObject is empty - " + gameObject);
        }
        if (paramPlayControlScript == null)
        {
            Debug.LogError("paramPlayControlScript is empty - " + gameObject);
        }
    }

    void Update()
    {
        // Key releases are checked every frame while this component is running.
        if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape))
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        dialogObject.SetActive(false);
        // PauseButton.OnClick toggles the pause, so it is called only when the game is paused;
        // that makes it resume rather than pause.
        if (paramPlayControlScript != null && paramPlayControlScript.aIsGamePaused)
        {
            paramPlayControlScript.paramPauseButton.OnClick();
        }
    }
}
