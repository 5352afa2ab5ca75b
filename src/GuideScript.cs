/*
 * Shows guide popups and runs scripted tutorial rounds on the slope. The public coroutines feed
 * into _ShowGuide, which shows a guide object and sets Time.timeScale to 0. It then waits in real
 * time until a click arrives after cClickCheckDelay seconds or the delay runs out, and restores
 * the saved scale. _ShowDungGuide loops over rounds: it spawns a dung unit and a column of guri
 * units, shows the guide and a tutorial, then polls the guri states. A hit ends the loop; a reset
 * clears the units and retries with faster spawning. Real time comes from _UpdateRealTimeDelta
 * because scaled time stops while paused, and OnClick sets the mIsClick flag that the wait loop
 * reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideScript : MonoBehaviour
{
    /// <summary>
    /// Real seconds that must pass in a wait before a click can end it early.
    /// </summary>
    public const int cClickCheckDelay = 1;
    /// <summary>
    /// Longest real-time wait, in seconds, for control guides; some guides use double this value.
    /// </summary>
    public const int cControlGuideClickDelay = 4;
    public const int cUpgradeGuideClickDelay = 4;
    /// <summary>
    /// Time scale used while guri units spawn and approach on retry rounds.
    /// </summary>
    public const float cGuriApproachTimeAccel = 6.0f;

    public SlopeScript            paramSlopeScript;
    public int paramGuriCount = 5;
    public float paramGuriSpawnDelay = 0.5f;
    public float paramGuriSpawnWaitDelay = 5.0f;
    public float paramGuriHitWaitDelay = 3.0f;
    /// <summary>
    /// Both lane ids are indices into paramSlopeScript.aEnemyLanePositions.
    /// </summary>
    public int paramGuriCenterSpawnLineId = 10;
    public int paramGuriSideSpawnLineId = 2;
    /// <summary>
    /// A guri unit whose z goes above this value without being hit forces a reset of the round.
    /// </summary>
    public float paramGuriRespawnLineZ = -5.0f;
    public int paramGuriUnitId = 4;
    public float paramGuriScale = 1.4f;
    public float paramGuriSpeed = 1.0f;
    /// <summary>
    /// A negative id stops _ShowDungGuide from spawning a dung unit.
    /// </summary>
    public int paramPlayerDungUnitId;
    /// <summary>
    /// In the drag guide, a hit counts as a failure when the dung's drag x is within this distance
    /// of zero.
    /// </summary>
    public float paramDungDragCheckLimit = 1.0f;
    public float paramBombSwitchGuideDelay = 3.0f;
    public float paramBombCountGuideDelay = 1.0f;
    public float paramUpgradeButtonGuideDelay = 0.5f;
    public float paramUpgradeMejooGuideDelay = 1.0f;
    public float paramGuideClickDelay = 3.0f;
    /// <summary>
    /// Indexed by the Tutorial enum values.
    /// </summary>
    public TutorialPlay[]         paramTutorialPlays;
    public UISprite               paramGuideGuriSprite;
    /// <summary>
    /// Indexed by the Guide enum values, so the array order must match the enum.
    /// </summary>
    public GameObject[]           paramGuideObjects;
    public GameObject             paramWaitTouchObject;

    private PlayEventList mPlayEventList;
    private GuideUnitSpawnInfo mGuideUnitSpawnInfo;
    /// <summary>
    /// Raised by one before each dung spawn and capped at Config.cMaxLevel, so the first spawn uses
    /// level 2.
    /// </summary>
    private int mGuideUserLevel = 1;
    private WaitTouch mWaitTouch;
    /// <summary>
    /// Last positive time scale saved by _PauseTime; 0 means there is nothing to restore.
    /// </summary>
    private float mPauseTimeScaleSave = 0;
    private bool mIsClick;

    /// <summary>
    /// Real-time clock state; mActual carries the sub-millisecond remainder from one call to the
    /// next.
    /// </summary>
    private float mRealTimeDelta;
    private float mTimeStart;
    private float mActual;
    private bool mTimeStarted;

    public enum Guide
    {
        Mejoo,
        RollDung,
        DragDung,
        Ready,
        BombSwitch,
        BombCount,
        UpgradeButton,
        UpgradeMejoo,
        StickEnemy,
    }

    public enum Tutorial
    {
        RollDung,
        DragDung,
        StickEnemy,
    }

    /// <summary>
    /// Builds the event list and guri spawn info and starts the real-time clock. The WaitTouch
    /// overlay stays hidden until a dung guide needs it.
    /// </summary>
    void Start ()
    {
        if(paramSlopeScript == null)
        {
            Debug.LogError("paramSlopeScript is null");
        }
        if(paramGuideGuriSprite == null)
        {
            Debug.LogError("paramGuideGuriSprite is null");
        }
        if(paramGuideObjects.Length == 0)
        {
            Debug.LogError("paramGuideObjects is null");
        }
        if(paramWaitTouchObject == null)
        {
            Debug.LogError("paramWaitTouchObject is empty - " + this);
        }
        if(paramTutorialPlays==null || paramTutorialPlays.Length==0)
        {
            Debug.LogError("paramTutorialPlays is null");
        }

        mPlayEventList = paramSlopeScript.CreatePlayEventList(1.0f);
        mGuideUnitSpawnInfo = new GuideUnitSpawnInfo(paramGuriUnitId, paramGuriScale, 1, paramGuriSpeed);

        mPauseTimeScaleSave = 0;
        mIsClick = false;

        mTimeStarted = true;
        mRealTimeDelta = 0;
        mTimeStart = Time.realtimeSinceStartup;

        paramWaitTouchObject.SetActive(false);
        mWaitTouch = paramWaitTouchObject.GetComponent<WaitTouch>();
        if(mWaitTouch == null)
        {
            Debug.LogError("can't find WaitTouch - " + this);
        }
    }

    /// <summary>
    /// Only _WaitForRealTimeSeconds reads this flag, and it clears it when a wait starts, so
    /// earlier clicks have no effect.
    /// </summary>
    public void OnClick()
    {
        mIsClick = true;
    }

    public IEnumerator ShowMejooGuide()
    {
        yield return StartCoroutine(_ShowGuide((int)Guide.Mejoo, cControlGuideClickDelay));
    }

    public IEnumerator ShowRollDungGuide()
    {
        yield return StartCoroutine(_ShowDungGuide((int)Guide.RollDung, cControlGuideClickDelay, (int)Tutorial.RollDung, paramGuriCenterSpawnLineId, false, false));
    }

    public IEnumerator ShowDragDungGuide()
    {
        // The drag guide spawns guri units on the side lane and checks that the dung was dragged
        // off centre.
        yield return StartCoroutine(_ShowDungGuide((int)Guide.DragDung, cControlGuideClickDelay, (int)Tutorial.DragDung, paramGuriSideSpawnLineId, true, false));
    }

    public IEnumerator ShowStickEnemyGuide()
    {
        // The stick guide uses the centre lane, double the message delay and the stick check.
        yield return StartCoroutine(_ShowDungGuide((int)Guide.StickEnemy, cControlGuideClickDelay * 2, (int)Tutorial.StickEnemy, paramGuriCenterSpawnLineId, false, true));
    }

    public IEnumerator ShowReadyGuide()
    {
        yield return StartCoroutine(_ShowGuide((int)Guide.Ready, cControlGuideClickDelay * 2));
    }

    public IEnumerator ShowBombGuide()
    {
        // These delays use scaled time, so they stall while another guide holds timeScale at 0.
        yield return new WaitForSeconds(paramBombSwitchGuideDelay);

        yield return StartCoroutine(_ShowGuide((int)Guide.BombSwitch, cControlGuideClickDelay));

        yield return new WaitForSeconds(paramBombCountGuideDelay);

        yield return StartCoroutine(_ShowGuide((int)Guide.BombCount, cControlGuideClickDelay));
    }

    public IEnumerator ShowUpgradeButtonGuide()
    {
        // Waits in real time, so the delay passes even while paused; a click after one second ends
        // it early.
        yield return StartCoroutine(_WaitForRealTimeSeconds(paramUpgradeButtonGuideDelay, cClickCheckDelay));

        yield return StartCoroutine(_ShowGuide((int)Guide.UpgradeButton, cUpgradeGuideClickDelay));
    }

    public IEnumerator ShowUpgradeMejooGuide()
    {
        yield return StartCoroutine(_WaitForRealTimeSeconds(paramUpgradeMejooGuideDelay, cClickCheckDelay));

        yield return StartCoroutine(_ShowGuide((int)Guide.UpgradeMejoo, cUpgradeGuideClickDelay));
    }

    /// <summary>
    /// Plays a scripted demo: it starts every tutorial play, drags the ready dung to x = 2, then
    /// -2, then -1 at 3 units per second, rolls it, then makes it explode.
    /// </summary>
    public IEnumerator ShowRollDungTutorial()
    {
        PlayData.showRollDungTutorial = false;
        for (int iTutorial = 0; iTutorial < paramTutorialPlays.Length; ++iTutorial)
        {
            paramTutorialPlays[iTutorial].gameObject.SetActive(true);
            StartCoroutine(paramTutorialPlays[iTutorial].ShowTutorial());
        }

        yield return new WaitForSeconds(0.95f);
        DungUnitScript lDungUnitScript = paramSlopeScript.aReadyToRollDungUnitScript;
        float[] lDragPositions = { 2.0f, -2.0f, -1.00f };
        float lDragSpeed = 3.0f;
        // Keeps the last lerped position for RollDungUnit. Because the loop stops while the factor
        // is still below 1, this position stops just short of the final target.
        Vector3 lDragPosition = lDungUnitScript != null ? lDungUnitScript.aPosition : Vector3.zero;
        for (int iDrag = 0; iDrag < 3; ++iDrag)
        {
            Vector3 lDragStartPosition = lDungUnitScript != null ? lDungUnitScript.aPosition : Vector3.zero;
            // For example, going from x = 0 to 2 takes 2 / 3 ≈ 0.67 s. A zero distance gives a
            // zero delay, and the while loop is skipped.
            float lDragDelay = Mathf.Abs(lDragPositions[iDrag] - lDragStartPosition.x) / lDragSpeed;
            float lDragTimer = 0.0f;

            while (lDragTimer < lDragDelay)
            {
                float lLerpFactor = lDragTimer / lDragDelay;
                lDragPosition = new Vector3(Mathf.Lerp(lDragStartPosition.x, lDragPositions[iDrag], lLerpFactor), lDragStartPosition.y, lDragStartPosition.z);
                if (lDungUnitScript != null)
                {
                    lDungUnitScript.aPosition = lDragPosition;
                }
                lDragTimer += Time.deltaTime;
                yield return null;
            }
        }

        Vector3 lRollVector = new Vector3(0.0f, 0.0f, -10.0f);

        if (lDungUnitScript != null)
        {
            paramSlopeScript.RollDungUnit(lDungUnitScript, lDragPosition, lRollVector, false, true);
        }

        yield return new WaitForSeconds(2.0f);

        if (lDungUnitScript != null)
        {
            lDungUnitScript.Explode();
        }

        yield return new WaitForSeconds(2.0f);
    }

    private void _PauseTime()
    {
        // Saves only a positive scale, so a second pause does not overwrite the saved scale with
        // 0.
        if (Time.timeScale > 0) mPauseTimeScaleSave = Time.timeScale;
        Time.timeScale = 0;
    }

    private void _ResumeTime()
    {
        // If no scale was saved, timeScale stays at 0.
        if (mPauseTimeScaleSave > 0) Time.timeScale = mPauseTimeScaleSave;
    }

    /// <summary>
    /// Ends after pWaitDelay real seconds, or on the first click once the timer has reached
    /// pClickCheckDelay. Clicks that come earlier are used up and ignored.
    /// </summary>
    private IEnumerator _WaitForRealTimeSeconds(float pWaitDelay, float pClickCheckDelay)
    {
        mIsClick = false;

        // The first call absorbs the time since the last measurement, and the second gives a delta
        // of nearly zero, so the timer starts near 0 instead of holding stale time.
        _UpdateRealTimeDelta();
        _UpdateRealTimeDelta();

        float lClickTimer = mRealTimeDelta;
        while (lClickTimer < pWaitDelay)
        {
            if (mIsClick)
            {
                mIsClick = false;
                if (lClickTimer >= pClickCheckDelay)
                {
                    break;
                }
            }

            _UpdateRealTimeDelta();
            lClickTimer += mRealTimeDelta;

            yield return null;
        }
    }

    private IEnumerator _ShowGuide(int pGuideObjectId, int pClickDelay)
    {
        paramGuideGuriSprite.gameObject.SetActive(true);
        // paramGuideObjects is indexed by the Guide value passed in as pGuideObjectId.
        paramGuideObjects[pGuideObjectId].SetActive(true);

        // Pauses after the guide is shown, then yields one frame before the real-time wait starts.
        _PauseTime();
        yield return null;

        yield return StartCoroutine(_WaitForRealTimeSeconds(pClickDelay, cClickCheckDelay));

        _ResumeTime();

        paramGuideObjects[pGuideObjectId].SetActive(false);
        paramGuideGuriSprite.gameObject.SetActive(false);
    }

    private IEnumerator _ShowDungGuide(int pGuideObjectId, int pGuideMessageDelay, int pGuideTutorialId, int pEnemyGuriSpawnLineId, bool pIsCheckDrag, bool pIsCheckStick)
    {
        // The WaitTouch overlay stays visible while the guri units approach and is hidden once the
        // player's attempt starts.
        paramWaitTouchObject.SetActive(true);

        bool lIsAccelGuriApproach = false;
        float lGuriApproachTimeScaleSave = Time.timeScale;
        // The original WaitTouch speed, restored after each accelerated spawn phase.
        float lWaitTouchScaleSpeed = mWaitTouch.vScaleSpeed;

        for (;;)
        {
            if (paramSlopeScript.aReadyToRollDungUnitScript == null)
            {
                if (paramPlayerDungUnitId >= 0)
                {
                    // Pre-increment means each spawned dung raises the temporary play level by
                    // one, up to the cap.
                    int lUserLevel = Mathf.Min(++mGuideUserLevel, Config.cMaxLevel);
                    PlayData.SetTemporaryPlayStats(lUserLevel);
                    paramSlopeScript.SpawnReadyToRollDungUnit(mPlayEventList, paramPlayerDungUnitId);
                }
            }

            DungUnitScript lRollDung = paramSlopeScript.aReadyToRollDungUnitScript;

            // On retries, spawning runs at 6x time scale. The WaitTouch speed is divided by 6 to
            // offset it, for example 1.2 becomes 0.2.
            if (lIsAccelGuriApproach)
            {
                lGuriApproachTimeScaleSave = Time.timeScale;
                Time.timeScale = cGuriApproachTimeAccel;
                mWaitTouch.vScaleSpeed = lWaitTouchScaleSpeed / cGuriApproachTimeAccel;
            }

            Vector3 lSpawnPosition = paramSlopeScript.aEnemyLanePositions[pEnemyGuriSpawnLineId];
            UnitScript[] lGuriUnits = new UnitScript[paramGuriCount];
            // paramGuriCount units spawn at the same lane position, paramGuriSpawnDelay scaled
            // seconds apart.
            for (int iGuri = 0; iGuri < paramGuriCount; ++iGuri)
            {
                lGuriUnits[iGuri] = mGuideUnitSpawnInfo.SpawnUnit(mPlayEventList, lSpawnPosition, false, null);
                yield return new WaitForSeconds(paramGuriSpawnDelay);
            }

            yield return new WaitForSeconds(paramGuriSpawnWaitDelay);

            // The normal scale must be restored before _ShowGuide, because _PauseTime saves the
            // current scale and _ResumeTime would otherwise bring back 6.
            if (lIsAccelGuriApproach)
            {
                Time.timeScale = lGuriApproachTimeScaleSave;
                mWaitTouch.vScaleSpeed = lWaitTouchScaleSpeed;
            }

            yield return StartCoroutine(_ShowGuide(pGuideObjectId, pGuideMessageDelay));

            TutorialPlay lTutorialPlay = paramTutorialPlays[pGuideTutorialId];
            lTutorialPlay.gameObject.SetActive(true);
            yield return StartCoroutine(lTutorialPlay.ShowTutorial());

            // aIsGuiding stays true only while the player's attempt is being polled.
            paramSlopeScript.aIsGuiding = true;
            paramWaitTouchObject.SetActive(false);

            bool lIsHit = false;
            bool lIsReset = false;
            // Checks every frame. The first guri unit in array order that is hit, or that passes
            // the line, decides the outcome.
            for (;;)
            {
                for (int iGuri = 0; iGuri < paramGuriCount; ++iGuri)
                {
                    UnitScript lGuriUnit = lGuriUnits[iGuri];
                    if (lGuriUnit.aState == UnitState.Blow || lGuriUnit.aState == UnitState.Stick)
                    {
                        // Example: with a limit of 1, a hit while the drag x is 0.5 counts as not
                        // dragged far enough, and the round resets.
                        if (pIsCheckDrag && Mathf.Abs(lRollDung.aDragPositionX) < paramDungDragCheckLimit)
                        {
                            lIsReset = true;
                            break;
                        }
                        else if (pIsCheckStick && lGuriUnit.aState == UnitState.Blow)
                        {
                            lIsReset = true;
                            break;
                        }
                        lIsHit = true;
                        break;
                    }
                    else if (lGuriUnit.aPosition.z > paramGuriRespawnLineZ)
                    {
                        lIsReset = true;
                        break;
                    }
                }
                if (lIsHit || lIsReset)
                {
                    break;
                }

                yield return null;
            }

            paramSlopeScript.aIsGuiding = false;

            // On success, waits, clears all units and leaves the round loop.
            if (lIsHit)
            {
                yield return new WaitForSeconds(paramGuriHitWaitDelay);
                paramSlopeScript.DestroyAllDungUnit();
                paramSlopeScript.DestroyAllEnemyGuriUnit();
                break;
            }
            else if (lIsReset)
            {
                paramSlopeScript.DestroyAllDungUnit();
                paramSlopeScript.DestroyAllEnemyGuriUnit();
                paramWaitTouchObject.SetActive(true);
                lIsAccelGuriApproach = true;
            }
        }

        PlayData.UpdatePlayStats();
    }

    /// <summary>
    /// Adds real elapsed time to mActual, rounds it to whole milliseconds, keeps the remainder and
    /// caps the result at 1 s. Example: 0.0167 s elapsed gives a delta of 0.017, and -0.0003 is
    /// carried. Above the cap, the excess is dropped, because mActual already lost the full rounded
    /// amount.
    /// </summary>
    private float _UpdateRealTimeDelta()
    {
        if (mTimeStarted)
        {
            float lCurrentTime = Time.realtimeSinceStartup;
            float lTime = lCurrentTime - mTimeStart;
            // Negative elapsed time is treated as zero.
            mActual += Mathf.Max(0, lTime);
            mRealTimeDelta = 0.001f * Mathf.Round(mActual * 1000);
            mActual -= mRealTimeDelta;
            if (mRealTimeDelta > 1.0f)
            {
                mRealTimeDelta = 1.0f;
            }
            mTimeStart = lCurrentTime;
        }
        else
        {
            mTimeStarted = true;
            mTimeStart = Time.realtimeSinceStartup;
            mRealTimeDelta = 0;
        }
        return mRealTimeDelta;
    }
}
