/*
 * Toggles the game pause on each click. It swaps the button sprite, shows or hides the cover
 * sprite and calls PlayControlScript.SetGamePaused. The upgrade and share buttons follow the pause
 * state only when the day report is not active in the hierarchy. While paused, the box collider
 * grows to 100 times the size recorded in Start, and on resume it goes back to that size.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    public const string cPauseButtonSpriteName = "Pause Button";
    public const string cResumeButtonSpriteName = "Resume Button";

    public PlayControlScript playControlScript;
    public UISprite backgrounSprite;
    public UISprite backgrounConverSprite;
    public DayReportWidget paramDayReportWidget;
    public UpgradeButton paramUpgradeButton;
    public ShareScreenshotButton paramShareScreenshotButton;
    public BoxCollider paramBoxCollider;
    private bool mPaused;
    /// <summary>
    /// Read in Start; it is the base for both enlarging and restoring, so a click before Start
    /// would scale from zero.
    /// </summary>
    private Vector3 mColliderSize;

    public void Start()
    {
        if (playControlScript == null)
        {
            Debug.LogError("playControlScript is empty - " + gameObject);
        }
        if (backgrounSprite == null)
        {
            Debug.LogError("backgrounSprite is empty - " + gameObject);
        }
        if (backgrounConverSprite == null)
        {
            Debug.LogError("backgrounConverSprite is empty - " + gameObject);
        }
        if (paramDayReportWidget == null)
        {
            Debug.LogError("paramDayReportWidget is empty - " + gameObject);
        }
        if (paramUpgradeButton == null)
        {
            Debug.LogError("paramUpgradeButton is empty - " + gameObject);
        }
        if (paramShareScreenshotButton == null)
        {
            Debug.LogError("paramShareScreenshotButton is empty - " + gameObject);
        }
        if (paramBoxCollider == null)
        {
            Debug.LogError("paramBoxCollider is empty - " + gameObject);
        }

        mColliderSize = paramBoxCollider.size;
        backgrounSprite.spriteName = cPauseButtonSpriteName;
    }

    public void OnClick()
    {
        // XOR with true flips the flag.
        mPaused ^= true;
        backgrounSprite.spriteName = mPaused ? cResumeButtonSpriteName : cPauseButtonSpriteName;
        backgrounConverSprite.gameObject.SetActive(mPaused);

        // While the day report is showing, the upgrade and share buttons are left as they are.
        if (!paramDayReportWidget.gameObject.activeInHierarchy)
        {
            paramUpgradeButton.gameObject.SetActive(mPaused);
            paramShareScreenshotButton.gameObject.SetActive(mPaused);
        }

        playControlScript.SetGamePaused(mPaused);

        if (mPaused)
        {
            // Example: a size of (2, 1, 0) becomes (200, 100, 0).
            paramBoxCollider.size = mColliderSize * 100.0f;
        }
        else
        {
            paramBoxCollider.size = mColliderSize;
        }
    }
}
