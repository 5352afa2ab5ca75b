/*
 * A tap advances the opening sequence, and when GoToNext returns false the screen fades out and
 * play starts. Releasing Backspace or Escape skips straight to that fade. Start only logs
 * unassigned references.
 */
using UnityEngine;
using System.Collections;

public class OpeningLabel : MonoBehaviour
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

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape))
        {
            StartCoroutine(GoToPlay());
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
        yield return StartCoroutine(paramFadingPanel.ShowUp(false));
        // Play starts only after the fade coroutine has finished.
        paramOpeningControlScript.GoToPlay();
    }
}
