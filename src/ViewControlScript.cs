/*
 * Orbit camera for Camera.main. It keeps a center offset, Euler angles and a distance, and
 * _UpdateView places the camera at the center plus the rotation applied to (0, 0, -distance),
 * adding the followed object's position when one is set. The pan, rotate and zoom calls change
 * those fields and re-render, but each returns early while the start-to-end approach coroutine
 * holds mIsApproachingView. Shake stores a decaying tilt that Update re-renders every frame until
 * its timer runs out. An optional GUI set moves with the camera, and SlopeScript is notified when
 * a non-swinging approach ends.
 */
using UnityEngine;
using System.Collections;

public class ViewControlScript : MonoBehaviour
{
	/// <summary>
	/// Setting this goes through _SetViewObject, so an assignment resets the pan offset and moves
	/// the camera at once.
	/// </summary>
	public GameObject aViewObject
	{
		get
		{
			return mViewObject;
		}
		set
		{
			_SetViewObject (value);
		}
	}
	/// <summary>
	/// True while the approach coroutine runs; meanwhile the pan, rotate and zoom calls are
	/// ignored.
	/// </summary>
	public bool aIsApproachingView
	{
		get
		{
			return mIsApproachingView;
		}
	}

	/// <summary>
	/// When true, Start runs the approach from the Start values to the End values instead of
	/// adopting the camera's current pose.
	/// </summary>
	public bool prarmApproachViewFromStartToEnd = true;
	/// <summary>
	/// With swing on, each approach swaps Start and End and repeats, so the coroutine never
	/// finishes and mIsApproachingView stays true.
	/// </summary>
	public bool paramApproachViewSwing = true;
	public float paramApproachViewStartDelay = 2.0f;
	/// <summary>
	/// Seconds waited before each approach, then seconds the interpolation takes.
	/// </summary>
	public float paramApproachViewLerpDelay = 3.0f;
	public bool paramEnableViewTarget = false;
	public GameObject paramViewObject = null;
	public Vector3 paramViewCenter = new Vector3 (0.0f, -2.0f, -7.0f);
	public Vector3 paramViewCenterStart = new Vector3 (0.0f, -2.0f, -7.0f);
	public Vector3 paramViewCenterEnd = new Vector3 (0.0f, -2.0f, -7.0f);
	/// <summary>
	/// Index 0 enables pitch input and index 1 enables yaw input; only these two entries are read.
	/// </summary>
	public bool[] paramEnableRotations = new bool[] { true, true, true };
	public bool paramCycleRotationY = false;
	public Vector3 paramRotationMin = new Vector3 (0.0f, 0.0f, 0.0f);
	public Vector3 paramRotationMax = new Vector3 (0.0f, 0.0f, 0.0f);
	public float paramDragRotationSpeed = 0.1f;
	public float paramButtonRotationSpeed = 2.0f;
	public Vector3 paramRotationAnglesStart = new Vector3 (5.4f, 0.0f, 0.0f);
	public Vector3 paramRotationAnglesEnd = new Vector3 (5.4f, -4.9f, 0.0f);
	/// <summary>
	/// Extra pitch and reduced distance applied during the approach in proportion to |sin(yaw)|;
	/// the Y correction bends yaw by the pitch change in _UpdateView.
	/// </summary>
	public float paramRotationSideApproach = 0.0f;
	public float paramRotationSidePitch = 45.0f;
	public float paramRotationYCorrection = 0.0f;
	/// <summary>
	/// Distance added per degree of pitch away from the End pitch.
	/// </summary>
	public float paramViewDistanceCorrection = 0.0f;
	public bool paramEnableZoom = true;
	/// <summary>
	/// Zoom is clamped to this range; with both limits at 20 the distance is pinned at 20.
	/// </summary>
	public float paramZoomMin = 20.0f;
	public float paramZoomMax = 20.0f;
	public float paramDragZoomSpeed = 1.0f;
	public float paramWheelZoomSpeed = 1000.0f;
	public float paramViewDistanceStart = 19.88f;
	public float paramViewDistanceEnd = 19.88f;
	public bool paramEnableMove = true;
	public float paramAxisMoveSpeed = 0.5f;
	/// <summary>
	/// Object kept paramGUISetDistance in front of the camera and turned with it.
	/// </summary>
	public GameObject paramGUISet;
	public float paramGUISetDistance = 1.0f;
	public bool paramIsDebugMode = false;
	public FadingPanel paramFadingPanel = null;
	public SlopeScript paramSlopeScript = null;
	public bool paramHideSkyObjectsAtTheEnd = false;

	private GameObject mViewObject = null;
	/// <summary>
	/// Orbit center used when nothing is followed; it is copied into mCenterOffset.
	/// </summary>
	private Vector3 mViewCenter;
	private Vector3 mRotationAngles;
	/// <summary>
	/// World offset added to the camera: the absolute center when nothing is followed, or the pan
	/// relative to the object when one is.
	/// </summary>
	private Vector3 mCenterOffset;
	private float mViewDistance;
	private bool mIsApproachingView = false;
	private Transform mGUISetTransform = null;
	/// <summary>
	/// Shake amplitude in degrees and frequency in cycles per second; mShakeSinAngles holds a phase
	/// in degrees for each axis.
	/// </summary>
	private float mShakeAmplitude = 0.0f;
	private float mShakeFrequency = 0.0f;
	private float mShakeDuration = 0.0f;
	private float mShakeTimer = 0.0f;
	private Vector3 mShakeSinAngles;

	// Use this for initialization
	void Start ()
	{
		if (paramGUISet != null)
		{
			mGUISetTransform = paramGUISet.transform;
		}
		// Without the approach, the current pose is adopted: the center comes from the view object
		// or paramViewCenter, the angles from the camera, and the distance is measured from camera
		// to center.
		if (!prarmApproachViewFromStartToEnd)
		{
			if (paramViewObject != null)
			{
				mViewCenter = paramViewObject.transform.position;
			}
			else
			{
				mViewCenter = paramViewCenter;
			}
			mRotationAngles = Camera.main.transform.rotation.eulerAngles;
			mViewDistance = Vector3.Distance (Camera.main.transform.position, mViewCenter);
		}
		else
		{
			mViewCenter = paramViewCenterStart;
			mRotationAngles = paramRotationAnglesStart;
			mViewDistance = paramViewDistanceStart;
			// StartCoroutine runs the coroutine up to its first yield before returning, so
			// _SetViewObject below runs after that first step.
			StartCoroutine (_ApproachViewFromStartToEnd ());
		}
		// Sets mCenterOffset according to the view object and renders the first pose.
		_SetViewObject (paramViewObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Outside a shake, Update does nothing; the camera moves only through the public calls and
		// the coroutine.
		if (mShakeTimer > 0)
		{
			_UpdateShake ();
		}
	}

	public void SelectObject (Vector3 pCursorCoord)
	{
		if (!paramEnableViewTarget)
		{
			return;
		}
		Ray lCameraRay = Camera.main.ScreenPointToRay (pCursorCoord);
		RaycastHit lCameraHitInfo;
		if (Physics.Raycast (lCameraRay, out lCameraHitInfo, Mathf.Infinity))
		{
			// Any hit except a Terrain-tagged collider becomes the followed object; terrain or a
			// miss stops following, which resets the offset to mViewCenter and drops any panning.
			if (lCameraHitInfo.collider.gameObject.tag != "Terrain")
			{
				_SetViewObject (lCameraHitInfo.collider.gameObject);
			}
			else
			{
				_SetViewObject (null);
			}
		}
		else
		{
			_SetViewObject (null);
		}
	}

	// Will be updated View
	public void DragMove (Vector3 pDragVector)
	{
		if (mIsApproachingView)
		{
			return;
		}
		if (!paramEnableMove)
		{
			return;
		}
		// HFov
		float lHalfTan = Mathf.Tan (Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
		// 幅の半分は距離 * tan(HFov * 0.5f)
		// 1ピクセルの係数は幅の半分 / (rScreen.height * 0.5f)
		float lMoveScale = mViewDistance * lHalfTan / (((paramSlopeScript != null) ? paramSlopeScript.aScreenHeight : Screen.height) * 0.5f);
		Vector3 lCenterOffset = new Vector3 (pDragVector.x * lMoveScale, pDragVector.y * lMoveScale, 0);
		// The pan is built in camera space and rotated into world space; subtracting it makes the
		// scene follow the finger.
		mCenterOffset -= Camera.main.transform.rotation * lCenterOffset; 
		_UpdateView ();
	}
	public void AxisMove (Vector3 pAxisVector)
	{
		if (mIsApproachingView)
		{
			return;
		}
		if (!paramEnableMove)
		{
			return;
		}
		// HFov
		float lHalfTan = Mathf.Tan (Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
		// Per call, an axis value of 1 pans paramAxisMoveSpeed times half the visible height at
		// the orbit distance; there is no Time.deltaTime, so speed depends on call rate.
		float lMoveScale = mViewDistance * lHalfTan * paramAxisMoveSpeed;
		Vector3 lCenterOffset = new Vector3 (pAxisVector.x * lMoveScale, pAxisVector.y * lMoveScale, 0);
		mCenterOffset -= Camera.main.transform.rotation * lCenterOffset; 
		_UpdateView ();
	}

	// Will be updated View
	public void DragRotate (Vector3 pDragVector)
	{
		if (mIsApproachingView)
		{
			return;
		}
		if (paramEnableRotations[0])
		{
			// Vertical drag changes pitch and horizontal drag changes yaw; the limits apply except
			// in debug mode.
			mRotationAngles.x -= pDragVector.y * paramDragRotationSpeed;
			if (!paramIsDebugMode)
			{
				mRotationAngles.x = Mathf.Clamp (mRotationAngles.x, paramRotationMin.x, paramRotationMax.x);
			}
		}
		if (paramEnableRotations[1])
		{
			mRotationAngles.y += pDragVector.x * paramDragRotationSpeed;
			if (!paramIsDebugMode)
			{
				mRotationAngles.y = Mathf.Clamp (mRotationAngles.y, paramRotationMin.y, paramRotationMax.y);
			}
		}
		_UpdateView ();
	}
	public void AxisRotate (Vector3 pAxisVector)
	{
		if (mIsApproachingView)
		{
			return;
		}
		if (paramEnableRotations[0])
		{
			// Buttons map x to pitch and y to yaw, in paramButtonRotationSpeed degrees per call.
			mRotationAngles.x += pAxisVector.x * paramButtonRotationSpeed;
			if (!paramIsDebugMode)
			{
				mRotationAngles.x = Mathf.Clamp (mRotationAngles.x, paramRotationMin.x, paramRotationMax.x);
			}
		}
		if (paramEnableRotations[1])
		{
			mRotationAngles.y -= pAxisVector.y * paramButtonRotationSpeed;
			if (!paramIsDebugMode)
			{
				mRotationAngles.y = Mathf.Clamp (mRotationAngles.y, paramRotationMin.y, paramRotationMax.y);
			}
		}
		_UpdateView ();
	}

	// Will be updated View
	public void WheelZoom (float pWheelDelta)
	{
		if (mIsApproachingView)
		{
			return;
		}
		if (paramEnableZoom)
		{
			// ズレを補正するためにFarで割って比率を求めなければならないはず
			mViewDistance -= pWheelDelta * mViewDistance / Camera.main.far * paramWheelZoomSpeed;
			mViewDistance = Mathf.Clamp (mViewDistance, paramZoomMin, paramZoomMax);
			Debug.Log ("mViewDistance=" + mViewDistance);
		}
		// Re-renders even when zoom is disabled.
		_UpdateView ();
	}
	// Will be updated View
	public void TouchZoom (float pZoomScale)
	{
		if (mIsApproachingView)
		{
			return;
		}
		if (paramEnableZoom)
		{
			// A scale above 1 moves closer, for example 20 / 2 = 10 before clamping; a scale of 0
			// gives infinity, which the clamp turns into paramZoomMax.
			mViewDistance /= pZoomScale;
			mViewDistance = Mathf.Clamp (mViewDistance, paramZoomMin, paramZoomMax);
		}
		_UpdateView ();
	}

	public void Shake (float pShakeAmplitude, float pShakeFrequency, float pShakeDuration)
	{
		// Amplitude and frequency keep the larger of the old and new values, and nothing in this
		// class lowers them, so later shakes are at least as strong; duration and timer restart.
		mShakeAmplitude = Mathf.Max (mShakeAmplitude, pShakeAmplitude);
		mShakeFrequency = Mathf.Max (mShakeFrequency, pShakeFrequency);
		mShakeDuration = pShakeDuration;
		mShakeTimer = pShakeDuration;
		// Random integer starting phases from 0 to 359 degrees give each axis a different sine.
		mShakeSinAngles = new Vector3 (Random.Range (0, 360), Random.Range (0, 360), Random.Range (0, 360));
	}

	private void _SetViewObject (GameObject pViewObject)
	{
		mViewObject = pViewObject;
		if (mViewObject != null)
		{
			mCenterOffset = Vector3.zero;
		}
		else
		{
			mCenterOffset = mViewCenter;
		}
		_UpdateView ();
	}

	private void _UpdateView ()
	{
		float lViewDistance = mViewDistance;
		Vector3 lRotationAngles = mRotationAngles;
		// Pitch and yaw corrections apply only outside debug mode and outside the approach, which
		// sets its own values.
		if (!paramIsDebugMode && !mIsApproachingView)
		{
			float lRotationXLerpEnd = paramRotationAnglesEnd.x;
			float lRotationYLerpEnd = paramRotationAnglesEnd.y;
			float lRotationXDiff = mRotationAngles.x - lRotationXLerpEnd;
			// For example, End pitch 5.4, current pitch 15.4 and a correction of 0.5 add 10 × 0.5
			// = 5 to the distance.
			lViewDistance += lRotationXDiff * paramViewDistanceCorrection;
			float lRotationYDiff = lRotationXDiff * paramRotationYCorrection;
			float lRotationYFactor;
			if (mRotationAngles.y >= lRotationYLerpEnd)
			{
				// The yaw factor is 0 at the End yaw, 1 at paramRotationMax.y and −1 at
				// paramRotationMin.y: End −4.9, max 20 and yaw 7.55 give 12.45 / 24.9 = 0.5.
				lRotationYFactor = ((mRotationAngles.y - lRotationYLerpEnd) / (paramRotationMax.y - lRotationYLerpEnd));
			}
			else
			{
				lRotationYFactor = -((lRotationYLerpEnd - mRotationAngles.y) / (lRotationYLerpEnd - paramRotationMin.y));
			}
			lRotationAngles.y += lRotationYDiff * lRotationYFactor;
		}
		Vector3 lViewDistanceVector = new Vector3 (0, 0, lViewDistance);
		Quaternion lCameraRotation = Quaternion.Euler (lRotationAngles);
		// Rotating (0, 0, −distance) puts the camera behind the center along its own forward axis;
		// zero angles and distance 20 put it at center + (0, 0, −20).
		Vector3 lDistanceOffset = lCameraRotation * -lViewDistanceVector;
		Camera.main.transform.position = lDistanceOffset + mCenterOffset;
		if (mViewObject != null)
		{
			Camera.main.transform.position += mViewObject.transform.position;
		}
		Camera.main.transform.rotation = lCameraRotation;
		if (mShakeTimer > 0)
		{
			// Shake strength is (remaining / duration) to the eighth power through three
			// squarings, so halfway through it is 0.5^8 ≈ 0.004 of the amplitude.
			float lShakeFactor = mShakeTimer / mShakeDuration;
			lShakeFactor *= lShakeFactor;
			lShakeFactor *= lShakeFactor;
			lShakeFactor *= lShakeFactor;
			float lShakeAmplitude = mShakeAmplitude * lShakeFactor;
			Vector3 lShakeAngle = new Vector3 (lShakeAmplitude * Mathf.Sin (mShakeSinAngles.x * Mathf.Deg2Rad), lShakeAmplitude * Mathf.Sin (mShakeSinAngles.y * Mathf.Deg2Rad), lShakeAmplitude * Mathf.Sin (mShakeSinAngles.z * Mathf.Deg2Rad));
			Quaternion lShakeRotation = Quaternion.Euler (lShakeAngle);
			// The shake is applied on top of lCameraRotation, which stays unshaken, so the GUI set
			// below follows the steady rotation.
			Camera.main.transform.rotation *= lShakeRotation;
		}
		// 追加UIがあれば座標を補正
		if (mGUISetTransform != null)
		{
			// −lDistanceOffset points from the camera toward the center; the GUI set is placed
			// paramGUISetDistance along it.
			Vector3 lToCameraVector = -lDistanceOffset;
			lToCameraVector.Normalize ();
			mGUISetTransform.position = Camera.main.transform.position + (lToCameraVector * paramGUISetDistance);
			mGUISetTransform.rotation = lCameraRotation;
		}
	}

	// FadingPanelが無いとタイミング的に問題あるかもしれない
	// 一回フェードして、そのあと引くだけだから良い気もするが
	// prarmApproachViewFromStartToEnd
	private IEnumerator _ApproachViewFromStartToEnd ()
	{
		// コルーチンは呼ばれたタイミングを基準に始まるのでこのWhileが必須
		while (paramFadingPanel != null && paramFadingPanel.isFading)
		{
			yield return null;
		}
		// From here every input call is ignored; the Start values are applied and rendered before
		// the first wait.
		mIsApproachingView = true;
		mViewCenter = paramViewCenterStart;
		mRotationAngles = paramRotationAnglesStart;
		mViewDistance = paramViewDistanceStart;
		_UpdateView ();
		yield return null;
		while (true)
		{
			// paramApproachViewStartDelayはApproach(近づく)のスタートまでの遅延時間ということになる
			float lApproachViewStartTimer = paramApproachViewStartDelay;
			// The start delay is counted down in frame time before every approach, including
			// repeats.
			while (lApproachViewStartTimer > 0)
			{
				lApproachViewStartTimer -= Time.deltaTime;
				yield return null;
			}
			float lApproachViewLerpTimer = paramApproachViewLerpDelay;
			while (lApproachViewLerpTimer > 0)
			{
				float lApproachViewLerp;
				// Approach線形補間のtを指定秒数で100%に近くする
				if (paramApproachViewLerpDelay > 0)
				{
					// t grows from 0 as the timer runs down and stays below 1 inside the loop;
					// with a delay of 3 and 1 second left it is 1 − 1/3 ≈ 0.667 before
					// Util.SinSlope reshapes it.
					float lApproachFactor = 1.0f - (lApproachViewLerpTimer / paramApproachViewLerpDelay);
					if (lApproachFactor < 1.0f)
					{
						lApproachViewLerp = Util.SinSlope (lApproachFactor);
					}
					else
					{
						lApproachViewLerp = 1.0f;
					}
				}
				else
				{
					lApproachViewLerp = 1.0f;
				}
				// Approach線形補間
				// 始点の座標と終点の座標を指定秒数をかけて補間していく
				mViewCenter = Util.Lerp (paramViewCenterStart, paramViewCenterEnd, lApproachViewLerp);
				mRotationAngles = Util.Lerp (paramRotationAnglesStart, paramRotationAnglesEnd, lApproachViewLerp);
				mViewDistance = Util.Lerp (paramViewDistanceStart, paramViewDistanceEnd, lApproachViewLerp);
				// The offset follows the center only when nothing is followed.
				if (mViewObject == null)
				{
					mCenterOffset = mViewCenter;
				}
				// Yを中心に近づいていく場合にXも補正入れる
				float lSidePitchFactor = Mathf.Abs (Mathf.Sin (Mathf.Abs (mRotationAngles.y) * Mathf.Deg2Rad));
				mRotationAngles.x += paramRotationSidePitch * lSidePitchFactor;
				mViewDistance -= paramRotationSideApproach * lSidePitchFactor;
				_UpdateView ();
				lApproachViewLerpTimer -= Time.deltaTime;
				yield return null;
			}
			// 交互に始点と終点を切り替える
			if (paramApproachViewSwing)
			{
				// Swinging swaps the Start and End inspector fields themselves, so their values
				// change while the scene runs.
				Vector3 lTempVector = paramViewCenterStart;
				paramViewCenterStart = paramViewCenterEnd;
				paramViewCenterEnd = lTempVector;
				lTempVector = paramRotationAnglesStart;
				paramRotationAnglesStart = paramRotationAnglesEnd;
				paramRotationAnglesEnd = lTempVector;
				if (paramCycleRotationY)
				{
					// With cycling on, the new Start yaw is wrapped below 360 and the End yaw is
					// raised by 360 if it is below Start, so yaw sweeps upward: Start 350 and End
					// 10 become 350 to 370.
					if (paramRotationAnglesStart.y > 360.0f)
					{
						paramRotationAnglesStart.y -= (int)(paramRotationAnglesStart.y / 360.0f) * 360.0f;
					}
					if (paramRotationAnglesStart.y > paramRotationAnglesEnd.y)
					{
						paramRotationAnglesEnd.y += 360.0f;
					}
				}
				float lTempValue = paramViewDistanceStart;
				paramViewDistanceStart = paramViewDistanceEnd;
				paramViewDistanceEnd = lTempValue;
			}
			else
			{
				// Only a non-swinging approach reaches the final snap below.
				break;
			}
		}
		// The exact End values are applied and one frame passes, then input is re-enabled and
		// SlopeScript is told the view has stopped.
		mViewCenter = paramViewCenterEnd;
		mRotationAngles = paramRotationAnglesEnd;
		mViewDistance = paramViewDistanceEnd;
		if (mViewObject == null)
		{
			mCenterOffset = mViewCenter;
		}
		_UpdateView ();
		yield return null;
		mIsApproachingView = false;
		if (paramSlopeScript != null)
		{
			paramSlopeScript.OnViewChangeStop ();
			if (paramHideSkyObjectsAtTheEnd)
			{
				// Passes false, since this line runs only when hiding is on.
				paramSlopeScript.ShowSkyObjects (!paramHideSkyObjectsAtTheEnd);
			}
		}
	}

	private void _UpdateShake ()
	{
		if (mShakeTimer <= 0)
		{
			return;
		}
		_UpdateView ();
		mShakeTimer -= Time.deltaTime;
		if (mShakeTimer > 0)
		{
			float lShakeFactor = mShakeTimer / mShakeDuration;
			lShakeFactor *= lShakeFactor;
			lShakeFactor *= lShakeFactor;
			lShakeFactor *= lShakeFactor;
			float lShakeFreq = lShakeFactor * mShakeFrequency;
			// The phase step uses the same eighth-power decay: frequency 10, factor 1 and a 0.02 s
			// frame advance each phase by 10 × 360 × 0.02 = 72 degrees.
			float lShakeStep = lShakeFreq * 360.0f * Time.deltaTime;
			mShakeSinAngles.x += lShakeStep;
			mShakeSinAngles.y += lShakeStep;
			mShakeSinAngles.z += lShakeStep;
		}
		else
		{
			// Clamping to 0 stops Update from calling this.
			mShakeTimer = 0.0f;
		}
	}
}
