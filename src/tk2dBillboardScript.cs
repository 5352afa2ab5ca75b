/*
 * Shows a resource as a camera-facing animated sprite whose clip depends on the angle between the
 * camera and the object. Awake caches the camera and sprite transforms, and Start picks the start
 * action and shows the sprite. A coroutine then turns the sprite toward the camera each frame and
 * asks tk2dBillboardLib for the matching direction clip, switching clips without restarting them.
 * A static switch stops that per-frame work for every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tk2dBillboardScript : ObjectScript
{
	public tk2dAnimatedSprite paramAnimatedSprite;
	
	public tk2dBillboardLib paramBillboardLib;
	
	public Camera paramCamera;


	public int paramStartActionId;


    /// <summary>
    /// Optional transform whose position and yaw stand for the object; when null, this object's own
    /// transform is used.
    /// </summary>
    private Transform mObjectTransform;

	private Transform mCameraTransform;

    private Transform mSpriteTransform;

    /// <summary>
    /// Shared by all instances; set through UpdateCamera.
    /// </summary>
    private static bool sUpdateCamera = true;

    private tk2dBillboardLib.DirectionClip mCurrentDirectionClip;

	/// <summary>
	/// Last computed view angle, so a change of action picks the clip for the current view; it is 0
	/// before the first update.
	/// </summary>
	private float mDirectionOffsetY;

    public override Color aColor
    {
        get
        {
            return paramAnimatedSprite.color;
        }
 
        set
        {
            paramAnimatedSprite.color = value;
        }
    }

    public Transform aObjectTransform
    {
        get
        {
            return mObjectTransform;
        }

        set
        {
            mObjectTransform = value;
        }
    }

    void Awake()
    {
		if(paramAnimatedSprite == null)
		{
			Debug.LogError("paramAnimatedSprite is empty - " + gameObject);
		}

        if(paramBillboardLib == null)
        {
            Debug.LogError("paramBillboardLib is empty - " + gameObject);
        }

		// Falls back to the main camera when none is assigned.
		if(paramCamera != null)
		{
			mCameraTransform = paramCamera.transform;
		}
		else
		{
			mCameraTransform = Camera.main.transform;
		}
        
		mSpriteTransform = paramAnimatedSprite.transform;
    }
    
    void Start()
    {
		paramBillboardLib.Load();

        mActionNum = paramBillboardLib.paramActionClips.Length;

		// Keeps an action set before Start; only an unset index of -1 gets paramStartActionId.
		if(aActionIndex < 0)
		{
			aActionIndex = paramStartActionId;
		}

		_SetVisible(true);

        if(sUpdateCamera == true)
        {
            StartCoroutine("_UpdateCamera");
        }
    }

    public void StartAnimation()
    {
        // Resume and Pause apply only once a clip has been played.
        if(mCurrentDirectionClip != null)
        {
            paramAnimatedSprite.Resume();
        }

        StartCoroutine("_UpdateCamera");
    }

    public void StopAnimation()
    {
        if(mCurrentDirectionClip != null)
        {
            paramAnimatedSprite.Pause();
        }

        StopCoroutine("_UpdateCamera");
    }

    public override void MoveTo(Transform pTransform)
    {
        // With a separate object transform, that object is moved instead of this one.
        if(mObjectTransform != null)
        {
            mObjectTransform.position = pTransform.position;
            mObjectTransform.rotation = pTransform.rotation;
        }
        else
        {
            transform.position = pTransform.position;
            transform.rotation = pTransform.rotation;
        }
    }

    public override void MoveTo(Vector3 pPosition, Quaternion pRotation)
    {
        if(mObjectTransform != null)
        {
			Debug.Log("(mObjectTransform != null)");

            mObjectTransform.position = pPosition;
            mObjectTransform.rotation = pRotation;
        }
        else
        {
            transform.position = pPosition;
            transform.rotation = pRotation;
        }
    }

    /// <summary>
    /// Affects every instance. When false, Start does not launch the coroutine and running
    /// coroutines end after their next update; StartAnimation still launches one.
    /// </summary>
    public static void UpdateCamera(bool pUpdateCamera)
    {
        sUpdateCamera = pUpdateCamera;
    }

	private IEnumerator _UpdateCamera()
	{
		Transform lTransform = transform;

		while(true)
		{
			/// execpt when only box
			if(mCurrentDirectionClip != null)
			{
				/// sprite rotation y = -15 => z = 15
				mSpriteTransform.rotation = mCameraTransform.rotation;
				
				Vector3 lSpriteRotationEulerAngle = mCameraTransform.rotation.eulerAngles;

				// Only roll gets the offset here; the y offset shifts the direction choice below
				// instead.
				lSpriteRotationEulerAngle.z = lSpriteRotationEulerAngle.z + mRotationOffsetAngles.z;

				mSpriteTransform.rotation = Quaternion.Euler(lSpriteRotationEulerAngle);

				Vector3 lObjectRotationEulerAngle;
				
				if(mObjectTransform != null)
				{
					lObjectRotationEulerAngle = mObjectTransform.rotation.eulerAngles;
				}
				else
				{
					lObjectRotationEulerAngle = lTransform.rotation.eulerAngles;
				}

				// Example: camera yaw 90, object yaw 60 and no offset give 30, which the library
				// maps to a clip.
				mDirectionOffsetY = lSpriteRotationEulerAngle.y - lObjectRotationEulerAngle.y + mRotationOffsetAngles.y;
				
				tk2dBillboardLib.DirectionClip lNewDirectionClip = paramBillboardLib.GetDirectionClip(mActionIndex, mDirectionOffsetY);

				if(mCurrentDirectionClip != lNewDirectionClip)
				{
					// Passing the current clip time keeps the animation in step when the viewing
					// direction changes.
					_SetDirectionClip(lNewDirectionClip, paramAnimatedSprite.ClipTimeSeconds);
				}
			
				// With updates off, the loop stops after this single adjustment; while no clip is
				// set it keeps waiting.
				if(sUpdateCamera == false)
				{
					break;
				}
			}

			yield return null;
		}
	}

    protected override void _SetAction(int pActionIndex)
    {
        mActionIndex = pActionIndex;

        // A new action restarts from time 0, unlike a direction change.
        _SetDirectionClip(paramBillboardLib.GetDirectionClip(pActionIndex, mDirectionOffsetY), 0f);
    }

    protected override void _SetVisible(bool pVisible)
    {
        mVisible = pVisible;

        if(pVisible == true)
        {
            StartAnimation();
        }
        else
        {
            StopAnimation();
        }
    }

	private void _SetDirectionClip(tk2dBillboardLib.DirectionClip pDirectionClip, float pClipStartTime)
    {
        mCurrentDirectionClip = pDirectionClip;

        // The x scale is negated only when its sign disagrees with mFlip, so repeated calls do not
        // toggle it; a zero x scale is left alone.
        if(pDirectionClip.mFlip == true && mSpriteTransform.localScale.x > 0 ||
		   pDirectionClip.mFlip == false && mSpriteTransform.localScale.x < 0)
        {
            Vector3 lScale = mSpriteTransform.localScale;

            lScale.x = -lScale.x;

            mSpriteTransform.localScale = lScale;
        }

        paramAnimatedSprite.Play(pDirectionClip.mClipId, pClipStartTime);
    }
}
