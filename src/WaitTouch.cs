/*
 * Makes an object pulse in size around the scale it had at Awake, typically to draw attention to a
 * prompt.
 */
using UnityEngine;

public class WaitTouch : MonoBehaviour
{
	public Vector3 vScaleSize = new Vector3(0.2f, 0.2f, 0.2f);
	public float vScaleSpeed = 1f;
	
	private Transform mTransform = null;
	private Vector3 mLocalScale;
	private float mScaleTimer = 0;
	
	void Awake()
	{
		mTransform = transform;
		mLocalScale = mTransform.localScale;
	}
	
	void Update()
	{
		// Scale is base + vScaleSize*(1+sin(2π·t·speed)), so it stays between the base scale and
		// base plus twice vScaleSize. With the defaults and a base of 1, it swings from 1.0 to 1.4
		// once per second.
		float lScaleFactor = Mathf.Sin(mScaleTimer*vScaleSpeed*Mathf.PI*2);
		mTransform.localScale = mLocalScale + vScaleSize*(1 + lScaleFactor);
		mScaleTimer += Time.deltaTime;
	}
	
	void OnEnable()
	{
		// Restarting the timer makes each enable begin at base plus vScaleSize, the midpoint of
		// the pulse.
		mScaleTimer = 0;
	}
}
