/*
 * Starts the screenshot share on click.
 */
using UnityEngine;

public class ShareFacebookYesButton : MonoBehaviour
{
    public ShareScreenshotButton paramShareScreenshotButton;

    void Start()
    {
        if (paramShareScreenshotButton == null)
        {
            Debug.LogError("paramShareScreenshotButton is empty - " + gameObject);
        }
    }

    public void OnClick()
    {
         // The coroutine runs on the ShareScreenshotButton component, so its lifetime depends on
         // that component's object, not on this one.
         paramShareScreenshotButton.StartCoroutine(paramShareScreenshotButton.ShareScreenshot());
    }
}
