/*
 * An enemy guri that moves away from its spawn line until it reaches the slope's touch line, then
 * turns back and ends its update once it returns past its spawn z. On turning back, or on running
 * into a released Mejoo item, it takes a Mejoo with it. Being hit or blown releases the Mejoo, and
 * an enemy destroyed while still holding one destroys that Mejoo too. When hit by dung it scores
 * through the play control and may spawn a bonus item for its note event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EnemyGuriUnitScript : GuriUnitScript
{
	public UnitAction paramComebackAction;
	public float paramComebackSpeed = 2.0f;

	protected LinkedListNode<EnemyGuriUnitScript> mSearchListNode;
	private float mSpawnLineZ;

	private MejooItemUnitScript mMejooItemUnitScript = null;

	float mBombCountUpCorrection;

	public float aBombCountUpCorrection
	{get{return mBombCountUpCorrection;}}

	/// <summary>
	/// Rank score is added only when the bomb count-up correction read from the play events at init
	/// is positive.
	/// </summary>
	public bool aAddRankScore
	{get{return 0 < mBombCountUpCorrection;}}


	protected override void OnUnitInit()
	{
		mMejooItemUnitScript = null;

		base.OnUnitInit();

		// The node is created once per instance and reused on later inits; OnUnitDestroy unlinks
		// it.
		if (mSearchListNode == null)
		{
			mSearchListNode = new LinkedListNode<EnemyGuriUnitScript>(this);
		}
		mSlopeScript.AddEnemyGuriUnitSearchList(mSearchListNode);

		mSpawnLineZ = aPosition.z;

		mBombCountUpCorrection = mPlayEventList.aBombCountUpCorrection;
	}


	protected override bool OnUnitUpdate()
	{
		if (!base.OnUnitUpdate())	{return false;}


		switch (mState)
		{
		case UnitState.Spawn:
			if (aPosition.z >= mSlopeScript.aTouchLineZ)
			{
				SetComebackState(paramComebackAction);
			}
			break;

		case UnitState.Comeback:
			if (aPosition.z <= mSpawnLineZ)
			{
				return false;
			}
			break;
		}


		if (mIsSticking)
		{
			UpdateSticking();
		}
		else if (mIsBouncing)
		{
			if (!UpdateBouncing())	{return false;}
		}
		else
		{
			CheckDungCollision(true);
		}


		// Only a unit in Spawn or Comeback that is not sticking or bouncing and holds nothing
		// picks up a released Mejoo; the Count check guarantees First is non-null for the
		// do-while.
		if ((0 < mSlopeScript.aReleasedMejooItemUnitScriptList.Count) && (!mIsSticking) && (!mIsBouncing) && ((mState == UnitState.Spawn) || (mState == UnitState.Comeback)))
		{
			if (mMejooItemUnitScript == null)
			{
				var node = mSlopeScript.aReleasedMejooItemUnitScriptList.First;
				do
				{
					var deltaPosition = aPosition - node.Value.aPosition;
					// This is a box test on each axis against the summed radii: radii 0.5 and 0.3
					// give 0.8, so a delta of (0.6, 0.1, -0.7) captures.
					float collisionRadius = mCollisionRadius + node.Value.aCollisionRadius;
					if ((Mathf.Abs(deltaPosition.x) <= collisionRadius) && (Mathf.Abs(deltaPosition.y) <= collisionRadius) && (Mathf.Abs(deltaPosition.z) <= collisionRadius))
					{
						mMejooItemUnitScript = node.Value;
						// SetCaptured removes the Mejoo from the released list, so the loop breaks
						// immediately rather than continuing over a changed list.
						node.Value.SetCaptured(this);
						if (mState != UnitState.Comeback)
						{
							// SetComebackState calls CaptureMejoo, which returns at once because a
							// Mejoo is already held.
							SetComebackState(paramComebackAction);
						}
						break;
					}
					node = node.Next;
				}
				while (node != null);
			}
		}


		return true;
	}


	protected override void OnUnitDestroy()
	{
		if (mMejooItemUnitScript != null)
		{
			mMejooItemUnitScript.Destroy();
			mMejooItemUnitScript = null;
		}

		if (mSearchListNode.List != null)
		{
			mSearchListNode.List.Remove(mSearchListNode);
		}

		base.OnUnitDestroy();
	}


	public override void SetComebackState(UnitAction pComebackAction)
	{
		base.SetComebackState(pComebackAction);
		CaptureMejoo();
		SetMoveParam(paramComebackSpeed, 180);
	}


	public override void Collide(Vector3 pCollisionPoint, Vector3 pCollisionVector, DungUnitScript pDungUnitScript)
	{
		if (mUnitSpawnNotePlayEvent != null)
		{
			if (mSlopeScript.aPlayControlScript != null)
			{
				mSlopeScript.aPlayControlScript.AddScore
				(
					mPlayEventList,
					mUnitSpawnNotePlayEvent.aUnitPoint,
					pDungUnitScript,
					aPosition,
					mBombCountUpCorrection,
					aAddRankScore,
					true
				);
			}
			else
			{
				pDungUnitScript.aComboDungUnitScript.aComboCount++;
			}
			// Because && stops early, the spawn count is decremented only when the correction is
			// positive; the bonus spawns once that count reaches zero and the note event is no
			// longer playing.
			if ((0 < mBombCountUpCorrection) && (mUnitSpawnNotePlayEvent.DecreaseUnitSpawnCount() <= 0) && (!mUnitSpawnNotePlayEvent.aPlaying))
			{
				int bonusItemUnitId;
				if (mUnitSpawnInfo != null && 0 <= mUnitSpawnInfo.aBonusItemUnitId) {
					// 個別指定があったらそちらを優先するよ
					bonusItemUnitId = mUnitSpawnInfo.aBonusItemUnitId;
				} else {
					// With no per-spawn override, the combo count of the dung's combo owner picks
					// the bonus grade, and that grade picks the item id.
					int comboCount =
						pDungUnitScript.aComboDungUnitScript != null
						? pDungUnitScript.aComboDungUnitScript.aComboCount
						: 0
						;
					int bonusGrade = mSlopeScript.aPlayData.FindBonusItemGrade(comboCount);
					bonusItemUnitId = mSlopeScript.GetBonusItemUnitId(bonusGrade);
				}

				mSlopeScript.SpawnBonusItem
				(
					mPlayEventList,
					bonusItemUnitId,
					aPosition,
					mUnitSpawnNotePlayEvent
				);
			}
		}

		pDungUnitScript.aCushionSide = -1;
		ReleaseMejoo();

		base.Collide(pCollisionPoint, pCollisionVector, pDungUnitScript);
	}


	public override void Blow(Vector3 pBlowPoint, Vector3 pBlowVector)
	{
		ReleaseMejoo();

		base.Blow(pBlowPoint, pBlowVector);
	}


	public void CaptureMejoo()
	{
		if (mMejooItemUnitScript != null)	{return;}
		if (mSlopeScript.aMejooItemUnitScripts == null)	{return;}


		// Units with x >= 0 take the first free Mejoo from the array start, and units on the
		// negative side take the last free one, scanning from the end.
		if (0 <= aPosition.x)
		{
			for (int i = 0; i < mSlopeScript.aMejooItemUnitScripts.Length; i++)
			{
				if ((mSlopeScript.aMejooItemUnitScripts[i] != null) && (!mSlopeScript.aMejooItemUnitScripts[i].aCaptured))
				{
					mMejooItemUnitScript = mSlopeScript.aMejooItemUnitScripts[i];
					break;
				}
			}
		}
		else
		{
			for (int i = (mSlopeScript.aMejooItemUnitScripts.Length - 1); 0 <= i; i--)
			{
				if ((mSlopeScript.aMejooItemUnitScripts[i] != null) && (!mSlopeScript.aMejooItemUnitScripts[i].aCaptured))
				{
					mMejooItemUnitScript = mSlopeScript.aMejooItemUnitScripts[i];
					break;
				}
			}
		}

		if (mMejooItemUnitScript != null)
		{
			mMejooItemUnitScript.SetCaptured(this);
		}
	}


	public void ReleaseMejoo()
	{
		if (mMejooItemUnitScript != null)
		{
			mMejooItemUnitScript.SetReleased();
			mMejooItemUnitScript = null;
		}
	}
}
