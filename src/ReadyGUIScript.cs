/*
 * Animates a "ready" banner as a timed state machine before gameplay starts. Start() records the
 * object's scene position as the pause point, moves the object to paramMoveStartPosition and
 * precomputes unit direction vectors for the entry and exit moves. Update() then steps through
 * Wait, a slide in, a bounce past the pause point, a hold, a wind-up back and a slide out. It
 * times these with mMoveTimer, which is reset on each step change and advanced at the end of every
 * frame. Reaching Play calls paramReadyControlScript.GoToPlay().
 */
using UnityEngine;

public class ReadyGUIScript : GUIScript
{
    private enum MoveStep
    {
        Wait,
        Start,
        StartCushion,
        Pause,
        EndCushion,
        End,
        Play
    }

    public ReadyControlScript paramReadyControlScript;
    public AudioClip paramReadySound;
    public float paramMoveWaitDelay = 3f;
    public float paramMovePlayDelay = 1f;
    public Vector3 paramMoveStartPosition = new Vector3(10f, 1.5f, 2f);
    public Vector3 paramMoveEndPosition = new Vector3(-10f, 1.5f, 2f);
    public float paramMoveDelay = 2f;
    public float paramPauseDelay = 2f;
    public float paramMoveCushionSize = 0.5f;
    public float paramMoveCushionDelay = 0.5f;

    private float mMoveWaitTimer;
    private float mMovePlayTimer;
    private Vector3 mMovePausePosition;
    private Vector3 mMoveStartVector;
    private Vector3 mMoveEndVector;
    private ReadyGUIScript.MoveStep mMoveStep;
    private float mMoveTimer;

    // Start is called just before any of the Update methods is called the first time.
    private void Start()
    {
        if (paramReadyControlScript == null)
        {
            Debug.LogError("paramReadyControlScript is null");
        }
        if (paramReadySound == null)
        {
            Debug.LogError("paramReadySound is null");
        }

        AdjustFrameSize();

        // initialize move effect
        mMovePausePosition = gameObject.transform.position;
        gameObject.transform.position = paramMoveStartPosition;
        // With the defaults and a banner placed at (0, 1.5, 2), both vectors are (-1, 0, 0). The
        // entry cushion overshoots toward negative x, and the exit cushion, using a negated sine,
        // first pulls back toward positive x.
        mMoveStartVector = mMovePausePosition - paramMoveStartPosition;
        mMoveStartVector.Normalize();
        mMoveEndVector = paramMoveEndPosition - mMovePausePosition;
        mMoveEndVector.Normalize();

        OnStart();
    }

    // Update is called once per frame
    private void Update()
    {
        AdjustFrameSize();

        switch (mMoveStep)
        {
            case ReadyGUIScript.MoveStep.Wait:
                mMoveWaitTimer += Time.deltaTime;
                // Wait uses its own timer, so the banner stays at the start position for
                // paramMoveWaitDelay seconds before sliding in.
                if (mMoveWaitTimer >= paramMoveWaitDelay)
                {
                    mMoveStep = ReadyGUIScript.MoveStep.Start;
                    mMoveTimer = 0.0f;
                }
                break;
            case ReadyGUIScript.MoveStep.Start:
                float lStartLerpFactor = mMoveTimer / paramMoveDelay;
                if (lStartLerpFactor >= 1.0f)
                {
                    lStartLerpFactor = 1;
                    mMoveStep = ReadyGUIScript.MoveStep.StartCushion;
                    mMoveTimer = 0f;
                    // The ready sound plays once, on the frame the banner arrives at the pause
                    // point.
                    audio.PlayOneShot(paramReadySound);
                }
                gameObject.transform.position = Util.Lerp(paramMoveStartPosition, mMovePausePosition, lStartLerpFactor);
                break;
            case ReadyGUIScript.MoveStep.StartCushion:
                float lStartCushionLerpFactor = mMoveTimer / paramMoveCushionDelay;
                if (lStartCushionLerpFactor >= 1.0f)
                {
                    lStartCushionLerpFactor = 1;
                    mMoveStep = ReadyGUIScript.MoveStep.Pause;
                    mMoveTimer = 0f;
                }
                // sin(π·t) rises from 0 to the cushion size at t = 0.5 and falls back to 0, so the
                // banner overshoots and returns exactly to the pause point.
                float lStartCushionOffset = Mathf.Sin(Mathf.PI * lStartCushionLerpFactor) * paramMoveCushionSize;
                gameObject.transform.position = mMovePausePosition + mMoveStartVector * lStartCushionOffset;
                break;
            case ReadyGUIScript.MoveStep.Pause:
                float lPauseLerpFactor = mMoveTimer / paramPauseDelay;
                if (lPauseLerpFactor >= 1.0f)
                {
                    lPauseLerpFactor = 1;
                    mMoveStep = ReadyGUIScript.MoveStep.EndCushion;
                    mMoveTimer = 0f;
                }
                break;
            case ReadyGUIScript.MoveStep.EndCushion:
                float lEndCushionLerpFactor = mMoveTimer / paramMoveCushionDelay;
                if (lEndCushionLerpFactor >= 1.0f)
                {
                    lEndCushionLerpFactor = 1;
                    mMoveStep = ReadyGUIScript.MoveStep.End;
                    mMoveTimer = 0f;
                }
                float lEndCushionOffset = -Mathf.Sin(Mathf.PI * lEndCushionLerpFactor) * paramMoveCushionSize;
                gameObject.transform.position = mMovePausePosition + mMoveEndVector * lEndCushionOffset;
                // mMovePlayTimer runs through both exit steps, counting the time since the hold
                // ended.
                mMovePlayTimer += Time.deltaTime;
                break;
            case ReadyGUIScript.MoveStep.End:
                float lEndLerpFactor = mMoveTimer / paramMoveDelay;
                if (lEndLerpFactor >= 1.0f)
                {
                    lEndLerpFactor = 1;
                    mMoveStep = ReadyGUIScript.MoveStep.Play;
                    mMoveTimer = 0f;
                }
                gameObject.transform.position = Util.Lerp(mMovePausePosition, paramMoveEndPosition, lEndLerpFactor);
                mMovePlayTimer += Time.deltaTime;
                // Play can start before the slide out finishes. With the defaults, 0.5 s of
                // EndCushion plus 0.5 s of End reaches the 1 s play delay, about a quarter of the
                // way along the 2 s slide.
                if (mMovePlayTimer >= paramMovePlayDelay)
                {
                    mMoveStep = ReadyGUIScript.MoveStep.Play;
                    mMoveTimer = 0f;
                }
                break;
            case ReadyGUIScript.MoveStep.Play:
                // Play has no exit, so GoToPlay() is called again on every frame while this object
                // keeps updating.
                paramReadyControlScript.GoToPlay();
                break;
            default:
                break;
        }
        mMoveTimer += Time.deltaTime;
    }
}
