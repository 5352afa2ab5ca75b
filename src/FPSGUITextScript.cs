/*
 * Shows a frame-rate readout on the attached GUIText every frame: the current rate from the last
 * frame time, and an average recomputed about once per second. Hide stops the per-frame work and
 * deactivates the object.
 */
using UnityEngine;
using System.Text;

public class FPSGUITextScript : MonoBehaviour {
	const float cFpsSumDelayLimit = 1.0f;

	GUIText mGUIText = null;

	StringBuilder mGUITextStringBuilder = new StringBuilder();

	float mSumOfFps = 0.0f;
	int mFpsSumCounter = 0;
	float mFpsSumDelay = 0.0f;

	float mCurrentFps = 60.0f;
	float mAverageFps = 60.0f;

	bool mHide = false;


	void Start() {
		mGUIText = GetComponent<GUIText>();
		if (mGUIText == null)
			Debug.LogError(gameObject.name + " does not have component<mGUIText>");
	}

	// Update is called once per frame
	void Update() {
		if (mHide)
			return;

		// For example, a deltaTime of 0.016 s gives 62.5 fps.
		mCurrentFps = 1.0f / Time.deltaTime;
		mSumOfFps += mCurrentFps;
		mFpsSumCounter++;
		mFpsSumDelay += Time.deltaTime;
		// Once a second or more has built up, the average is the mean of the per-frame rates. For
		// example, 60 frames summing to 3600 give 60. All three accumulators then restart.
		if (mFpsSumDelay >= cFpsSumDelayLimit) {
			mAverageFps = mSumOfFps / mFpsSumCounter;
			mSumOfFps = 0.0f;
			mFpsSumDelay = 0.0f;
			mFpsSumCounter = 0; 
		}


		// Setting Length to zero reuses the one builder rather than creating a new one each frame.
		mGUITextStringBuilder.Length = 0;
		mGUITextStringBuilder.AppendFormat("{0:00.00}({1:00.00}) fps", mCurrentFps, mAverageFps);
	
		mGUIText.text = mGUITextStringBuilder.ToString();
	}

	public void Hide(bool pHide) {
		mHide = pHide;

		if (pHide && mGUIText != null)
			mGUIText.text = string.Empty;

		gameObject.SetActive(!pHide);
	}

	
}
