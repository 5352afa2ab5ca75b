/*
 * The player's dung ball. Init makes it non-collidable and its own combo owner, attaches a light
 * parented outside the ball, sets its start colour and starting scale, and links it into the
 * slope's player-dung search list. In Spawn it moves until its z reaches the ready line, then
 * stops there along with the rolling guri. In Stop it grows to full size over
 * paramScaleIncreaseDelay of tempo time while spinning and easing back, then sends the rolling
 * guri back. In Physics it leaves a particle trail and checks the FlyBall achievement.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlayerDungUnitScript : DungUnitScript
{
	public GameObject paramLightObjectPrefab;
	public float paramScaleIncrement = 0.6f;
	public float paramScaleIncreaseDelay = 4.0f;
	public float paramScalePush = 0.25f;
	public float paramScaleRotationSpeed = -180;
	public Vector3 paramLightOffset = new Vector3(0.0f, 1.5f, 1.0f);
	public UnityEngine.Color paramStartColor = new UnityEngine.Color(0.75f, 0.75f, 0.75f, 1.0f);
	public UnityEngine.Color paramPhysicsColor = UnityEngine.Color.white;
	public GameObject[] paramTrailParticles = new GameObject[2];
	public Vector3 paramTrailParticleOffset = new Vector3(0.0f, 1.0f, 0.0f);
	public const float		cTrailUpdateLength		= 1.0f;
	public const float		cSqrTrailUpdateLength	= cTrailUpdateLength * cTrailUpdateLength;

	float mStartScale;
	float mScaleIncrement;
	float mScaleIncreaseTimer;
	LinkedListNode<PlayerDungUnitScript> mPlayerDungSearchListNode;

	Transform mLightTransform;
	Light mLight;

	Material mMaterial;

	Vector3	mTrailPosition;


	protected override void OnUnitInit()
	{
		mScaleIncreaseTimer = 0.0f;

		base.OnUnitInit();

		mIsCollidable = false;
		mComboDungUnitScript = this;

		if (mLight == null)
		{
			_AttachLight();
		}
		mLight.color = mSlopeScript.aDungLightColor;
		mLightTransform.position = aPosition + paramLightOffset;
		EnableLight(mSlopeScript.aIsEnableDungLight);

		if (mObjectScript != null)
		{
			mObjectScript.aColor = paramStartColor;
		}
		else if (renderer != null)
		{
			mMaterial = renderer.material;
			mMaterial.color = paramStartColor;
		}

		mStartScale = mSpawnScale * PlayData.aStartingSizeScale;
		// For example, spawn scale 1, starting scale 0.5 and max scale 1 give a start of 0.5 and a
		// target of (1 + 0.6) * 1 = 1.6, so growth adds 1.1.
		mScaleIncrement = (mSpawnScale + paramScaleIncrement) * PlayData.aMaxSizeScale - mStartScale;
		mScaleIncreaseTimer = paramScaleIncreaseDelay;
		ChangeScale(mStartScale);

		if (mPlayerDungSearchListNode == null)
		{
			mPlayerDungSearchListNode = new LinkedListNode<PlayerDungUnitScript>(this);
		}
		mSlopeScript.AddPlayerDungUnitSearchList(mPlayerDungSearchListNode);
	}


	protected override bool OnUnitUpdate()
	{
		if (!base.OnUnitUpdate())	{return false;}


		switch (mState)
		{
		case UnitState.Spawn:
			if (aPosition.z <= mSlopeScript.aReadyLineZ)
			{
				// z is clamped to the ready line so a frame that overshoots does not leave the
				// ball past it.
				aPosition = new Vector3(aPosition.x, aPosition.y, mSlopeScript.aReadyLineZ);
				SetStopState(UnitAction.Move);
				if (mRollingGuriUnitScript != null)
				{
					mRollingGuriUnitScript.SetStopState(UnitAction.Push);
				}
				mScaleIncreaseTimer = paramScaleIncreaseDelay;
			}
			break;

		case UnitState.Stop:
			if (mScaleIncreaseTimer > 0.0f)
			{									
				// Growth runs on mTempoDelta; when the timer runs out it is clamped to 0, so t is
				// exactly 1, the ball ends at the full target scale and later frames skip this
				// block.
				mScaleIncreaseTimer -= mTempoDelta;
				if (mScaleIncreaseTimer <= 0.0f)
				{
					if (mRollingGuriUnitScript != null)
					{
						ComebackRollingUnit();
					}
					mScaleIncreaseTimer = 0.0f;
				}

				float t = 1.0f - (mScaleIncreaseTimer / paramScaleIncreaseDelay);

				// With a delay of 4 and 2 left, t = 0.5, and the example above gives 0.5 + 1.1 *
				// 0.5 = 1.05.
				float scale = mStartScale + mScaleIncrement * t;

				float rot;
				// The spin runs at full speed until the last tempo unit, then slows linearly to 0:
				// with 0.5 left it turns -90 degrees per unit about X.
				if (mScaleIncreaseTimer > 1.0f)
				{
					rot = paramScaleRotationSpeed;
				}
				else
				{
					rot = paramScaleRotationSpeed * mScaleIncreaseTimer;
				}
				float angle = rot * mTempoDelta;
				Quaternion q = Quaternion.Euler(angle, 0.0f, 0.0f);
				aRotation *= q;

				Vector3 pos = mTransform.position;
				// This moves z back by paramScalePush / delay per tempo unit, 0.0625 with the
				// defaults, so the ball eases back by about paramScalePush over the whole growth.
				pos.z -= (paramScalePush / paramScaleIncreaseDelay) * mTempoDelta;
				mTransform.position = pos;

				ChangeScale(scale);
			}
			break;

		case UnitState.Physics:
			// 飛んでいる間
			// パーティクル
			if (paramTrailParticles[(int)(mSlopeScript.aTimeZone)] != null)
			{
				Vector3	pos			= aPosition;
				Vector3	deltaPos		= pos - mTrailPosition;
				float	sqrDistance	= deltaPos.sqrMagnitude;
				// Particles are emitted only after the ball moves at least one unit: a move of 2.5
				// gives num = 3 and steps of about 0.83, placing particles at the old position and
				// two points along the way, and the next batch starts from the current position.
				if (sqrDistance >= cSqrTrailUpdateLength)
				{
					float	length	= Mathf.Sqrt(sqrDistance);
					int		num		= Mathf.CeilToInt(length / cTrailUpdateLength);
					Vector3	div		= deltaPos / num;

					Vector3	p		= mTrailPosition + paramTrailParticleOffset;
					for (int i = 0; i < num; i++)
					{
						mSlopeScript.InstantiateParticle(paramTrailParticles[(int)(mSlopeScript.aTimeZone)], p);
						p += div;
					}

					mTrailPosition	 = pos;
				}
			}


			// ミャァスシザー発生条件じりよ＼(*ﾟ∀ﾟ*)ノ
			if( mSlopeScript.paramPlayControlScript != null && mSlopeScript.paramPlayControlScript.aIsPlaying ) {
				// The achievement is submitted while play is running and the ball is outside the
				// side bounds, beyond paramUnitDestroyMinZ and still short of the touch line.
				bool isLeft		= ( aPosition.x < mSlopeScript.paramSideMinX);
				bool isRight	= ( aPosition.x > mSlopeScript.paramSideMaxX);
				bool isOut		= ( isLeft || isRight );
				if( isOut ) {
					bool isFly		= ( aPosition.z > mSlopeScript.paramUnitDestroyMinZ );
					if( isFly ) {
						bool isBeforeTouchLine	= ( aPosition.z < mSlopeScript.paramTouchLineZ );
						if( isBeforeTouchLine ) {
							PlayData.sInstance.aGooglePlayUgs.SubmitAchievement( PlayData.Achievement.FlyBall );
						}
					}
				}
			}
			break;
		}


		if (mLightTransform != null)
		{
			mLightTransform.position = aPosition + paramLightOffset;
		}

		return true;
	}


	protected override void OnUnitDestroy()
	{
		// 回転を停めます
		if( mSlopeScript.aReadyToRollDungUnitScript == this ) {
			mSlopeScript.StartReadyToRollTimer( 0.0f );
		}

		if (mPlayerDungSearchListNode.List != null)
		{
			mPlayerDungSearchListNode.List.Remove(mPlayerDungSearchListNode);
		}

		// The light is parented outside the ball, so it is hidden here explicitly.
		mLightTransform.gameObject.SetActive(false);

		base.OnUnitDestroy();
	}


	public override void SetStopState(UnitAction pStopAction)
	{
		base.SetStopState(pStopAction);
	}

	public override void SetPhysicsState(UnitAction pPhysicsAction)
	{
		base.SetPhysicsState(pPhysicsAction);

		if (mObjectScript != null)
		{
			mObjectScript.aColor = paramPhysicsColor;
		}
		else if (renderer != null)
		{
			mMaterial = renderer.material;
			mMaterial.color = paramPhysicsColor;
		}
		// Resetting the trail start here keeps the first Physics update from filling the gap from
		// a stale position with particles.
		mTrailPosition = aPosition;
	}

	public override void OnDrag()
	{
		base.OnDrag();

		if (mRollingGuriUnitScript != null)
		{
			// The rolling guri follows the drag in x only, keeping its own y and z.
			mRollingGuriUnitScript.aPosition = new Vector3(aPosition.x, mRollingGuriUnitScript.aPosition.y, mRollingGuriUnitScript.aPosition.z);
		}
	}

	public override void Touch(Vector3 pTouchPoint)
	{
		Debug.Log("PlayerDungUnitScript.Touch()");
		Explode();
	}

	public void EnableLight(bool pEnable)
	{
		mLightTransform.gameObject.SetActive(pEnable);
	}

	public void SetLightColor(Color pLightColor)
	{
		mLight.color = pLightColor;
	}


	void _AttachLight()
	{
		if (paramLightObjectPrefab == null)
		{
			Debug.LogError("paramLightObjectPrefab == null");
		}
		GameObject lightObject = (GameObject)Instantiate(paramLightObjectPrefab);
		mLightTransform = lightObject.transform;
		mLightTransform.parent = mSlopeScript.aInstantiatedLightParentTransform;
		mLight = lightObject.GetComponent<Light>();	
	}
}
