/*
 * A small unit that reacts to dung balls. It can travel beside a dung as its companion. On a dung
 * hit it either sticks, if it is a stickee and the dung is stickable and slow enough, or bounces
 * off in a ballistic arc. Sticking stores an offset in the dung's local frame, which
 * UpdateSticking reapplies, and registers with the dung's sticker list. Blow and destroy
 * unregister it. UpdateBouncing integrates the arc until the unit drops below the slope surface.
 * Links with DungUnitScript run both ways and are cleared on both sides.
 */
using UnityEngine;
//========================================================================================
/**
GURIプレハブに付ける
*/
//========================================================================================
public class GuriUnitScript : ObjectUnitScript
{
	/// <summary>
	/// When false, dung hits always end in a bounce.
	/// </summary>
	public bool				paramStickee				= true;
	public GameObject[]		paramDungCollisionParticles		= new GameObject[2]{null,null};
	/// <summary>
	/// Indexed by the slope's time zone.
	/// </summary>
	public GameObject[]		paramGroundCollisionParticles	= new GameObject[2]{null,null};
	public Vector3			paramGroundCollisionParticleOffset	= new Vector3(0.0f, 0.5f, 0.0f);
	public AudioClip[]		paramStickingSounds = null;
	public AudioClip[]		paramBounceSounds = null;

	protected DungUnitScript	mRollingDungUnitScript;
	protected bool				mIsSticking;
	protected DungUnitScript	mStickingDungUnitScript;
	/// <summary>
	/// Stored in the dung's local frame so it turns with the dung.
	/// </summary>
	protected Vector3			mStickingPositionOffset;
	/// <summary>
	/// A random orientation is picked each time the unit sticks.
	/// </summary>
	protected Vector3			mStickingRotationAngles;
	protected bool				mIsBouncing;
	protected Vector3			mBounceVector;
	protected Vector3			mBounceRotationSpeed;
	//=====================================================
	// properties
	//=====================================================
	public DungUnitScript	aRollingDungUnitScript	{ get{return mRollingDungUnitScript;} set{mRollingDungUnitScript=value;} }
	public DungUnitScript	aStickingDungUnitScript	{ get{return mStickingDungUnitScript;} }

	//--------------------------------------------------------------------------------
	//  最初の初期化(一度はオブジェクトはnon-activeにされたあとでもう一度activeにされないと呼ばれない)
	//--------------------------------------------------------------------------------
	protected override void OnUnitInit()
	{
		// Cleared before base init runs.
		mRollingDungUnitScript	= null;
		mIsSticking				= false;
		mIsBouncing				= false;
		mBounceRotationSpeed	= Vector3.zero;

		base.OnUnitInit();

		_ShowShadow(false);
	}

	//--------------------------------------------------------------------------------
	//  オブジェクトがゲームから消される前
	//--------------------------------------------------------------------------------
	protected override void OnUnitDestroy()
	{
		if (mRollingDungUnitScript != null) {
			// Releases the companion link on the dung side as well.
			mRollingDungUnitScript.ResetRolling(null);
			mRollingDungUnitScript	= null;
		}
		ResetSticking();

		base.OnUnitDestroy();
	}

	//--------------------------------------------------------------------------------
	//  くっついているDUNGに追従する
	//--------------------------------------------------------------------------------
	public void UpdateSticking()
	{
		if (!mIsSticking) { return; }

		if (mStickingDungUnitScript != null) {
			// Re-applies the dung's current rotation to the stored local offset, so the unit rides
			// along with the spin.
			aPosition = mStickingDungUnitScript.aPosition + mStickingDungUnitScript.aRotation * mStickingPositionOffset;

			aRotation	= mStickingDungUnitScript.aRotation;
			mObjectScript.aRotationOffsetAngles	= mStickingRotationAngles;
		}
	}

	//--------------------------------------------------------------------------------
	//  跳ね跳ぶ。
	//--------------------------------------------------------------------------------
	public bool UpdateBouncing()
	{
		if (!mIsBouncing) { return false; }

		// Simple per-frame integration: position first, then gravity on y.
		Vector3	moveVector	= mBounceVector * Time.deltaTime;

		aPosition		+= moveVector;
		mBounceVector.y	+= mSlopeScript.paramGuriGravity * Time.deltaTime;

		if (mBounceRotationSpeed != Vector3.zero && mObjectScript != null) {
			mObjectScript.aRotationOffsetAngles	+= mBounceRotationSpeed * Time.deltaTime;
		}

		// 着地判定
		float	slopeHeight	= mSlopeScript.GetSlopeHeight(aPosition);
		// Landing returns false, as does not bouncing. mIsBouncing itself is left set here.
		if (aPosition.y < slopeHeight) {
			_ShowShadow(false);

			// パーティクル表示
			Vector3	particlePosition	= new Vector3(aPosition.x + paramGroundCollisionParticleOffset.x,
													  slopeHeight + paramGroundCollisionParticleOffset.y,
													  aPosition.z + paramGroundCollisionParticleOffset.z);
			// The time zone is cast to an index into the two-entry particle array.
			if (paramGroundCollisionParticles[(int)mSlopeScript.aTimeZone] != null) {
				mSlopeScript.InstantiateParticle(paramGroundCollisionParticles[(int)mSlopeScript.aTimeZone], particlePosition);
			}
			return false;	// 着地したのでfalse
		}
		return true;
	}

	//--------------------------------------------------------------------------------
	//  DUNGと当たった
	//--------------------------------------------------------------------------------
	public override void Collide(Vector3 pCollisionPoint, Vector3 pCollisionVector, DungUnitScript pDungUnitScript)
	{
		mSpeed	= 0.0f;

		// 一緒に転がっていたDungUnitから離れる
		if (mRollingDungUnitScript != null) {
			// Hands the hitting dung's combo source to the dung this unit was escorting.
			mRollingDungUnitScript.ResetRolling(pDungUnitScript.aComboDungUnitScript);
			mRollingDungUnitScript	= null;
		}

		if (paramStickee && pDungUnitScript.aIsStickable) {
			// Sticks only if the dung's rigidbody speed is at or under its sticking limit.
			// Otherwise it bounces.
			if (pDungUnitScript.rigidbody.velocity.magnitude <= pDungUnitScript.aStickingSpeedLimit) {
				Stick(pCollisionPoint, pDungUnitScript);
				return;
			}
		}

		Bounce(pCollisionPoint, pCollisionVector, pDungUnitScript);
	}

	//--------------------------------------------------------------------------------
	//  ボムで吹き飛んだ
	//--------------------------------------------------------------------------------
	public override void Blow(Vector3 pBlowPoint, Vector3 pBlowVector)
	{
		mIsSticking		= false;
		mIsBouncing		= true;
		ResetSticking();

		_ShowShadow(true);

		// Horizontal motion comes from the blow vector, while the vertical part is replaced with a
		// random launch force.
		Vector3	bounceVector	= pBlowVector * mSlopeScript.paramGuriBounceScale * mSpawnScale;
		bounceVector.y			= Random.Range(mSlopeScript.paramGuriBounceForceMin * mSpawnScale,
											   mSlopeScript.paramGuriBounceForceMax * mSpawnScale);
		mBounceVector			= bounceVector;

		UnitAction	action;
		// 80% of blows lead to Push, 20% to Die.
		if (Random.Range(0, 100) < 80) {
			action	= UnitAction.Push;
		}
		else {
			action	= UnitAction.Die;
		}
		SetBlowState(action);

		if (mObjectScript != null) {
			// Random spin, with z mirrored for leftward blows.
			mBounceRotationSpeed	= new Vector3(0.0f, Random.Range(180.0f, 540.0f), Random.Range(180.0f, 540.0f));
			if (pBlowVector.x < 0.0f) {
				mBounceRotationSpeed.z	= -mBounceRotationSpeed.z;
			}
		}
	}

	//--------------------------------------------------------------------------------
	//  DUNGにくっつく
	//--------------------------------------------------------------------------------
	public void Stick(Vector3 pCollisionPoint, DungUnitScript pDungUnitScript)
	{
		mIsSticking	= true;
		mIsBouncing	= false;

		SetSticking(pDungUnitScript, pCollisionPoint);
		SetStickState(aAction);
		if (paramStickingSounds != null && paramStickingSounds.Length > 0) {
			int	level;
			if (pDungUnitScript.aComboDungUnitScript != null) {
				// The sound level rises every two combo steps: combo 1–2 gives 0, 3–4 gives 1, 5
				// gives 2, clamped to the table.
				level	= (pDungUnitScript.aComboDungUnitScript.aComboCount - 1) / 2;
				if (level >= paramStickingSounds.Length) {
					level	= paramStickingSounds.Length - 1;
				}
			}
			else {
				level	= 0;
			}
			audio.PlayOneShot(paramStickingSounds[level]);
		}
	}

	//--------------------------------------------------------------------------------
	//  DUNGに跳ね跳んだ
	//--------------------------------------------------------------------------------
	public void Bounce(Vector3 pCollisionPoint, Vector3 pCollisionVector, DungUnitScript pDungUnitScript)
	{
		// Blow already clears sticking and starts the arc, and this adds effects and sound.
		Blow(pCollisionPoint, pCollisionVector);
		if (paramDungCollisionParticles[0] != null) {
			mSlopeScript.InstantiateParticle(paramDungCollisionParticles[0], pCollisionPoint);
		}
		if (paramDungCollisionParticles[1] != null) {
			mSlopeScript.InstantiateParticle(paramDungCollisionParticles[1], pCollisionPoint);
		}
		if (paramBounceSounds != null && paramBounceSounds.Length > 0) {
			int	level;
			if (pDungUnitScript.aComboDungUnitScript != null) {
				level	= (pDungUnitScript.aComboDungUnitScript.aComboCount - 1) / 2;
				if (level >= paramBounceSounds.Length) {
					level	= paramBounceSounds.Length - 1;
				}
			}
			else {
				level	= 0;
			}
			audio.PlayOneShot(paramBounceSounds[level]);
		}
	}

	//--------------------------------------------------------------------------------
	//  くっつき
	//--------------------------------------------------------------------------------
	public void SetSticking(DungUnitScript pDungUnitScript, Vector3 pCollisionPoint)
	{
		mStickingDungUnitScript	= pDungUnitScript;
		mStickingPositionOffset	= pCollisionPoint - mStickingDungUnitScript.aPosition;
		// The inverse rotation turns the world offset into a dung-local one.
		mStickingPositionOffset	= Quaternion.Inverse(mStickingDungUnitScript.aRotation) * mStickingPositionOffset;

		mStickingRotationAngles	= new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f));

		// Registering grows the dung's collision radius.
		mStickingDungUnitScript.AddStickingGuriUnit(this);
	}

	//--------------------------------------------------------------------------------
	//  くっつきクリア
	//--------------------------------------------------------------------------------
	public void ResetSticking()
	{
		if (mStickingDungUnitScript != null) {
			// Unlinks on both sides, and the dung's radius shrinks back.
			mStickingDungUnitScript.RemoveStickingGuriUnit(this);
			mStickingDungUnitScript	= null;
		}
	}
}
