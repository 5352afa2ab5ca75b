using UnityEngine;

/// <summary>
/// Unscaled time of the last frame, for waits that go on while Time.timeScale is 0: at most 1 s,
/// 0 on the first frame.
/// </summary>
public class RealTimeObject : MonoBehaviour
{
	private float mRealTimeDelta;
	private float mTimeStart;

	public float aRealTimeDelta
	{
		get { return mRealTimeDelta; }
	}

	void Start()
	{
		mTimeStart = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float lCurrentTime = Time.realtimeSinceStartup;
		mRealTimeDelta = Mathf.Min(lCurrentTime - mTimeStart, 1.0f);
		mTimeStart = lCurrentTime;
	}
}
