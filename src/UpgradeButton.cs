/*
 * Upgrade button used either on the title screen, where a click runs the fade and then calls the
 * title script, or during play, where a click opens the upgrade panel; paramTitleControlScript
 * wins when both are set. It keeps a label in step with the user's mejoo count, and
 * UpdateMejooCount can also pulse paramShakeScaleRoot through _Shake.
 */
using UnityEngine;
using System.Collections;

public class UpgradeButton : MonoBehaviour
{
	public TitleControlScript paramTitleControlScript;
	public PlayControlScript paramPlayControlScript;
	public FadingPanel paramFadingPanel;
	public UILabel paramMejooCountLabel;
	public Transform paramShakeScaleRoot;
	public float paramShakeDelay = 0.5f;
	public float paramShakeScale = 0.5f;

	private int mShakeCount;
	private Vector3 mShakeLocalScale;

	public void Start()
	{
		if (paramFadingPanel == null)
		{
			Debug.LogError("paramFadingPanel is empty - " + gameObject);
		}
		if (paramMejooCountLabel == null)
		{
			Debug.LogError("paramMejooCountLabel is empty - " + gameObject);
		}
		if (paramTitleControlScript == null  &&  paramPlayControlScript == null)
		{
			Debug.LogError("paramTitleControlScript and paramPlayControlScript are empty - " + gameObject);
		}
		if (paramPlayControlScript != null  &&  paramShakeScaleRoot == null)
		{
			Debug.LogError("paramShakeScaleRoot is empty - " + this);
		}

		// At zero the label is left empty and the animation is not played.
		if (PlayData.sInstance.aUserData.mejooCount > 0)
		{
			paramMejooCountLabel.text = PlayData.sInstance.aUserData.mejooCount.ToString();
			GetComponent<Animation>().Play();
		}
		else
		{
			paramMejooCountLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// The count is refreshed on every enable; unlike Start, a count of zero shows as 0 rather than
	/// an empty label.
	/// </summary>
	public void OnEnable()
	{
		UpdateMejooCount(false);
	}

	public void OnClick()	
	{
		if (paramTitleControlScript != null)
		{
			StartCoroutine(GoToUpgrade());
		}
		else
		{
			paramPlayControlScript.OpenUpgradePanel();
		}
	}

	public IEnumerator GoToUpgrade()	
	{
		yield return StartCoroutine(paramFadingPanel.FadeIn(false));
		paramTitleControlScript.GoToUpgrade();
	}

	public void UpdateMejooCount(bool pShake)
	{
		// When PlayData.sInstance is null the label keeps its old text.
		if (PlayData.sInstance != null)
		{
			paramMejooCountLabel.text = PlayData.sInstance.aUserData.mejooCount.ToString();
		}
		if (pShake == true)
		{
			StartCoroutine(_Shake());
		}
	}

	IEnumerator _Shake()
	{
		// A shake that starts while another runs keeps the scale from before the first one.
		if (mShakeCount++ == 0)
		{
			mShakeLocalScale = paramShakeScaleRoot.localScale;
		}
		Vector3 lLocalScale = mShakeLocalScale;

		float lShakeTimer = Time.deltaTime;
		while (lShakeTimer < paramShakeDelay)
		{
			float lLerpFactor = lShakeTimer / paramShakeDelay;
			float lFactorX = lLerpFactor;
			// The extra scale falls from full paramShakeScale to zero along 1 - x²; e.g. with 0.5
			// at halfway the root is 1 + 0.5 × 0.75 = 1.375 times its base.
			float lFactorY = (-lFactorX * lFactorX) + 1.0f;
			paramShakeScaleRoot.localScale = lLocalScale * (1.0f + paramShakeScale * lFactorY);

			lShakeTimer += Time.deltaTime;

			yield return null;
		}

		// Each shake restores the captured scale, and mShakeCount returns to zero when the last
		// overlapping shake ends.
		paramShakeScaleRoot.localScale = lLocalScale;
		mShakeCount--;
	}
}
