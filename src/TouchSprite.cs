/*
 * Plays a one-shot pulse: Splash activates the object and starts LerpSplash, which can wait
 * hidden, then grows the object from the scale saved in Start toward a multiple of it while fading
 * the UIWidget out, and finally deactivates it.
 */
using UnityEngine;
using System.Collections;

public class TouchSprite : MonoBehaviour 
{
	//==================================================
	// 
	// Param
	//
	//==================================================
	public float lerpDelay = 1f;
	public Vector3 lastScale = new Vector3(2f, 2f, 1f);

	//==================================================
	// 
	// Member
	//
	//==================================================
	private Vector3 mLocalScale;

	//==================================================
	// 
	// Unity Method
	//
	//==================================================
	void Start() 
	{
		mLocalScale = transform.localScale;
	}

	//==================================================
	// 
	// function method
	//
	//==================================================
	public void Splash(float pDelay)
	{
		gameObject.SetActive(true);
		StartCoroutine(LerpSplash(pDelay));
	}

	//==================================================
	public IEnumerator LerpSplash(float pDelay)
	{
		UIWidget lWidget = GetComponent<UIWidget>();

		//----------------------------------
		// Delay
		if ( pDelay > 0f )
		{
			lWidget.alpha = 0f;

			yield return new WaitForSeconds(pDelay);
		}

		//----------------------------------
		// Move Splash
		lWidget.alpha = 1f;

		Transform lTransform = transform;
		
		lTransform.localScale = mLocalScale;
		// The target is the start scale multiplied per axis by lastScale, so the default (2,2,1)
		// takes a (1,1,1) object toward (2,2,1).
		Vector3 lLastScale = new Vector3(mLocalScale.x * lastScale.x, mLocalScale.y * lastScale.y, mLocalScale.z * lastScale.z);
		float lTimer = 0f;
		while ( lTimer < lerpDelay  )
		{
			float lLerpFactor = lTimer / lerpDelay;
			// Ease-out curve 1-(t-1)^2: at t=0.5 the scale is already 75% of the way to the
			// target.
			float lScaleFactor = lLerpFactor - 1f;
			float lLerpScale = -(lScaleFactor * lScaleFactor) + 1f;

			Vector3 lLerpLocalScale = Vector3.Lerp(mLocalScale, lLastScale, lLerpScale);
			lTransform.localScale = lLerpLocalScale;

			// Alpha falls as 1-t^2, slowly at first: t=0.5 gives 0.75.
			float lAlpha = -(lLerpFactor * lLerpFactor) + 1f;
			lWidget.alpha = lAlpha;

			lTimer += Time.deltaTime;

			yield return null;
		}

		// The loop can stop just short of t=1, so alpha is forced to zero here before the object
		// is hidden.
		lWidget.alpha = 0f;
		gameObject.SetActive(false);
	}
}
