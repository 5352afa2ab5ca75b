/*
 * Drives an ending scene that shows a sequence of UI panels one at a time while background music
 * plays and a full-screen overlay panel fades out. Start() checks the inspector references, shows
 * only the first panel, starts the music and launches the _FadeOverlap coroutine. Each GoToNext()
 * call moves to the next panel and fades the previous one out through _HidePanel. mFadingTimer is
 * shared between them, so advances are ignored until a fade finishes. GoToTitle() leaves for the
 * title scene.
 */
using UnityEngine;
using System.Collections;

public class EndingControlScript : MonoBehaviour
{
    public PlayDataScript paramPlayDataScript;
    public UIPanel[] openingPanels;
    public UILabel paramPanelNextLabel;
    public UILabel paramPanelLastLabel;
    public AudioClip paramBGM;
    public UIPanel paramOverlapPanel;
    public float panelFadingDelay = 0.2f;
    public float paramOverlapDelay = 3f;

    private int mEndingObjectId;
    private float mFadingTimer;



    // Use this for initialization
    private void Start()
    {
        if (paramOverlapPanel == null)
        {
            Debug.LogError("paramOverlapPanel is null");
        }
        if (paramPanelNextLabel == null)
        {
            Debug.LogError("paramPanelNextLabel is null");
        }
        if (paramPanelLastLabel == null)
        {
            Debug.LogError("paramPanelLastLabel is null");
        }

        paramPanelNextLabel.gameObject.SetActive(true);
        paramPanelLastLabel.gameObject.SetActive(false);

        // Keeps the screen on while panels are read.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Resets the time scale to normal because both fades advance by Time.deltaTime, which
        // stays zero if an earlier scene left time paused.
        Time.timeScale = 1;

        if (paramPlayDataScript == null)
        {
            Debug.LogError("paramPlayDataScript is null' - " + gameObject);
        }
        if (openingPanels == null || openingPanels.Length == 0)
        {
            Debug.LogError("openingPanels is empty - " + gameObject);
        }
        for (int lOpeningObjectId = 0; lOpeningObjectId < openingPanels.Length; lOpeningObjectId++)
        {
            if (openingPanels[lOpeningObjectId] == null)
            {
                Debug.LogError(string.Format("openingPanels[{0}] is null - {1}", lOpeningObjectId, gameObject));
            }
        }

        openingPanels[0].gameObject.SetActive(true);
        openingPanels[0].alpha = 1f;
        mEndingObjectId = 0;
        for (int lOpeningObjectId = 1; lOpeningObjectId < openingPanels.Length; lOpeningObjectId++)
        {
            openingPanels[lOpeningObjectId].gameObject.SetActive(false);
        }

        BGMScript.PlayMusic(paramBGM, true);

        StartCoroutine(_FadeOverlap());
    }

    public bool GoToNext()
    {
        // While a fade is running the call is swallowed but still returns true, as if a panel
        // remained.
        if (mFadingTimer > 0)
        {
            return true;
        }

        mEndingObjectId++;
        if (mEndingObjectId < openingPanels.Length)
        {
            StartCoroutine(_HidePanel(openingPanels[mEndingObjectId - 1]));
            openingPanels[mEndingObjectId].gameObject.SetActive(true);
            openingPanels[mEndingObjectId].alpha = 1f;
            // Reaching the last panel swaps the "next" label for the "last" one; the call after
            // that returns false, as does every further call.
            if (mEndingObjectId == openingPanels.Length - 1)
            {
                paramPanelNextLabel.gameObject.SetActive(false);
                paramPanelLastLabel.gameObject.SetActive(true);
            }

            return true;
        }

        return false;
    }

    public void GoToTitle()
    {
        BGMScript.PauseMusic(true);
        Application.LoadLevel("Title");
    }

    // パネル消去コールーチン
    public IEnumerator _HidePanel(UIPanel pPanel)
    {
        mFadingTimer = panelFadingDelay;
        while (mFadingTimer > 0)
        {
            // Alpha falls linearly from 1 to 0: with a 0.2 s delay and 0.05 s frames it reads 1,
            // 0.75, 0.5 and 0.25, then the loop ends and the panel is hidden.
            pPanel.alpha = mFadingTimer / panelFadingDelay;
            mFadingTimer -= Time.deltaTime;
            yield return null;
        }
        mFadingTimer = 0;
        pPanel.alpha = 0f;
        pPanel.gameObject.SetActive(false);
    }

    // 画面重ねコールーチン
    private IEnumerator _FadeOverlap()
    {
        paramOverlapPanel.gameObject.SetActive(true);
        paramOverlapPanel.alpha = 1;
        // Starting the timer at one frame's delta makes the overlay begin just below full opacity;
        // with the default 3 s delay it is half faded after 1.5 s.
        float lOverlapTimer = Time.deltaTime;
        while (lOverlapTimer < paramOverlapDelay)
        {
            float lLerpFactor = lOverlapTimer / paramOverlapDelay;
            paramOverlapPanel.alpha = 1f - lLerpFactor;
            lOverlapTimer += Time.deltaTime;
            yield return null;
        }
        paramOverlapPanel.alpha = 0;
        paramOverlapPanel.gameObject.SetActive(false);
    }
}
