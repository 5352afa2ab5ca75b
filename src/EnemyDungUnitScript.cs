using UnityEngine;

#if UNITY_EDITOR || DEVELOPMENT_BUILD
#endif

public class EnemyDungUnitScript : DungUnitScript
{	
	private float mComebackLineZ = 0.0f;

	#region UNIT MESSAGE
	
	protected override void OnUnitInit()
	{
		base.OnUnitInit();
		mComebackLineZ = mSlopeScript.aTouchLineZ + mCollisionRadius;
	}
	
	protected override bool OnUnitUpdate()
	{
		if (!base.OnUnitUpdate())
		{
			return false;
		}
		
		switch (mState)
		{
		case UnitState.Spawn:
			DungUnitScript lDungUnitScript = mSlopeScript.aReadyToRollDungUnitScript;
			if (lDungUnitScript != null &&
				lDungUnitScript.aState != UnitState.Physics &&
				CheckDungCollision(lDungUnitScript))
			{
				ResetRolling(lDungUnitScript);

				Vector3 lBlowforce = new Vector3(0.0f, 0.0f, -1.1f);
				mSlopeScript.RollDungUnit(lDungUnitScript, lDungUnitScript.aPosition, lBlowforce, false, true);
			}
			else if (this.aPosition.z >= mComebackLineZ)
			{
				if (mRollingGuriUnitScript != null)
				{
					ComebackRollingUnit();
				}				
				return false;
			}
			break;
		}
		
		return true;
	}
	
	#endregion
}
