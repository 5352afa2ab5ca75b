/*
 * Checkbox-style coupon: a click toggles it between unchecked and checked. The state picks the
 * background sprite and tells the purchase buttons whether to show discounted prices. Once
 * UseCoupon marks the coupon as spent, clicks are ignored.
 */
using UnityEngine;

public class CouponButton : MonoBehaviour
{
    public SkuButton[] vSkuButtons;
    public enum CouponState
    {
        UnChecked,
        Checked,
        Used
    }
    public CouponState vCouponState;
    public UISprite vBackgroundSprite;
    /// <summary>
    /// Indexed by the enum value, so the entries must be ordered UnChecked, Checked, Used.
    /// </summary>
    public string[] vCouponStateSpriteNames;
    public UILabel vCouponLabel;

    void Start()
    {
        if (0 == vSkuButtons.Length)
        {
            Debug.LogError("vSkuButtons is empty - " + this);
        }
        if (vBackgroundSprite == null)
        {
            Debug.LogError("vBackgroundSprite is empty - " + this);
        }
        if (0 == vCouponStateSpriteNames.Length)
        {
            Debug.LogError("vCouponStateSpriteNames is empty - " + this);
        }
        if (vCouponLabel == null)
        {
            Debug.LogError("vCouponLabel is empty - " + this);
        }

        // The saved flag sets the starting state, so an unused coupon always starts unchecked.
        if (PlayData.sInstance.aUserData.aIsCouponUsed)
        {
            vCouponState = CouponState.Used;
        }
        else
        {
            vCouponState = CouponState.UnChecked;
        }
        vBackgroundSprite.spriteName = vCouponStateSpriteNames[(int)vCouponState];
        vCouponLabel.gameObject.SetActive(PlayData.sInstance.aUserData.aIsCouponUsed == false);
    }

    public void OnClick()
    {
        if (vCouponState == CouponState.Used)
        {
            return;
        }

        switch (vCouponState)
        {
            case CouponState.UnChecked:
                vCouponState = CouponState.Checked;
                break;
            case CouponState.Checked:
                vCouponState = CouponState.UnChecked;
                break;
        } // switch
        vBackgroundSprite.spriteName = vCouponStateSpriteNames[(int)vCouponState];

        // The loop starts at index 1, so the first SKU button never receives the coupon.
        for (int i = 1; i < vSkuButtons.Length; i++)
        {
            // When checked, this button is passed so each SKU shows its discounted price; when
            // unchecked, null restores the regular price.
            vSkuButtons[i].ApplyCoupon((vCouponState == CouponState.Checked) ? this : null);
        }
    }

    public void UseCoupon()
    {
        // Marks and saves the coupon as spent before updating the sprite, then resets every SKU
        // button from index 1 to its regular price.
        PlayData.sInstance.aUserData.UseCoupon(true);
        PlayData.sInstance.aUserData.Save();
        vCouponState = CouponState.Used;
        vBackgroundSprite.spriteName = vCouponStateSpriteNames[(int)vCouponState];

        for (int i = 1; i < vSkuButtons.Length; i++)
        {
            vSkuButtons[i].ApplyCoupon(null);
        }

        vCouponLabel.gameObject.SetActive(false);
    }
} // class
