/*
 * A click advances the opening sequence; once GoToNext returns false, the screen fades out and
 * then play starts. Start only logs unassigned references.
 */
using UnityEngine;
using System.Collections;

public class SkipButton : MonoBehaviour
{
    public OpeningControlScript paramOpeningControlScript;
    public FadingPanel paramFadingPanel;

    void Start()
    {
        if (paramOpeningControlScript == null)
        {
            Debug.LogError("paramOpeningControlScript is empty - " + gameObject);
        }
        if (paramFadingPanel == null)
        {
            Debug.LogError("paramFadingPanel is empty - " + gameObject);
        }
    }

    public void OnClick()
    {
        if (!paramOpeningControlScript.GoToNext())
        {
            StartCoroutine(GoToPlay());
        }
    }

    public IEnumerator GoToPlay()
    {
        // Waits for the fade to complete before switching to play.
        yield return StartCoroutine(paramFadingPanel.ShowUp(false));
        paramOpeningControlScript.GoToPlay();
    }
}
