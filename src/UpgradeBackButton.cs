/*
 * Back control for the upgrade screen, which runs either as its own scene (when the fading panel
 * is set) or as an overlay panel. In scene mode it fades out, returns to the title and saves the
 * user data. In overlay mode it hides the panel and resumes a paused game. While the screen is
 * enabled, any active day report and day result widgets are paused.
 */
using UnityEngine;
using System.Collections;

public class UpgradeBackButton : MonoBehaviour
{
    public UpgradeControlScript paramUpgradeControlScript;
    public PlayControlScript paramPlayControlScript;
    public FadingPanel paramFadingPanel;
    public UIPanel paramUpgradePanel;
    public GameObject dialogObject;
    public GameObject vIABPanelObject;
    public DayReportWidget paramDayReportWidget;
    public DayResultWidget paramDayResultWidget;

    void Start()
    {
        if (paramUpgradeControlScript == null)
        {
            Debug.LogError("paramUpgradeControlScript is empty - " + gameObject);
        }
        // At least one of the two must be set to choose a mode; if both are set, the fading panel
        // takes precedence.
        if (paramFadingPanel == null && paramUpgradePanel == null)
        {
            Debug.LogError("paramFadingPanel and paramUpgradePanel are empty - " + gameObject);
        }
        if (dialogObject == null)
        {
            Debug.LogError("dialogObject is empty - " + gameObject);
        }
    }

    void OnEnable()
    {
        if (paramDayReportWidget != null && paramDayReportWidget.gameObject.activeInHierarchy)
        {
            paramDayReportWidget.Pause(true);
        }
        if (paramDayResultWidget != null && paramDayResultWidget.gameObject.activeInHierarchy)
        {
            paramDayResultWidget.Pause(true);
        }
    }

    void OnDisable()
    {
        if (paramDayReportWidget != null && paramDayReportWidget.gameObject.activeInHierarchy)
        {
            paramDayReportWidget.Pause(false);
        }
        if (paramDayResultWidget != null && paramDayResultWidget.gameObject.activeInHierarchy)
        {
            paramDayResultWidget.Pause(false);
        }
    }

    /// <summary>
    /// Back keys are handled in order: the open purchase panel handles its own close, then an open
    /// confirmation dialog is closed, and only otherwise does the key leave the screen.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape))
        {
            if (vIABPanelObject != null && vIABPanelObject.activeInHierarchy)
            {
                // Do nothing
            }
            else
            {
                if (dialogObject.activeInHierarchy)
                {
                    dialogObject.SetActive(false);
                }
                else
                {
                    OnClick();
                }
            }
        }
    }

    public void OnClick()
    {
        if (paramFadingPanel != null)
        {
            StartCoroutine(GoToTitle());
        }
        else
        {
            paramUpgradePanel.gameObject.SetActive(false);
            // Resumes the game by pressing the pause button again, and only when the game is
            // paused.
            if (paramPlayControlScript != null && paramPlayControlScript.aIsGamePaused)
            {
                paramPlayControlScript.paramPauseButton.OnClick();
            }
        }
    }

    public IEnumerator GoToTitle()
    {
        yield return StartCoroutine(paramFadingPanel.FadeIn(false));
        paramUpgradeControlScript.GoToTitle();
        // The user data is saved after the title switch is requested.
        PlayData.sInstance.aUserData.Save();
    }
}
