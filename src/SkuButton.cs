/*
 * Purchase button for one mejoo pack. Start shows the pack's count, any event bonus and its price
 * in won, and a click passes the button to the billing object's PurchaseProduct. UseSku grants the
 * mejoo, spends an applied coupon and closes the panel. ApplyCoupon switches between the regular
 * and the discounted SKU.
 */
using UnityEngine;
using System.Globalization;

public class SkuButton : MonoBehaviour
{
    public UpgradeControlScript vUpgradeControlScript;
    public int vSkuId;
    /// <summary>
    /// -1 means there is no discounted SKU, so ApplyCoupon leaves such a button unchanged.
    /// </summary>
    public int vSkuDcId = -1;
    public int aCurrentSkuId
    {
        get { return mCouponButton == null ? vSkuId : vSkuDcId; }
    }
    /// <summary>
    /// This only silences the missing-controller log; UseSku still grants no mejoo when there is no
    /// controller.
    /// </summary>
    public bool vIsTestMode;
    public UILabel vCountLabel;
    public UILabel vCashLabel;
    public GameObject vCouponObject;
    public BuyMejooBackButton vBuyMejooBackButton;
    private CouponButton mCouponButton;
    private int mBonusCount;

    void Start()
    {
        if (!vIsTestMode && vUpgradeControlScript == null)
        {
            Debug.LogError("vUpgradeControlScript is empty - " + this);
        }
        if (vCountLabel == null)
        {
            Debug.LogError("vCountLabel is empty - " + this);
        }
        if (vCashLabel == null)
        {
            Debug.LogError("vCashLabel is empty - " + this);
        }
        if (vCouponObject == null)
        {
            Debug.LogError("vCouponObject is empty - " + this);
        }
        if (vBuyMejooBackButton == null)
        {
            Debug.LogError("vBuyMejooBackButton is empty - " + this);
        }

        int lSkuCount = PlayData.sInstance.aGoogleIABObject.vSkuCounts[vSkuId];
        // The bonus is the base count times the current rate, truncated: 100 at a rate of 0.1
        // gives 10, while 5 at 0.1 gives 0 and no event line.
        mBonusCount = (int)(lSkuCount * PlayData.sInstance.aGoogleIABObject.aSkuCountBonusRate);
        vCountLabel.text = "+ " + lSkuCount;
        if (mBonusCount > 0)
        {
            vCountLabel.text += "\n[ffff00]Event [ff7f00]+ " + mBonusCount + "\n";
        }

        int lCash = PlayData.sInstance.aGoogleIABObject.vSkuPrices[vSkuId];
        // Prices are formatted as Korean won with the "C" currency format.
        NumberFormatInfo lCultureFormat = new CultureInfo("ko-KR", false).NumberFormat;
        vCashLabel.text = lCash.ToString("C", lCultureFormat);

        vCouponObject.SetActive(false);
    }

    public void OnClick()
    {
        PlayData.sInstance.aGoogleIABObject.PurchaseProduct(this);
    }

    public void UseSku()
    {
        if (vUpgradeControlScript != null)
        {            
            // Grants the current SKU's count plus the bonus that Start computed from the base SKU.
            vUpgradeControlScript.AddMejoo(PlayData.sInstance.aGoogleIABObject.vSkuCounts[aCurrentSkuId] + mBonusCount);
            PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.GoodGamer);

            if (mCouponButton != null)
            {
                mCouponButton.UseCoupon();
                PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.SmartGamer);
            }
        }

        // The purchase panel is closed even when nothing was granted.
        vBuyMejooBackButton.OnClick();
    }

    public void ApplyCoupon(CouponButton pCouponButton)
    {
        if (vSkuDcId < 0)
        {
            return;
        }

        mCouponButton = pCouponButton;

        vCouponObject.SetActive((mCouponButton != null) ? true : false);

        int lCash = PlayData.sInstance.aGoogleIABObject.vSkuPrices[aCurrentSkuId];
        NumberFormatInfo lCultureFormat = new CultureInfo("ko-KR", false).NumberFormat;
        vCashLabel.text = lCash.ToString("C", lCultureFormat);
    }
} // class
