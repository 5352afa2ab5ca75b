/*
 * Runs the boss unit on the slope. While it is in Spawn and its z has reached paramBossLineZ, it
 * is held on that line; after paramBossMoveDelay seconds there it stops and patrols inside the
 * move range every frame. OnUnitInit registers the boss with the slope and, if one exists, with
 * the play control script, whose HP bar takes AddExplosionDamage. ShowDamageEffect and ShowDie are
 * coroutines that animate the boss visuals against the local position captured at init. ShowDie
 * ends the patrol, clears the enemy guri units, plays the explosion and fall sequence and then
 * requests the ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossUnitScript : DungUnitScript
{
    /// <summary>
    /// The numeric values 0, 1 and 2 index paramDamageJumpHeights and paramDamageJumpDelays, so the
    /// enum order must match those arrays.
    /// </summary>
    public enum DamageType
    {
        Small,
        Normal,
        Clean
    }

	public float paramBossLineZ = -15.0f;
	public float paramBossMoveRangeMinX = -2.0f;
	public float paramBossMoveRangeMaxX = 2.0f;
	/// <summary>
	/// When min and max are equal, as with the default Z range of -14 to -14, _UpdateMove skips
	/// that axis entirely.
	/// </summary>
	public float paramBossMoveRangeMinZ = -14.0f;
	public float paramBossMoveRangeMaxZ = -14.0f;
	public float paramBossMoveDelay = 3.0f;
	public Transform paramBossObjectTransform = null;
    /// <summary>
    /// With the defaults, Small has height 0 and so never jumps, Normal rises 0.25 over 0.5 s, and
    /// Clean rises 1.0 over 1.0 s.
    /// </summary>
    public float[] paramDamageJumpHeights  = new float[]{0.0f, 0.25f, 1.0f};
    public float[] paramDamageJumpDelays = new float[]{0.0f, 0.5f, 1.0f};
	public Transform paramLiveBossTransform = null;
	public Transform paramDeadBossTransform = null;
	public tk2dSprite paramNormalHitSprite = null;
	public tk2dSprite paramCleanHitSprite = null;	
	public float paramBossDieDelay = 2.0f;
	public int paramExplosionCount = 10;	
	public float paramBossObjectDownY = 0.1f;
	public float paramExplosionDelay = 0.25f;
	public float paramExplosionOffsetRadius = 1.0f;
	public Vector3 paramExplosionOffset = new Vector3(0.0f, 0.5f, 1.0f);
	public float paramEnemyGuriBlowDelay = 0.05f;
	public float paramBossBlowScale = 2.0f;
	public float paramEndingDelay = 2.0f;
	
	/// <summary>
	/// Sign is the current direction; _UpdateMove flips it at each range edge, so the boss bounces
	/// back and forth.
	/// </summary>
	private float mBossSpeedX = 1.0f;
	private float mBossSpeedZ = 0.5f;
	private bool mIsMoveBoss = false;
	/// <summary>
	/// Counts only the frames spent on the boss line during Spawn, and is reset to zero in
	/// OnUnitInit.
	/// </summary>
	private float mBossMoveTimer = 0.0f;
	private BossHPBar mBossHPBar = null;
	private Transform mCameraTransform = null;	
	/// <summary>
	/// Rest position of the boss object, captured once at init; every damage jump starts from it
	/// and returns to it.
	/// </summary>
	private Vector3 mBossObjectLocalPosition = Vector3.zero;

	#region UNIT MESSAGE

	protected override void OnUnitInit()
	{
		if (paramBossObjectTransform == null)
		{
			Debug.LogError("paramBossObjectTransform is empty - " + this.gameObject);
		}
		if (paramLiveBossTransform == null)
		{
			Debug.LogError("paramLiveBossTransform is empty - " + this.gameObject);
		}
		if (paramDeadBossTransform == null)
		{
			Debug.LogError("paramDeadBossTransform is empty - " + this.gameObject);
		}
        if (paramNormalHitSprite == null)
        {
            Debug.LogError("paramNormalHitSprite is empty - " + this.gameObject);
        }
        if (paramCleanHitSprite == null)
        {
            Debug.LogError("paramCleanHitSprite is empty - " + this.gameObject);
        }

		// The live visual is shown and the dead visual and both hit sprites are hidden, so a
		// reused boss starts clean.
		paramLiveBossTransform.gameObject.SetActive(true);
		paramDeadBossTransform.gameObject.SetActive(false);
        paramNormalHitSprite.gameObject.SetActive(false);
        paramCleanHitSprite.gameObject.SetActive(false);

		mIsMoveBoss = true;
		mBossMoveTimer = 0.0f;

		mBossObjectLocalPosition = paramBossObjectTransform.localPosition;
		
		base.OnUnitInit();

		// base.OnUnitInit runs before this step so the slope reference is ready when the boss
		// registers itself.
		mSlopeScript.aBossUnitScript = this;
		if (mSlopeScript.aPlayControlScript != null)
		{
			mSlopeScript.aPlayControlScript.SetBossMode(this);
			mBossHPBar = mSlopeScript.aPlayControlScript.paramBossHPBar;
		}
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
			// Once the boss reaches or passes the line, its z is clamped back to the line each
			// frame while the delay timer runs.
			if (this.aPosition.z >= paramBossLineZ)
			{
				this.aPosition = new Vector3(this.aPosition.x, this.aPosition.y, paramBossLineZ);
				mBossMoveTimer += Time.deltaTime;
				if (mBossMoveTimer >= paramBossMoveDelay)
				{
					// After the default 3 s on the line, the boss stops with the Push action; from
					// then on the Stop branch patrols.
					ResetRolling(null);
					SetStopState(UnitAction.Push);
				}
			}
			break;
		case UnitState.Stop:
			if (mIsMoveBoss)
			{
				_UpdateMove();
			}
			break;
		}

		return true;
	}
	
	/// <summary>
	/// Empty override, so the boss never switches to Physics and never turns on rigidbody gravity
	/// through this call.
	/// </summary>
	public override void SetPhysicsState(UnitAction pPhysicsAction)
	{
	}

	#endregion
	
	public void AddExplosionDamage(Vector3 pExplosionPosition, float pBlowRadius)
	{
		if (mBossHPBar != null)
		{
			mBossHPBar.AddExplosionDamage(pExplosionPosition, pBlowRadius);
		}
	}
	
	/// <summary>
	/// Shows the hit sprite for the damage type (Small has none) for the whole jump, then hides it.
	/// </summary>
	public IEnumerator ShowDamageEffect(DamageType pDamageType)
	{
        tk2dSprite lSprite = null;
		switch (pDamageType)
		{
		case DamageType.Small:
			break;
        case DamageType.Normal:
            lSprite = paramNormalHitSprite;
			break;
        case DamageType.Clean:
            lSprite = paramCleanHitSprite;
            break;
		}
		if (lSprite != null)
		{
			lSprite.gameObject.SetActive(true);
		}

        float lDamageJumpHeight = paramDamageJumpHeights[(int)pDamageType];
        float lDamageJumpDelay = paramDamageJumpDelays[(int)pDamageType];
        if (lDamageJumpHeight > 0.0f)
        {
            // The timer starts at one frame's delta, not zero, so the first frame already shows
            // some lift.
            float lDamageJumpTimer = Time.deltaTime;
            while (lDamageJumpTimer < lDamageJumpDelay)
            {
                float lLerpFactor = lDamageJumpTimer / lDamageJumpDelay;
                float lLerpXFactor = lLerpFactor * 2.0f - 1.0f;
                // Parabola over the jump: at t=0.25 x=-0.5 so y=0.75, and at t=0.5 y=1 (the peak).
                // For Normal, 0.75×0.25 lifts the object 0.1875.
                float lLerpYFactor = -lLerpXFactor * lLerpXFactor + 1.0f;
                float lJumpY = lLerpYFactor * lDamageJumpHeight;
                Vector3 lJumpPosition = mBossObjectLocalPosition;
                lJumpPosition.y += lJumpY;
                paramBossObjectTransform.localPosition = lJumpPosition;

                lDamageJumpTimer += Time.deltaTime;
                yield return null;
            }
            // Snaps back exactly, because the loop exits before reaching t=1 and would otherwise
            // leave a small offset.
            paramBossObjectTransform.localPosition = mBossObjectLocalPosition;
        }

        if (lSprite != null)
        {
            lSprite.gameObject.SetActive(false);
        }
	}

	public IEnumerator ShowDie()
	{
		BGMScript.PauseMusic(true);
		// Patrol stops first, so the Stop branch no longer moves the boss while it dies.
		mIsMoveBoss = false;
		paramLiveBossTransform.gameObject.SetActive(false);
		paramDeadBossTransform.gameObject.SetActive(true);
		if (mSlopeScript.aPlayControlScript != null)
		{
			mSlopeScript.aPlayControlScript.SetBossModeClear();
		}

		// The next node is read before SetStopState so the walk continues even if the unit leaves
		// the list.
		LinkedListNode<EnemyGuriUnitScript> lEnemyGuriNode = mSlopeScript.GetEnemyGuriUnitSearchList().First;
		while (lEnemyGuriNode != null)
		{
			EnemyGuriUnitScript lEnemyGuri = lEnemyGuriNode.Value;
			lEnemyGuriNode = lEnemyGuriNode.Next;
			lEnemyGuri.SetStopState(UnitAction.Die);
		}
		yield return new WaitForSeconds(paramBossDieDelay);

		for (int iExplosion = 0; iExplosion < paramExplosionCount; iExplosion++)
		{
			// Random direction on a horizontal circle of paramExplosionOffsetRadius, then shifted
			// by paramExplosionOffset; with the defaults each blast lands 1 unit from (0, 0.5, 1)
			// around the boss.
			Vector3 lExplosionOffset = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f) * new Vector3(paramExplosionOffsetRadius, 0.0f, 0.0f);
			lExplosionOffset += paramExplosionOffset;
            if (paramExplosionParticles[0] != null)
            {
                mSlopeScript.InstantiateParticle(paramExplosionParticles[0], aPosition + lExplosionOffset);
            }
            if (paramExplosionParticles[1] != null)
            {
                mSlopeScript.InstantiateParticle(paramExplosionParticles[1], aPosition + lExplosionOffset);
            }
            // Each blast sinks the boss object by paramBossObjectDownY; with the defaults 10
            // blasts lower it 1.0 over 2.5 s.
            Vector3 lBossObjectPosition = paramBossObjectTransform.position;
            lBossObjectPosition.y -= paramBossObjectDownY;
			paramBossObjectTransform.position = lBossObjectPosition;

			yield return new WaitForSeconds(paramExplosionDelay);
		}

		lEnemyGuriNode = mSlopeScript.GetEnemyGuriUnitSearchList().First;
		while (lEnemyGuriNode != null)
		{
			EnemyGuriUnitScript lEnemyGuri = lEnemyGuriNode.Value;
			lEnemyGuriNode = lEnemyGuriNode.Next;
			lEnemyGuri.Blow(lEnemyGuri.aPosition, Vector3.up);
		}

		// The vector is purely vertical. Its y is replaced by a random force between the slope's
		// min and max bounce forces, both scaled by paramBossBlowScale.
		Vector3 lBounceVector = Vector3.up * mSlopeScript.paramGuriBounceScale * paramBossBlowScale;
		lBounceVector.y = Random.Range(mSlopeScript.paramGuriBounceForceMin * paramBossBlowScale, mSlopeScript.paramGuriBounceForceMax * paramBossBlowScale);
		// Simple ballistic fall: the dead body moves by the velocity, gravity is added to the
		// velocity, and the loop ends once the body drops below the slope height at its position.
		while (true)
		{
			Vector3 lMoveVector = lBounceVector * Time.deltaTime;
			paramDeadBossTransform.localPosition += lMoveVector;
			
			lBounceVector.y += mSlopeScript.paramGuriGravity * Time.deltaTime;

			float lSlopeHeight = mSlopeScript.GetSlopeHeight(paramDeadBossTransform.position);
			if (paramDeadBossTransform.position.y < lSlopeHeight)
			{
				break;
			}
			
			yield return null;
		}

		PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.HappyEnding);
		
		yield return new WaitForSeconds(paramEndingDelay);

		if (mSlopeScript.aPlayControlScript != null)
		{
			mSlopeScript.aPlayControlScript.GoToEnding();
		}
	}
	
	/// <summary>
	/// Moves each axis at its own speed and clamps it to the range, reversing direction at each
	/// edge. For example, at x=1.9 with speed 1 and a 0.2 s frame, x becomes 2.1, so it is clamped
	/// to 2 and the speed becomes -1.
	/// </summary>
	private void _UpdateMove()
	{
		Vector3 lPosition = this.aPosition;
		if (paramBossMoveRangeMinX < paramBossMoveRangeMaxX)
		{
			lPosition.x += mBossSpeedX * Time.deltaTime;
			if (mBossSpeedX > 0.0f)
			{
				if (lPosition.x > paramBossMoveRangeMaxX)
				{
					lPosition.x = paramBossMoveRangeMaxX;
					mBossSpeedX = -mBossSpeedX;
				}
			}
			else
			{
				if (lPosition.x < paramBossMoveRangeMinX)
				{
					lPosition.x = paramBossMoveRangeMinX;
					mBossSpeedX = -mBossSpeedX;
				}
			}
		}
		
		if (paramBossMoveRangeMinZ < paramBossMoveRangeMaxZ)
		{
			lPosition.z += mBossSpeedZ * Time.deltaTime;
			if (mBossSpeedZ > 0.0f)
			{
				if (lPosition.z > paramBossMoveRangeMaxZ)
				{
					lPosition.z = paramBossMoveRangeMaxZ;
					mBossSpeedZ = -mBossSpeedZ;
				}
			}
			else
			{
				if (lPosition.z < paramBossMoveRangeMinZ)
				{
					lPosition.z = paramBossMoveRangeMinZ;
					mBossSpeedZ = -mBossSpeedZ;
				}
			}
		}

		this.aPosition = lPosition;
	}	
}
