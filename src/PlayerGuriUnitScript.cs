/*
 * A player guri that records its spawn z at init; in Comeback it moves at paramComebackSpeed, and
 * its update returns false once z is back at or beyond that spawn line.
 */
using UnityEngine;

public class PlayerGuriUnitScript : GuriUnitScript
{
	public UnitAction paramComebackAction;
	public float paramComebackSpeed = 2.0f;

	float mSpawnLineZ;

	protected override void OnUnitInit()
	{
		base.OnUnitInit();

		mSpawnLineZ = aPosition.z;
	}


	protected override bool OnUnitUpdate()
	{
		if (!base.OnUnitUpdate())	{return false;}


		switch (mState)
		{
		case UnitState.Comeback:
			if (aPosition.z >= mSpawnLineZ)
			{
				return false;
			}
			break;
		}


		return true;
	}


	protected override void OnUnitDestroy()
	{
		base.OnUnitDestroy();
	}


	public override void SetComebackState(UnitAction pComebackAction)
	{
		base.SetComebackState(pComebackAction);
		SetMoveParam(paramComebackSpeed, 0);
	}
}
