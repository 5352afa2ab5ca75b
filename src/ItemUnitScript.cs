using UnityEngine;

#if UNITY_EDITOR || DEVELOPMENT_BUILD
#endif

public class ItemUnitScript : ObjectUnitScript
{
	public UnitAction paramCapturingAction = UnitAction.None;
	public UnitAction paramReleaseAction = UnitAction.None;
	public float paramCapturingSpeed = 2.0f;
	public Vector3 paramCaptureingPositionOffset = Vector3.zero;
	public float paramReleaseSpeed = 2.0f;
	
	protected bool mCaptured = false;
	protected UnitScript mCapturingUnitScript = null;
	protected Vector3 mCaptureingPositionOffset = Vector3.zero;
	protected Vector3 mReleasePosition = Vector3.zero;
	
	public bool aCaptured { get { return mCaptured; } }
	public UnitScript aCapturingUnitScript { get { return mCapturingUnitScript; } }
	public Vector3 aReleasePosition { get { return mReleasePosition; } set { mReleasePosition = value; } }

	#region UNIT MESSAGE

	protected override void OnUnitInit()
	{
		mCaptured = false;
		base.OnUnitInit();
		mReleasePosition = aPosition;
	}

	protected override bool OnUnitUpdate()
	{		
		if (!base.OnUnitUpdate())
		{
			return false;
		}
		
		if (mCaptured)
		{
			if (mCapturingUnitScript != null)
			{
				Vector3 lPosition = mCapturingUnitScript.aPosition + paramCaptureingPositionOffset;
				MoveToPosition(lPosition, paramCapturingSpeed);
			}
			else if (MoveToPosition(mReleasePosition, paramReleaseSpeed))
			{
				ResetCapture();
			}
		}
		
		return true;
	}

	#endregion
	
	public virtual void SetCaptured(UnitScript pCapturingUnitScript)
	{
		SetStopState(paramCapturingAction);
		mCaptured = true;
		mCapturingUnitScript = pCapturingUnitScript;
	}
	
	public virtual void SetReleased()
	{
		SetComebackState(paramReleaseAction);
		mCapturingUnitScript = null;
	}
	
	public void ResetCapture()
	{
		mCaptured = false;
		SetSpawnState(paramSpawnAction);
	}

}
