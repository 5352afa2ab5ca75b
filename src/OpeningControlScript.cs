/*
 * Runs an opening scene as a sequence of UI panels shown one at a time. Start() checks the
 * references and shows only the first panel. Each GoToNext() call fades out the current panel
 * through _HidePanel and shows the next one, and the shared mFadingTimer blocks advances during a
 * fade. Background music starts only when a chosen panel is reached. GoToPlay() prepares the user
 * data for a first run and loads the play scene.
 */
using UnityEngine;
using System.Collections;

public class OpeningControlScript : MonoBehaviour
{
    public PlayDataScript paramPlayDataScript;
    public UIPanel[] openingPanels;
    public AudioClip paramBGM;
    public float panelFadingDelay = 0.2f;
    /// <summary>
    /// Index of the panel that starts the music: the default 3 means the fourth panel, and a value
    /// of 0 or one past the last index never plays it.
    /// </summary>
    public int parmBGMOpeningId = 3;

    private int mOpeningObjectId;
    private float mFadingTimer;



    // Use this for initialization
    private void Start()
    {
        if (paramPlayDataScript == null)
        {
            Debug.LogError("paramPlayDataScript is empty - " + gameObject);
        }
        if (paramBGM == null)
        {
            Debug.LogError("paramBGM is empty - " + gameObject);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1;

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
        mOpeningObjectId = 0;
        for (int lOpeningObjectId = 1; lOpeningObjectId < openingPanels.Length; lOpeningObjectId++)
        {
            openingPanels[lOpeningObjectId].gameObject.SetActive(false);
        }
    }

    public bool GoToNext()
    {
        // During a fade the call is ignored but still returns true, as if more panels remained.
        if (mFadingTimer > 0)
        {
            return true;
        }

        mOpeningObjectId++;
        if (mOpeningObjectId < openingPanels.Length)
        {
            StartCoroutine(_HidePanel(openingPanels[mOpeningObjectId - 1]));
            openingPanels[mOpeningObjectId].gameObject.SetActive(true);
            openingPanels[mOpeningObjectId].alpha = 1f;
            if (mOpeningObjectId == parmBGMOpeningId)
            {
                BGMScript.PlayMusic(paramBGM, true);
            }
            return true;
        }

        return false;
    }

    public void GoToPlay()
    {
        // A negative day-1 rank is replaced by 0 and saved at once; a rank of 0 or above is left
        // alone.
        if (PlayData.sInstance.aUserData.dayRanks[1] < 0)
        {
            PlayData.sInstance.aUserData.SetDayRank(1, 0);
            PlayData.sInstance.aUserData.Save();
        }

        paramPlayDataScript.aPlayData.aStartDay = 1;
        // All four guide flags are switched on, so the start, bomb and upgrade guides show again.
        PlayData.sInstance.aUserData.showStartGuide = true;
        PlayData.sInstance.aUserData.showBombGuide = true;
        PlayData.sInstance.aUserData.showUpgradeButtonGuide = true;
        PlayData.sInstance.aUserData.showUpgradeMejooGuide = true;
        BGMScript.PauseMusic(true);
        Application.LoadLevel("Play");
    }

    // パネル消去コールーチン
    public IEnumerator _HidePanel(UIPanel pPanel)
    {
        mFadingTimer = panelFadingDelay;
        while (mFadingTimer > 0)
        {
            pPanel.alpha = mFadingTimer / panelFadingDelay;
            mFadingTimer -= Time.deltaTime;
            yield return null;
        }
        mFadingTimer = 0;
        pPanel.alpha = 0f;
        pPanel.gameObject.SetActive(false);
    }
}
