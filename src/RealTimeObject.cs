using UnityEngine;

/// <summary>
/// Unscaled time of the last frame, for waits that go on while Time.timeScale is 0. Rounded to
/// whole milliseconds with the remainder carried over, at most 1 s, 0 on the first frame.
/// </summary>
public class RealTimeObject : MonoBehaviour
{
	private float mRealTimeDelta;
	private float mTimeStart;
	private float mActual;
	private bool mTimeStarted;

	public float aRealTimeDelta
	{
		get { return mRealTimeDelta; }
	}

	void Update()
	{
		if (mTimeStarted)
		{
			float lCurrentTime = Time.realtimeSinceStartup;
			mActual += Mathf.Max(0, lCurrentTime - mTimeStart);
			mRealTimeDelta = 0.001f * Mathf.Round(mActual * 1000.0f);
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
			mRealTimeDelta = 0.0f;
		}
	}
}
