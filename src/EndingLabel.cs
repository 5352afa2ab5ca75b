/*
 * A tap advances the ending sequence, and when GoToNext returns false the screen fades out and
 * returns to the title. Releasing Backspace or Escape skips straight to that fade. Start only logs
 * unassigned references.
 */
using UnityEngine;
using System.Collections;

public class EndingLabel : MonoBehaviour
{
    public EndingControlScript paramEndingControlScript;
    public FadingPanel paramFadingPanel;

    void Start()
    {
        if (paramEndingControlScript == null)
        {
            Debug.LogError("paramEndingControlScript is empty - " + gameObject);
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
            StartCoroutine(GoToTitle());
        }
    }

    public void OnClick()
    {
        if (!paramEndingControlScript.GoToNext())
        {
            StartCoroutine(GoToTitle());
        }
    }

    public IEnumerator GoToTitle()
    {
        // The title switch waits until the fade coroutine has completed.
        yield return StartCoroutine(paramFadingPanel.ShowUp(false));
        paramEndingControlScript.GoToTitle();
    }
}
