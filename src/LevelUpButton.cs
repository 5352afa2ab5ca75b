/*
 * Base for the stat upgrade buttons. Awake caches the ten gauge sprites and the cost label from
 * sibling objects under the button's parent. A subclass's Start then calls SetUp with its cost
 * table and saved level. Each level change redraws the gauge and the cost. UpdateMejooCountState
 * enables the button only when the player can afford the next level and the stat is not yet at its
 * top level.
 */
using UnityEngine;

public class LevelUpButton : MonoBehaviour
{
    public const int cGaugeCount = 10;
    public const string cGaugeRootName = "Gauges";
    public const string cGaugeName = "Gauge";
    public const string cGaugeOnSprite = "Gauge On";
    public const string cGaugeOffSprite = "Gauge Off";
    /// <summary>
    /// Lit gauges are drawn larger and at y 0, while unlit gauges are smaller and shifted down one
    /// unit. Only y and z are applied, so each gauge keeps its own x.
    /// </summary>
    public static Vector3 cGaugeOnSpriteLocalPosition = new Vector3(0, 0, 0);
    public static Vector3 cGaugeOffSpriteLocalPosition = new Vector3(0, -1, 0);
    public static Vector3 cGaugeOnSpriteLocalScale = new Vector3(14, 41, 1);
    public static Vector3 cGaugeOffSpriteLocalScale = new Vector3(10, 37, 1);

    public const string cMejooNeededRootName = "Mejoo Needed";
    public const string cMejooNeededLabelName = "Label";

    public UpgradeControlScript upgradeControlScript;

    private UIButton mButton;
    private UISprite[] mGaugeSprites;
    private UILabel mMejooNeededLabel;
    /// <summary>
    /// Stays false until SetUp supplies a cost table, so UpdateMejooCountState does nothing before
    /// then.
    /// </summary>
    private bool mIsSetUp;
    private int[] mMejooCountTable;
    private int mButtonLevel;

    public int buttonLevel
    {
        get { return mButtonLevel; }
        set { _SetButtonLevel(value); }
    }

    void Awake()
    {
        if (upgradeControlScript == null)
        {
            Debug.LogError("upgradeControlScript is empty - " + gameObject);
        }

        mButton = GetComponent<UIButton>();
        if (mButton == null)
        {
            Debug.LogError("can't find UIButton - " + gameObject);
        }

        // Children are looked up by name: "Gauge 0" to "Gauge 9" under "Gauges", and "Label" under
        // "Mejoo Needed".
        Transform lParent = transform.parent;

        // Gauges
        Transform lGaugesTransform = lParent.FindChild(cGaugeRootName);
        mGaugeSprites = new UISprite[cGaugeCount];
        for (int i = 0; i < cGaugeCount; i++)
        {
            Transform lGaugeTransform = lGaugesTransform.FindChild(string.Format("{0} {1}", cGaugeName, i));
            mGaugeSprites[i] = lGaugeTransform.GetComponent<UISprite>();
        }

        // Mejoo Needed
        Transform lMejooNeededRootTransform = lParent.FindChild(cMejooNeededRootName);
        Transform lMejooNeededTransform = lMejooNeededRootTransform.FindChild(cMejooNeededLabelName);
        mMejooNeededLabel = lMejooNeededTransform.GetComponent<UILabel>();

        mIsSetUp = false;
    }

    public void SetUp(int[] pMejooCountTable, int pLevel)
    {
        mMejooCountTable = pMejooCountTable;
        mIsSetUp = true;

        _SetButtonLevel(pLevel);
    }

    public void UpdateMejooCountState()
    {
        if (!mIsSetUp)
        {
            return;
        }

        // Example: with 40 mejoo and a cost of 50 at the current level, the button is disabled and
        // the cost turns red. At level 9 it stays disabled whatever the count.
        bool isEnabled = PlayData.sInstance.aUserData.mejooCount >= mMejooCountTable[mButtonLevel] &&
                         mButtonLevel < (cGaugeCount - 1);
        mButton.isEnabled = isEnabled;
        if (isEnabled)
        {
            mMejooNeededLabel.color = Color.white;
        }
        else
        {
            mMejooNeededLabel.color = Color.red;
        }

        // At the top level the whole cost group is hidden.
        if (mButtonLevel >= (cGaugeCount - 1))
        {
            mMejooNeededLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lights gauges 0 through pLevel and dims the rest, so level 2 lights three gauges. pLevel
    /// must be from 0 to 9 and must be a valid index into the table.
    /// </summary>
    private void _SetButtonLevel(int pLevel)
    {
        mButtonLevel = pLevel;

        for (int i = 0; i <= pLevel; i++)
        {
            mGaugeSprites[i].spriteName = cGaugeOnSprite;
            Transform lTransform = mGaugeSprites[i].transform;
            lTransform.localPosition = new Vector3(lTransform.localPosition.x,
                                                   cGaugeOnSpriteLocalPosition.y,
                                                   cGaugeOnSpriteLocalPosition.z);
            lTransform.localScale = cGaugeOnSpriteLocalScale;
        }

        for (int i = pLevel+1; i < cGaugeCount; i++)
        {
            mGaugeSprites[i].spriteName = cGaugeOffSprite;
            Transform lTransform = mGaugeSprites[i].transform;
            lTransform.localPosition = new Vector3(lTransform.localPosition.x,
                                                   cGaugeOffSpriteLocalPosition.y,
                                                   cGaugeOffSpriteLocalPosition.z);
            lTransform.localScale = cGaugeOffSpriteLocalScale;
        }

        // Shows the cost stored at the current level index, then rechecks whether the player can
        // afford it.
        mMejooNeededLabel.text = mMejooCountTable[pLevel].ToString();

        UpdateMejooCountState();
    }
} // class
