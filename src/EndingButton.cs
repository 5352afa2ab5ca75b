/*
 * A click advances the ending sequence; once GoToNext reports nothing is left, the screen fades
 * out and then returns to the title.
 */
using UnityEngine;
using System.Collections;

public class EndingButton : MonoBehaviour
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

    public void OnClick()
    {
        if (!paramEndingControlScript.GoToNext())
        {
            StartCoroutine(GoToTitle());
        }
    }

    public IEnumerator GoToTitle()
    {
        // Waits for the fade coroutine to finish, so the title switch happens only after the
        // screen has faded.
        yield return StartCoroutine(paramFadingPanel.ShowUp(false));
        paramEndingControlScript.GoToTitle();
    }
}
