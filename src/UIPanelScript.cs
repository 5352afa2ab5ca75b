/*
 * Shows a short row of letter objects and an optional sprite as children of a GUI root, with a
 * timed hide, a show effect and removal after a delay. A panel either sits in the scene and
 * initialises on its first Update, or comes from a per-type pool; InitFactoryUIPanel must set up
 * the pool before CreateFactoryUIPanel returns anything but null. On creation the panel is placed,
 * then OnUIPanelInit builds the children through Reset and lays out the text with _SetLetters.
 * Show then starts the hide, effect and destroy timers that OnUIPanelUpdate counts down each
 * frame. When the destroy timer runs out, pooled panels go back to their pool and scene panels are
 * destroyed; letter and sprite x scales are corrected by the panel's y/x scale ratio so children
 * keep their own proportions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelScript : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the Shake effect; ShakeFadeUp also uses it as a fraction of
    /// paramFadeUpLength to set its random jitter range.
    /// </summary>
    public const float cShakeEffectDelay = 0.2f;

    // set in Inpector
    public GUIPositionOffset paramPositionOffsetX;
    public GUIPositionOffset paramPositionOffsetY;
    public bool paramShowPanelTexture = false;
    public UILetterScript paramLetterScript;
    public UIPanelAlign paramLetterAlign;
    public UISpriteScript paramSpriteScript;
    public float paramShowDelay;
    public UIPanelShowEffect paramShowEffect;
    public float paramDestroyDelay;
    public bool paramDebugLog = false;

    // set in Scene
    public Vector3 paramLetterPosition = Vector3.zero;
    public Vector3 paramLetterScale = Vector3.one;
    public int paramLetterCount = 10; // max letter count
    public float paramLetterSpacing = 1.0f;
    public string paramDisplayLetters = "ABC"; // use when calling MonoBehabiour method UIPanelScript.Reset

    public Vector3 paramSpritePosition = Vector3.zero;
    public Vector3 paramSpriteScale = Vector3.one;
    public float paramSpriteAnimationSpeed = 1.0f;

    // paramShowEffect.Shake effect setting
    public Vector3 paramShakeEffectVector1 = Vector3.one;
    public Vector3 paramShakeEffectVector2 = Vector3.one;
    public Color paramShakeEffectColor1 = Color.white;
    public Color paramShakeEffectColor2 = Color.white;
    public bool paramShakeLetter = true;
    public bool paramShakeSprite = true;

    // paramShowEffect.FadeUp effect setting
    public float paramFadeUpLength = 1.0f;

    // for factory UIPanel
    private static GUIScript sGUIScript;    
    /// <summary>
    /// Prototype panels indexed by type id; _CreateFactoryUIPanel clones the matching entry and
    /// copies its scale and sprite scale.
    /// </summary>
    public static UIPanelScript[] sUIPanelScriptTypeTable;
    /// <summary>
    /// One pool per type id, parallel to the type table. Panels are returned with AddFirst and
    /// taken with RemoveFirst, so the most recently returned panel is reused first.
    /// </summary>
    private static LinkedList<UIPanelScript>[] sUIPanelScriptLists;
    /// <summary>
    /// Stays -1 for scene panels and is set only when the factory instantiates a panel; Update and
    /// DestroyFactoryUIPanel use its sign to tell the two kinds apart.
    /// </summary>
    private int mUIPanelTypeId = -1;
    /// <summary>
    /// False for a scene panel until its first Update runs OnUIPanelInit; while it is false,
    /// _SetLetters only records the text in paramDisplayLetters.
    /// </summary>
    private bool mStarted = false;
    private Transform mTransform;
    /// <summary>
    /// Panel localScale.y / localScale.x, multiplied into child x scales and x offsets so they keep
    /// their ratio: with panel scale (4, 2, 1) it is 0.5, and a letter of scale (1, 1) ends up 2 by
    /// 2 in the GUI root's space.
    /// </summary>
    private float mParentNormalScalingX;
    private UILetterScript[] mLetterScripts;
    private Transform[] mLetterTransforms;
    /// <summary>
    /// Rest positions of the letters. Effects add offsets to these each frame instead of to the
    /// current positions, so offsets never accumulate.
    /// </summary>
    private Vector3[] mLetterLocalPositions;
    /// <summary>
    /// Number of leading letter slots that hold characters, never more than the slot count; effects
    /// and centring touch only these slots.
    /// </summary>
    private int mVisibleLetterCount;
    private bool mVisible = true;
    private string mLetters = string.Empty;
    /// <summary>
    /// Signed step between consecutive slots in panel space, set by UpdateLetterPosition. It is
    /// negative for Right alignment and zero for any alignment other than Left, Center and Right.
    /// </summary>
    private float mLocalLetterSpacing;
    private UISpriteScript mSpriteScript;
    private Transform mSpriteTransform;
    private Vector3 mSpriteLocalPosition;
    private Vector3 mSpriteScale;
    // the scale last passed to _SetSpriteScale, before the aspect and parent ratio
    private Vector3 mSpriteBaseScale;
    /// <summary>
    /// Seconds until the panel hides itself; zero means no hide is pending.
    /// </summary>
    private float mShowTimer;
    private UIPanelShowEffect mShowEffect;
    /// <summary>
    /// Effect duration; the progress factor is 1 - mEffectTimer / mEffectDelay.
    /// </summary>
    private float mEffectDelay;
    private float mEffectTimer;
    /// <summary>
    /// Seconds left before removal; a paramDestroyDelay of zero or less never starts this
    /// countdown, so the panel stays.
    /// </summary>
    private float mDestroyTimer;

    /// <summary>
    /// Only a change of value reaches _SetVisible; setting the current value does nothing.
    /// </summary>
    public bool aVisible {
        get { return mVisible; }
        set {
            if (mVisible == value) {
                return;
            }

            mVisible = value;
            _SetVisible(value);
        }
    }
    public string aLetters {
        get { return mLetters; }
        set { _SetLetters(value); }
    }
    /// <summary>
    /// These setters only store the value; it takes effect at the next UpdateLetterPosition.
    /// </summary>
    public Vector3 aLetterScale {
        get { return paramLetterScale; }
        set { paramLetterScale = value; }
    }
    public Vector3 aLetterPosition {
        get { return paramLetterPosition; }
        set { paramLetterPosition = value; }
    }
    public float aLetterSpacing {
        get { return paramLetterSpacing; }
        set { paramLetterSpacing = value; }
    }

    public UISpriteScript aSpriteScript {
        get { return mSpriteScript; }
    }
    /// <summary>
    /// Writing runs _SetSpriteScale, which applies the aspect and parent-ratio correction to the
    /// given value and stores the result that is read back here.
    /// </summary>
    public Vector3 aSpriteScale {
        get { return mSpriteScale; }
        set { _SetSpriteScale(value); }
    }

    public int aUIPanelTypeId {
        get { return mUIPanelTypeId; }
    }

    // constructor
    public UIPanelScript() {}

    // factory UIPanel method

    public static void InitFactoryUIPanel(GUIScript pGUIScript, UIPanelScript[] pUIPanelScriptTypeTable)
    {
        // Must run before any factory call, because CreateFactoryUIPanel returns null while
        // sGUIScript is unset. Calling it again replaces every pool with an empty one.
        sGUIScript = pGUIScript;
        sUIPanelScriptTypeTable = pUIPanelScriptTypeTable;
        sUIPanelScriptLists = new LinkedList<UIPanelScript>[sUIPanelScriptTypeTable.Length];
        for (int i = 0; i < sUIPanelScriptTypeTable.Length; ++i) {
            sUIPanelScriptLists[i] = new LinkedList<UIPanelScript>();
        }
    }

    private static UIPanelScript _CreateFactoryUIPanel(int pUIPanelTypeId, Vector3 pScreenPoint)
    {
        UIPanelScript lUIPanelScript;
        // The index must lie within the type table; an empty pool falls through to instantiating
        // the prototype.
        LinkedListNode<UIPanelScript> lFirstNode = sUIPanelScriptLists[pUIPanelTypeId].First;

        // remove node or instantiate
        if (lFirstNode != null) {
            sUIPanelScriptLists[pUIPanelTypeId].RemoveFirst();
            lUIPanelScript = lFirstNode.Value;
        } else {
            GameObject lInstantiateGameObject = (GameObject) Instantiate(sUIPanelScriptTypeTable[pUIPanelTypeId].gameObject);
            lUIPanelScript = lInstantiateGameObject.GetComponent<UIPanelScript>();
            lUIPanelScript.mUIPanelTypeId = pUIPanelTypeId;
        }

        // Pooled panels were deactivated by DestroyFactoryUIPanel, so this reactivates them; new
        // clones are activated too.
        lUIPanelScript.gameObject.SetActive(true);

        // Note: can't use Vector3.Scale(parent.localScale,local.localScale)
        //       cause EulerAngles.x is 0 (can't rotate), EulerAngles.z is 180 (spin 180 degree)
        UIPanelScript lUIPanelScriptType = sUIPanelScriptTypeTable[pUIPanelTypeId];
        // Transform, scale and sprite scale must be set before OnUIPanelInit: Reset reads
        // mTransform.localScale to compute the parent ratio, and _SetSpriteScale starts from
        // mSpriteScale.
        lUIPanelScript.mTransform = lUIPanelScript.gameObject.transform;
        lUIPanelScript.mTransform.parent = sGUIScript.transform;
        lUIPanelScript.mTransform.localPosition = sGUIScript.GetFramePosition(pScreenPoint);
        lUIPanelScript.mTransform.localScale = lUIPanelScriptType.transform.localScale;
        lUIPanelScript.mTransform.rotation = sGUIScript.transform.rotation;
        lUIPanelScript.mSpriteScale = sUIPanelScriptTypeTable[pUIPanelTypeId].paramSpriteScale;
        // Passing true makes OnUIPanelInit clear the letters instead of using the inspector text.
        lUIPanelScript.OnUIPanelInit(true);

        return lUIPanelScript;
    }

    public static UIPanelScript CreateFactoryUIPanel(
        int pUIPanelTypeId, Vector3 pScreenPoint, string pLetters, float pShowDelay, UIPanelShowEffect pShowEffect)
    {
        if (sGUIScript == null) {
            return null;
        }

        UIPanelScript lUIPanelScript = _CreateFactoryUIPanel(pUIPanelTypeId, pScreenPoint);
        lUIPanelScript.Show(pLetters, pShowDelay, pShowEffect);
        return lUIPanelScript;
    }

    public static UIPanelScript CreateFactoryUIPanel(int pUIPanelTypeId, Vector3 pScreenPoint, string pLetters)
    {
        if (sGUIScript == null) {
            return null;
        }

        UIPanelScript lUIPanelScript = _CreateFactoryUIPanel(pUIPanelTypeId, pScreenPoint);
        // Uses the prototype's own inspector delay and effect.
        lUIPanelScript.Show(pLetters);
        return lUIPanelScript;
    }

    public static void DestroyFactoryUIPanel(UIPanelScript pUIPanelScript)
    {
        // Scene panels keep type id -1 and are not pooled, so they are only logged and left as
        // they are.
        if (pUIPanelScript.aUIPanelTypeId < 0) {
            Debug.LogError("invalid factory UIPanel:" + pUIPanelScript.name);
            return;
        }

        // Hides letter and sprite renderers before deactivating, so a reused panel starts hidden
        // until OnUIPanelInit shows it again.
        pUIPanelScript._SetVisible(false);
        pUIPanelScript.gameObject.SetActive(false);
        sUIPanelScriptLists[pUIPanelScript.aUIPanelTypeId].AddFirst(pUIPanelScript);
    }






    void Start()
    {
        // Shows or hides the panel's own renderer per paramShowPanelTexture, and resets
        // mSpriteScale to the raw inspector value.
        renderer.enabled = paramShowPanelTexture;
        mSpriteScale = paramSpriteScale;
    }

    void Update()
    {
        // Only scene panels get here unstarted, because factory panels were already initialised by
        // _CreateFactoryUIPanel.
        if (!mStarted) {
            mTransform = gameObject.transform;
            // The scene position is passed through the GUI root's GetFramePosition with the X and
            // Y offsets before init.
            mTransform.localPosition = sGUIScript.GetFramePosition(mTransform.localPosition, paramPositionOffsetX, paramPositionOffsetY);
            OnUIPanelInit(false);
        }

        // False means the destroy timer ran out this frame.
        if (!OnUIPanelUpdate()) {
            if (mUIPanelTypeId >= 0) {
                OnUIPanelDestroy();
            } else {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Resets timers and effect state, returns pooled children to their rest positions and white,
    /// builds any missing children, then sets text and visibility. mStarted is set before Reset and
    /// _SetLetters, so _SetLetters applies the text instead of recording it.
    /// </summary>
    protected virtual void OnUIPanelInit(bool pFactoryInit)
    {
        // variable initialization
        mVisibleLetterCount = 0;
        mShowTimer = 0.0f;
        mShowEffect = UIPanelShowEffect.Static;
        mEffectDelay = 0.0f;
        mEffectTimer = 0.0f;
        mStarted = true;
        // Each start or reuse rearms removal from paramDestroyDelay.
        mDestroyTimer = paramDestroyDelay;

        // A pooled panel drops the colour and offset its last effect left. A new panel has no
        // letters or sprite yet.
        if (mLetterScripts != null) {
            for (int i = 0; i < mLetterScripts.Length; ++i) {
                mLetterTransforms[i].localPosition = mLetterLocalPositions[i];
                mLetterScripts[i].aColor = Color.white;
            }
        }
        if (mSpriteScript != null) {
            mSpriteTransform.localPosition = mSpriteLocalPosition;
            mSpriteScript.aColor = Color.white;
        }

        // create letter and sprite
        Reset(paramLetterCount);

        // read from inpector and show
        if (pFactoryInit) {
            // A factory panel clears its previous letters; the following Show call supplies new
            // letters, laid out again even when they are the same. Scene panels show the
            // inspector text.
            _SetLetters(string.Empty);
            mVisible = true;
        } else {
            _SetLetters(paramDisplayLetters);
        }
        // Called directly, not through aVisible: DestroyFactoryUIPanel hid a pooled panel without
        // changing mVisible, so the setter would skip the call.
        _SetVisible(mVisible);
    }

    /// <summary>
    /// Runs once per frame from Update and returns false only on the frame the destroy timer
    /// reaches zero.
    /// </summary>
    protected virtual bool OnUIPanelUpdate()
    {
        // wait a while to hide
        if (mShowTimer > 0.0f) {
            mShowTimer -= Time.deltaTime;
            // Hides once; setting mShowTimer to zero stops further counting.
            if (mShowTimer <= 0.0f) {
                aVisible = false;
                mShowTimer = 0.0f;
            }
        }

        // play effect
        if (mEffectTimer > 0.0f) {
            mEffectTimer -= Time.deltaTime;
            // Progress runs from 0 to 1: with the 0.2 s Shake, a remaining timer of 0.15 gives
            // 0.25.
            float lEffectFactor = 1.0f - mEffectTimer / mEffectDelay;

            // faster one frame reach to the end
            if (lEffectFactor >= 1.0f) {
                // Clamped so the last frame draws the effect's exact end state even when deltaTime
                // overshoots.
                lEffectFactor = 1.0f;
            }

            _SetEffect(lEffectFactor);

            // finish effect
            if (lEffectFactor >= 1.0f) {
                mEffectTimer = 0.0f;
            }
        }

        // wait a while to destroy
        if (mDestroyTimer > 0.0f) {
            mDestroyTimer -= Time.deltaTime;
            if (mDestroyTimer <= 0.0f) {
                // The effect step above has already run this frame.
                return false;
            }
        }

        return true;
    }

    protected virtual void OnUIPanelDestroy()
    {
        // Returns the panel to its pool; the next _CreateFactoryUIPanel sets mTransform again.
        DestroyFactoryUIPanel(this);
        mTransform = null;
    }





    /// <summary>
    /// Rebuilds letter slots only when the count differs, destroying the old ones, and instantiates
    /// the sprite only when none exists. mTransform must be set first, as the panel scale is read
    /// at once.
    /// </summary>
    public void Reset(int pLetterCount)
    {
        // get parent normal scaling X
        Vector3 lLocalScale = mTransform.localScale;
        mParentNormalScalingX = lLocalScale.y / lLocalScale.x;

        // create letter objects
        if (paramLetterScript != null) {
            // letter count is changed
            if (mLetterScripts == null || mLetterScripts.Length != pLetterCount) {
                // The old letters go; the new ones take their place.
                if (mLetterScripts != null) {
                    for (int i = 0; i < mLetterScripts.Length; ++i) {
                        Destroy(mLetterScripts[i].gameObject);
                    }
                }
                mLetterScripts = new UILetterScript[pLetterCount];
                mLetterTransforms = new Transform[pLetterCount];
                mLetterLocalPositions = new Vector3[pLetterCount];

                // at the beginning case, other reset case will display value from SetVisibleLetterCount
                if (mLetters.Length == 0) {
                    mVisibleLetterCount = mLetterScripts.Length;
                    if (mVisibleLetterCount > paramDisplayLetters.Length) {
                        mVisibleLetterCount = paramDisplayLetters.Length;
                    }
                }

                for (int i = 0; i < pLetterCount; ++i) {
                    GameObject lLetterGameObject = (GameObject) Instantiate(paramLetterScript.gameObject);
                    lLetterGameObject.SetActive(true);

                    UILetterScript lLetterScript = lLetterGameObject.GetComponent<UILetterScript>();
                    // Slots start blank, and _SetVisible leaves the renderers of blank slots
                    // untouched.
                    lLetterScript.aLetter = ' ';

                    mLetterScripts[i] = lLetterScript;
                    mLetterTransforms[i] = lLetterScript.transform;
                }

                // Parents, scales and places the new slots.
                UpdateLetterPosition();
            }
        }

        // create sprite object
        if (paramSpriteScript != null && mSpriteScript == null) {
            GameObject lSpriteGameObject = (GameObject) Instantiate(paramSpriteScript.gameObject);
            lSpriteGameObject.SetActive(true);
            
            mSpriteScript = lSpriteGameObject.GetComponent<UISpriteScript>();
            mSpriteTransform = mSpriteScript.transform;
            mSpriteTransform.parent = mTransform;
            mSpriteTransform.localPosition = paramSpritePosition;
            // At this point mSpriteScale holds the raw prototype or inspector value;
            // _SetSpriteScale adds the aspect and parent-ratio correction.
            _SetSpriteScale(mSpriteScale);
            mSpriteTransform.rotation = mTransform.rotation;

            // Rest position for effects, as mLetterLocalPositions is for letters.
            mSpriteLocalPosition = paramSpritePosition;
            if (mSpriteScript.animation != null) {
                foreach (AnimationState animState in mSpriteScript.animation) {
                    animState.speed = paramSpriteAnimationSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Parents every slot to the panel, sets its scale and rotation, and lays the slots out from
    /// paramLetterPosition, storing their rest positions.
    /// </summary>
    public void UpdateLetterPosition()
    {
        if (mLetterScripts == null) {
            return;
        }

        // Half the width of the run, so the visible letters are centred on paramLetterPosition.x:
        // 3 letters with spacing 1 and ratio 1 give a shift of 1, placing them at x-1, x and x+1.
        float lShiftX = (mVisibleLetterCount - 1) * (paramLetterSpacing * mParentNormalScalingX) * 0.5f;
        Vector3 lLocalPosition = new Vector3(paramLetterPosition.x - lShiftX, paramLetterPosition.y, paramLetterPosition.z);
        // Letter x scale is widened by the prototype's aAspectRatio and then by the parent ratio.
        Vector3 lLocalScale = new Vector3(paramLetterScale.x * paramLetterScript.aAspectRatio,
                                          paramLetterScale.y,
                                          paramLetterScale.z);
        lLocalScale.x *= mParentNormalScalingX;

        switch (paramLetterAlign) {
        case UIPanelAlign.Left:
        case UIPanelAlign.Center:
            mLocalLetterSpacing = paramLetterSpacing;
            break;
        case UIPanelAlign.Right:
            // Right alignment steps leftwards, and _SetLetters fills the slots with the string
            // reversed, so the row still reads left to right.
            mLocalLetterSpacing = -paramLetterSpacing;
            break;
        default:
            mLocalLetterSpacing = 0.0f;
            break;
        }
        mLocalLetterSpacing *= mParentNormalScalingX;

        for (int i = 0; i < mLetterScripts.Length; ++i) {
            UILetterScript lLetterScript = mLetterScripts[i];
            Transform lLetterTransform = lLetterScript.transform;

            // Note: can't use Vector3.Scale(parent.localScale,local.localScale)
            //       cause EulerAngles.x is 0 (can't rotate), EulerAngles.z is 180 (spin 180 degree)
            lLetterTransform.parent = mTransform;
            lLetterTransform.localPosition = lLocalPosition;
            lLetterTransform.localScale = lLocalScale;
            lLetterTransform.rotation = mTransform.rotation;

            // Effects offset from these rest positions, and OnUIPanelInit restores them.
            mLetterLocalPositions[i] = lLocalPosition;
            lLocalPosition.x += mLocalLetterSpacing;
        }
    }

    /// <summary>
    /// Makes the panel visible, sets its text and starts the timers. A delay of zero or less leaves
    /// the panel shown; FadeUp and ShakeFadeUp last as long as the destroy delay.
    /// </summary>
    public void Show(string pLetters, float pShowDelay, UIPanelShowEffect pShowEffect)
    {
        aVisible = true;
        _SetLetters(pLetters);

        // reset effect value
        // in _SetEffect, effect will be finished if pEffectFactor >= 1.0f
        mShowTimer = pShowDelay;
        mShowEffect = pShowEffect;
        switch (mShowEffect) {
        case UIPanelShowEffect.Shake:
            mEffectDelay = UIPanelScript.cShakeEffectDelay;
            break;
        case UIPanelShowEffect.FadeUp:
            mEffectDelay = paramDestroyDelay;
            break;
        case UIPanelShowEffect.AnimateSprite:
            // This case only restarts the sprite's animation and leaves mEffectDelay unchanged.
            mSpriteScript.animation.Rewind();
            mSpriteScript.animation.Play();
            break;
        case UIPanelShowEffect.ShakeFadeUp:
            mEffectDelay = paramDestroyDelay;
            break;
        default: /* UIPanelShowEffect.Static */
            break;
        }
        mEffectTimer = mEffectDelay;
    }

    public void Show(string pLetters)
    {
        Show(pLetters, paramShowDelay, paramShowEffect);
    }
    
    /// <summary>
    /// Writes the transform directly, so it works before mTransform is set.
    /// </summary>
    public void SetLocalX(float pLocalX)
    {
        Vector3 lVector3 = transform.localPosition;
        lVector3.x = pLocalX;
        transform.localPosition = lVector3;
    }

    public void SetLocalY(float pLocalY)
    {
        Vector3 lVector3 = transform.localPosition;
        lVector3.y = pLocalY;
        transform.localPosition = lVector3;
    }

    /// <summary>
    /// Changes one axis of the uncorrected base scale and reapplies the correction, so repeated
    /// calls do not compound the aspect factor.
    /// </summary>
    public void SetSpriteScaleX(float pSpriteScaleX)
    {
        mSpriteBaseScale.x = pSpriteScaleX;
        _SetSpriteScale(mSpriteBaseScale);
    }

    public void SetSpriteScaleY(float pSpriteScaleY)
    {
        mSpriteBaseScale.y = pSpriteScaleY;
        _SetSpriteScale(mSpriteBaseScale);
    }

    /// <summary>
    /// Toggles only renderers; letters holding a space are skipped, and mVisible is not changed
    /// here.
    /// </summary>
    private void _SetVisible(bool pVisible)
    {
        if (mLetterScripts != null) {
            for (int i = 0; i < mLetterScripts.Length; ++i) {
                if (mLetterScripts[i].aLetter != ' ') {
                    mLetterScripts[i].renderer.enabled = pVisible;
                }
            }
        }
        
        if (mSpriteScript != null) {
            mSpriteScript.renderer.enabled = pVisible;
        }
    }

    /// <summary>
    /// Writes characters into the slots and, for centred panels, moves the slots when the number of
    /// visible letters changes.
    /// </summary>
    private void _SetLetters(string pLetters)
    {
        if (paramLetterScript == null) {
            return;
        }

        // not in started, record pLetters
        if (!mStarted) {
            // Picked up by OnUIPanelInit(false) on the first Update.
            paramDisplayLetters = pLetters;
            return;
        }

        // same to last name
        if (mLetters.CompareTo(pLetters) == 0) {
            return;
        }

        // set letters and count
        mLetters = pLetters;
        int lLastVisibleLetterCount = mVisibleLetterCount;
        // Text longer than the slots is cut: Left and Center keep the first characters, Right
        // keeps the last ones.
        mVisibleLetterCount = mLetterScripts.Length;
        if (mVisibleLetterCount > mLetters.Length) {
            mVisibleLetterCount = mLetters.Length;
        }

        if (paramLetterAlign != UIPanelAlign.Right) {
            for (int i = 0; i < mVisibleLetterCount; ++i) {
                mLetterScripts[i].aLetter = mLetters[i];
            }
        } else { // reverse letters
            for (int i = 0; i < mVisibleLetterCount; ++i) {
                // 3 slots and "HELLO" with Right alignment fill the slots with O, L, L; since
                // Right steps leftwards, the row reads LLO.
                mLetterScripts[i].aLetter = mLetters[mLetters.Length - 1 - i];
            }
        }

        // The remaining slots are blanked so that earlier, longer text does not linger.
        for (int i = mVisibleLetterCount; i < mLetterScripts.Length; ++i) {
            mLetterScripts[i].aLetter = ' ';
        }

        // for letter align center case, needs to reset letter position when visible letter count was changed
        if (mVisibleLetterCount > 0 &&
            paramLetterAlign == UIPanelAlign.Center &&
            lLastVisibleLetterCount != mVisibleLetterCount) {
            // Same centring as UpdateLetterPosition, applied only to the visible slots with the
            // last mLocalLetterSpacing; "AB" with spacing 1 and ratio 1 goes to x-0.5 and x+0.5.
            float lShiftX = (mVisibleLetterCount - 1) * (paramLetterSpacing * mParentNormalScalingX) * 0.5f;
            Vector3 lLetterPosition = new Vector3(paramLetterPosition.x - lShiftX, paramLetterPosition.y, paramLetterPosition.z);
            for (int i = 0; i < mVisibleLetterCount; ++i) {
                mLetterTransforms[i].localPosition = lLetterPosition;
                mLetterLocalPositions[i] = lLetterPosition;
                lLetterPosition.x += mLocalLetterSpacing;
            }
        }
    }

    /// <summary>
    /// Stores the raw value in mSpriteBaseScale, multiplies x by the sprite prototype's
    /// width/height scale ratio and by the parent ratio, and applies the result only once the
    /// sprite exists.
    /// </summary>
    private void _SetSpriteScale(Vector3 pSpriteScale)
    {
        mSpriteBaseScale = pSpriteScale;
        mSpriteScale = new Vector3(pSpriteScale.x * paramSpriteScript.aAspectRatio,
                                   pSpriteScale.y,
                                   pSpriteScale.z);
        mSpriteScale.x *= mParentNormalScalingX;

        if (mSpriteTransform != null) {
            mSpriteTransform.localScale = mSpriteScale;
        }
    }

    /// <summary>
    /// Sets the children's offsets and colours for a progress factor from 0 to 1; every case starts
    /// from the stored rest positions.
    /// </summary>
    private void _SetEffect(float pEffectFactor)
    {
        switch (mShowEffect) {
        case UIPanelShowEffect.Shake:
            // offset zoom in and out
            Vector3 lOffsetFactor;
            // First half: the offset shrinks from paramShakeEffectVector1 to zero, so 0.25 gives
            // half of it. Second half: it rises along a sine to paramShakeEffectVector2 at 0.75
            // and falls back to zero at 1.
            if (pEffectFactor <= 0.5f) {
                // zoom out
                float lZoomFactor = (0.5f - pEffectFactor) / 0.5f;
                lOffsetFactor = paramShakeEffectVector1 * lZoomFactor;
            } else {
                // zoom in
                float lZoomFactor = (pEffectFactor - 0.5f) / 0.5f;
                lOffsetFactor = paramShakeEffectVector2 * Mathf.Sin(Mathf.PI * lZoomFactor);
            }
            lOffsetFactor.x *= mParentNormalScalingX;
            Color lEffectColor = Color.Lerp(paramShakeEffectColor1, paramShakeEffectColor2, pEffectFactor);

            // set letter effect
            if (paramShakeLetter && paramLetterScript != null) {
                // The offset is scaled per axis by the letter scale, so larger letters move
                // further.
                Vector3 lOffset = new Vector3(lOffsetFactor.x * paramLetterScale.x,
                                              lOffsetFactor.y * paramLetterScale.y,
                                              lOffsetFactor.z * paramLetterScale.z);

                for (int i = 0; i < mVisibleLetterCount; ++i) {
                    mLetterTransforms[i].localPosition = mLetterLocalPositions[i] + lOffset;
                    mLetterScripts[i].aColor = lEffectColor;
                }
            }

            // set sprite effect
            if (paramShakeSprite && paramSpriteScript != null) {
                Vector3 lOffset = new Vector3(lOffsetFactor.x * mSpriteScale.x,
                                              lOffsetFactor.y * mSpriteScale.y,
                                              lOffsetFactor.z * mSpriteScale.z);
                mSpriteTransform.localPosition = mSpriteLocalPosition + lOffset;
                mSpriteScript.aColor = lEffectColor;
            }

            break;
        case UIPanelShowEffect.FadeUp:
            // FadeUp follows the destroy timer, not pEffectFactor: with a 2 s delay, length 1 and
            // 0.5 s left, alpha is 0.25 and the rise is 0.75.
            float lAlphaFactor = mDestroyTimer / paramDestroyDelay;
            Vector3 lFadeUpOffset = new Vector3(0.0f, paramFadeUpLength * (1.0f - lAlphaFactor), 0.0f);
            Color lFadeUpColor = new Color(1.0f, 1.0f, 1.0f, lAlphaFactor);

            // set letter effect
            if (paramLetterScript != null) {
                for (int i = 0; i < mVisibleLetterCount; ++i) {
                    mLetterScripts[i].aColor = lFadeUpColor;
                    mLetterTransforms[i].localPosition = mLetterLocalPositions[i] + lFadeUpOffset;
                }
            }

            // set sprite effect
            if (paramSpriteScript != null) {
                mSpriteTransform.localPosition = mSpriteLocalPosition + lFadeUpOffset;
                mSpriteScript.aColor = lFadeUpColor;
            }
            break;
        case UIPanelShowEffect.ShakeFadeUp:
            lAlphaFactor = mDestroyTimer / paramDestroyDelay;
            lFadeUpOffset = new Vector3(0.0f, paramFadeUpLength * (1.0f - lAlphaFactor), 0.0f);
            float lOffsetX = paramFadeUpLength * UIPanelScript.cShakeEffectDelay;
            // Adds a new random x and z jitter every frame within ±paramFadeUpLength × 0.2, which
            // is ±0.2 for a length of 1.
            lFadeUpOffset.x += Random.Range(-lOffsetX, lOffsetX);
            lFadeUpOffset.z += Random.Range(-lOffsetX, lOffsetX);
            lFadeUpColor = new Color(1.0f, 1.0f, 1.0f, lAlphaFactor);

            // set letter effect
            if (paramLetterScript != null) {
                for (int i = 0; i < mVisibleLetterCount; ++i) {
                    mLetterScripts[i].aColor = lFadeUpColor;
                    mLetterTransforms[i].localPosition = mLetterLocalPositions[i] + lFadeUpOffset;
                }
            }

            // set sprite effect
            if (paramSpriteScript != null) {
                mSpriteTransform.localPosition = mSpriteLocalPosition + lFadeUpOffset;
                mSpriteScript.aColor = lFadeUpColor;
            }
            break;
        default: /* UIPanelShowEffect.Static */
            break;
        }
    }
}
