using UnityEngine;

#if UNITY_EDITOR || DEVELOPMENT_BUILD
#endif

public class ObjectUnitScript : UnitScript
{
	protected Vector3 mMoveVector = Vector3.zero;

	#region UNIT MESSAGE

	protected override void OnUnitInit()
	{
		mMoveVector = Vector3.zero;
		base.OnUnitInit();
	}

	protected override bool OnUnitUpdate()
	{		
		if (!base.OnUnitUpdate())
		{
			return false;
		}
		
		if (mSpeed > 0.0f)
		{
			aPosition += mMoveVector * mTempoDelta;
		}
		
		return true;
	}

	#endregion
	
	public override void SetStopState(UnitAction pStopAction)
	{
		base.SetStopState(pStopAction);
		mSpeed = 0.0f;
		mMoveVector = Vector3.zero;
	}
	
	public override void SetMoveParam(float pSpeed, float pDirectionY)
	{
		mSpeed = pSpeed;
		mDirectionY = pDirectionY;		
		aRotation = Quaternion.AngleAxis(mDirectionY + 180.0f, Vector3.up);

		if (mSpeed > 0.0f)
		{
			mMoveVector = aRotation * new Vector3(0.0f, 0.0f, -mSpeed);			
			mMoveVector.y =  mMoveVector.z * mSlopeScript.aSlopeRatio;
		}
		else
		{
			mMoveVector = Vector3.zero;
		}
	}
}
