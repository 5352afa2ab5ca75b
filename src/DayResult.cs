/*
 * Day selection button. SetUp finds the background, label and three star sprites among its
 * children and sets the day number, either from the argument or parsed from the label. Assigning
 * aDayRank then renders the button. A negative rank or a day above 100 shows it as locked;
 * otherwise it is playable and lights one star per rank, up to three. SetUp must run first,
 * because rendering uses the sprites it caches.
 */
using UnityEngine;

public class DayResult : MonoBehaviour
{
    public const int cStarSlotCount = 3;
    /// <summary>
    /// These must match the names of the star child objects that SetUp looks up.
    /// </summary>
    public static readonly string[] sStarSlotNames = new string[]
    { 
        "Star 1", 
        "Star 2", 
        "Star 3" 
    };
    public const string cStarOffSpriteName = "Star Off";
    public const string cStarOnSpriteName = "Star On";
    public const string cGoldStarOnSpriteName = "Gold Star On";
    public const string cDayButtonName = "Day Button";
    public const string cDayButtonLockedName = "Day Button - locked";
    public const string cDayButtonShareName = "Day Button - share";
    public const string cDayButtonStoreName = "Day Button - store";

    public UILabel vDayLabel;

    public bool paramIsShowStar = true;

    private int mDay;
    private State mState;
    private UISprite mDayBackground;
    private UILabel mDayLabel;
    private UISprite[] mStarSprites;
    /// <summary>
    /// int.MinValue means no rank yet, so the first real assignment through aDayRank always differs
    /// from it and renders the button.
    /// </summary>
    private int mDayRank = int.MinValue/*unassinged*/;

    public int aDay
    {
        get { return mDay; }
    }

    public State aState
    {
        get { return mState; }
    }

    public UISprite aDayBackground
    {
        get { return mDayBackground; }
    }

    public UILabel aDayLabel
    {
        get { return mDayLabel; }
    }

    public int aDayRank
    {
        get { return mDayRank; }
        // Rendering is skipped when the rank is unchanged.
        set
        {
            if (mDayRank != value)
            {
                _SetDayRank(value);
            }
        }
    }

    public const int cFullVersionPurchaseDay = 11;
    public enum State
    {
        Playable,
        Locked,
        Share,
        Store
    }

    public virtual void SetUp(int pDay)
    {
        mDayBackground = transform.FindChild("Background").GetComponent<UISprite>();

        if (vDayLabel == null)
        {
            mDayLabel = GetComponentInChildren<UILabel>();
        }
        else
        {
            mDayLabel = vDayLabel;
        }

        // A negative day keeps the label text: "?" maps to day 0, and anything else must parse as
        // an integer.
        if (pDay < 0)
        {
            if (mDayLabel.text == "?")
            {
                mDay = 0;
            }
            else
            {
                mDay = int.Parse(mDayLabel.text);
            }
        }
        else
        {
            mDayLabel.text = pDay.ToString();
            mDay = pDay;
        }

        mStarSprites = new UISprite[cStarSlotCount];
        for (int i = 0; i < cStarSlotCount; i++)
        {
            mStarSprites[i] = transform.FindChild(sStarSlotNames[i]).GetComponent<UISprite>();
        }
    }

    private void _SetDayRank(int pDayRank)
    {
        mDayRank = pDayRank;

        // Shows the locked sprite and hides the label; the stars are hidden only when
        // paramIsShowStar is set.
        if (pDayRank < 0 || mDay > 100)
        {
            if (paramIsShowStar)
            {
                for (int i = 0; i < cStarSlotCount; i++)
                {
                    mStarSprites[i].gameObject.SetActive(false);
                }
            }

            mDayBackground.spriteName = cDayButtonLockedName;
            mState = State.Locked;
            mDayLabel.enabled = false;
        }
        else
        {
            // Day 0 never shows stars, even with a valid rank.
            bool lIsEnabled = mDay > 0 && paramIsShowStar;
            for (int i = 0; i < cStarSlotCount; i++)
            {
                mStarSprites[i].gameObject.SetActive(lIsEnabled);
            }

            mDayBackground.spriteName = cDayButtonName;
            mState = State.Playable;
            mDayLabel.enabled = true;
            // The rank is clamped to the slot count: rank 2 lights stars 1 and 2 and turns star 3
            // off, while rank 5 lights all three.
            int lStarCount = pDayRank < cStarSlotCount ? pDayRank : cStarSlotCount;
            for (int i = 0; i < lStarCount; i++)
            {
                mStarSprites[i].spriteName = cStarOnSpriteName;
            }
            for (int i = lStarCount; i < cStarSlotCount; i++)
            {
                mStarSprites[i].spriteName = cStarOffSpriteName;
            }
        }
    }
} // class
