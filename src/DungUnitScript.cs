/*
 * Drives a dung ball on the slope. Before it is rolled, it slides along mMoveVector with a
 * matching spin. Once Roll or a dung-to-dung hit switches it to the Physics state, the rigidbody
 * moves it, with optional accelerometer drift on top. A companion GuriUnitScript may travel
 * alongside until the ball is rolled, hit or destroyed. GuriUnitScripts stuck to the ball sit in a
 * list that widens the collision radius and is shaken on impacts. The ball re-registers in the
 * slope's search list whenever its integer row (-z) changes, and bounce charges from the spawn
 * level turn hard dung hits into a decaying push.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//========================================================================================
/**
DUNGプレハブに付ける
*/
//========================================================================================
public class DungUnitScript : UnitScript
{
	/// <summary>
	/// Copied into mIsRollable at each init. Only rollable dungs react to Roll, and only
	/// non-rollable ones are forced into physics by ResetRolling.
	/// </summary>
	public bool			paramIsRollable;
	/// <summary>
	/// A negative id means no companion unit is created at init.
	/// </summary>
	public int				paramRollingGuriUnitId = -1;
	public Vector3			paramRollingUnitPositionOffset = Vector3.zero;
	public Quaternion		paramRollingUnitRotationOffset = Quaternion.identity;
	/// <summary>
	/// Handed to the companion's spawn info, which is built only when this dung has spawn info of
	/// its own.
	/// </summary>
	public float			paramRollingUnitSpawnScale = 1.0f;
	/// <summary>
	/// When false, the aIsStickable setter always stores false and the sticking list is never
	/// created, so adding and removing stickers do nothing.
	/// </summary>
	public bool			paramCanBeStickable = true;
	/// <summary>
	/// Serves both as the speed a side-wall hit must exceed to shake stickers and as the x-velocity
	/// cap in SideBounce.
	/// </summary>
	public float			paramShakeSpeedLimit = 3.5f;
	public float			paramStickingSpeedLimit = 3.5f;
	/// <summary>
	/// Both bonus values are multiplied by PlayData.aStickingSizeScale at init. With 0.1 per
	/// sticker and a 0.5 limit, growth stops at the fifth sticker.
	/// </summary>
	public float			paramCollisionRadiusStickingBonus = 0.1f;
	public float			paramCollisionRadiusStickingBonusLimit = 0.5f;
	/// <summary>
	/// Entries 0 and 1 are each spawned only if non-null.
	/// </summary>
	public GameObject[]	paramDungCollisionParticles = new GameObject[2]{null,null};
	public GameObject[]	paramSideCollisionParticles = new GameObject[2]{null,null};
	public float			paramExplosionRadius = 3.0f;
	public GameObject[]	paramExplosionParticles = new GameObject[2]{null,null};
	public float			paramExplosionLightFlashDelay = 1.0f;
	public float			paramExplosionMarkFlashDelay = 5.0f;
	public AudioClip		paramBounceDungSound = null;
	public AudioClip		paramBounceWallSound = null;
	/// <summary>
	/// Minimum relative collision speed that uses up one bounce charge.
	/// </summary>
	public float 			paramBounceThreshold = 3.5f;
	public float			paramBounceScale = 0.5f;
	public float			paramBounceDelay = 0.5f;
	/// <summary>
	/// Indexed by the remaining bounce count. Counts past the end use the last material, and an
	/// empty table leaves the material as it is.
	/// </summary>
	public Material[] paramBounceMaterialTable = null;

	protected SphereCollider	mSphereCollider;
	private bool				mIsRollable;
	protected Vector3			mMoveVector;
	protected float				mRotationSpeed;
	protected GuriUnitScript	mRollingGuriUnitScript;
	protected Vector3			mRollingUnitPositionOffset;
	protected bool				mIsCollidable;
	protected bool				mIsStickable;				//くっつけてもいい状態
	/// <summary>
	/// Holds the GuriUnitScripts currently stuck to this dung. It is created once and kept across
	/// re-inits.
	/// </summary>
	protected ArrayList			mStickingGuriUnitScriptList;
	private float				mCollisionRadiusStickingBonus;	//くり丸を１つくっつけたときの半径ボーナス
	private float				mCollisionRadiusStickingBonusLimit;	//くっつき半径ボーナスの上限
	private float				mStickingSpeedLimit;
	private float				mExplosionRadius;
	/// <summary>
	/// Reused across re-inits. It keeps this dung in exactly one of the slope's search lists.
	/// </summary>
	private LinkedListNode<DungUnitScript>		mSearchListNode;
	/// <summary>
	/// Row (-z truncated to int) under which the node was last registered. A change triggers
	/// re-registration.
	/// </summary>
	private int					mLastSearchRowIndex;
	/// <summary>
	/// -1 means no wall yet, 0 means the left wall (x &lt; 0) and 1 the right wall.
	/// </summary>
	protected int				mCushionSide;
	/// <summary>
	/// Counts switches between walls, not every wall hit.
	/// </summary>
	protected int				mCushionCount;
	protected int				mBounceCount;
	/// <summary>
	/// Counts down from paramBounceDelay. While positive, a push is applied each frame.
	/// </summary>
	protected float 			mBounceTimer;
	protected Vector3			mBounceVector;
	protected int				mComboCount;
	protected bool				mIsHit;
	protected DungUnitScript	mComboDungUnitScript;
	/// <summary>
	/// The prefab's original mass, captured once so that repeated inits and rescales do not
	/// compound.
	/// </summary>
	protected float				mMass;
	/// <summary>
	/// Velocity built up from accelerometer input in the physics state. It is cleared on side-wall
	/// hits.
	/// </summary>
	protected Vector3			mAccelerometerVelocity;
	private bool				mIsDragged;
	private float				mDragPositionX;
	//=====================================================
	// properties
	//=====================================================
	public bool				aIsRollable		{ get{return mIsRollable;} set{mIsRollable=value;} }
	public bool				aIsCollidable	{ get{return mIsCollidable;} }
	public GuriUnitScript	aRollingGuriUnitScript	{ get{return mRollingGuriUnitScript;} set{mRollingGuriUnitScript=value;} }
	/// <summary>
	/// Assigning true has no effect when paramCanBeStickable is false.
	/// </summary>
	public bool				aIsStickable	{ get{return mIsStickable;} set{mIsStickable=(paramCanBeStickable) ? value : false;} }
	public float			aStickingSpeedLimit	{ get{return mStickingSpeedLimit;} }
	public int				aCushionSide	{ get{return mCushionSide;}	set{mCushionSide=value;} }
	public int				aCushionCount	{ get{return mCushionCount;} }
	public int				aComboCount		{ get{return mComboCount;}	set{mComboCount=value;} }
	public bool				aIsHit			{ get{return mIsHit;}	set{mIsHit=value;} }
	public DungUnitScript	aComboDungUnitScript	{ get{return mComboDungUnitScript;} }
	public bool				aIsDragged		{ get{return mIsDragged;} }
	public float			aDragPositionX	{ get{return mDragPositionX;} }

	//--------------------------------------------------------------------------------
	//  衝突処理
	//--------------------------------------------------------------------------------
	private void OnCollisionEnter(Collision collision)
	{
		// Ground contacts produce no effects at all.
		if (collision.gameObject.tag == "Ground") { return; }
		if (collision.gameObject.tag == "Dung") {
			if (mIsCollidable) {
				// While charges remain, a hard enough dung hit only uses one up and arms a push,
				// with no shake, state change or sticking. Example: level 2, threshold 3.5,
				// relative speed 4 gives count 1, material index 1, timer 0.5 and vector
				// relVel*0.5*spawnScale.
				if (mBounceCount > 0) {
					if (collision.relativeVelocity.magnitude >= paramBounceThreshold) {
						--mBounceCount;
						SetBounceMaterial(mBounceCount);
						mBounceTimer = paramBounceDelay;
						mBounceVector = collision.relativeVelocity * paramBounceScale * mSpawnScale;
					}
				}
				else {
					Shake(rigidbody.velocity);

					// A dung not yet in physics takes over the hitting dung's combo source if it
					// has none. It then drops its companion, and only non-rollable dungs enter
					// physics in ResetRolling. Finally it gets an impulse away from the other
					// dung.
					if (mState != UnitState.Physics) {
						if (mComboDungUnitScript == null) {
							DungUnitScript collisionDungUnitScript	= collision.gameObject.GetComponent<DungUnitScript>();
							mComboDungUnitScript = collisionDungUnitScript.aComboDungUnitScript;
						}
						ResetRolling(mComboDungUnitScript);
						AddPhysicsChangeBounce(collision);
					}
					else {
						DungUnitScript collisionDungUnitScript	= collision.gameObject.GetComponent<DungUnitScript>();
						// Clears the other dung's wall side, so its next wall hit counts as a
						// fresh cushion.
						collisionDungUnitScript.mCushionSide	= -1;	// reset
					}
					aIsStickable = true;
				}

	      // Any dung contact while collidable also resets this dung's own wall side.
	      mCushionSide = -1;
			}
			// Only the dung with the greater or equal z spawns particles and sound, so a dung pair
			// normally produces one set of effects rather than two.
			if (aPosition.z >= collision.gameObject.transform.position.z) {
				if (paramDungCollisionParticles[0] != null) {
					mSlopeScript.InstantiateParticle(paramDungCollisionParticles[0], collision.contacts[0].point);
				}
				if (paramDungCollisionParticles[1] != null) {
					mSlopeScript.InstantiateParticle(paramDungCollisionParticles[1], collision.contacts[0].point);
				}
          // バウンス音再生.
          if (paramBounceDungSound != null)
          {
              audio.PlayOneShot(paramBounceDungSound);
          }
			}
		}
		else if (collision.gameObject.tag == "Side Wall") {
			// The side comes from the sign of x, not from which wall object was hit.
			int side = (aPosition.x < 0) ? 0 : 1;
			// A cushion is counted only when the side changes. For example, left, left, right
			// gives a count of 2.
			if (mCushionSide != side) {
				++mCushionCount;
				mCushionSide = side;
			}
			// Drops accelerometer drift so it does not keep pressing the ball into the wall.
			mAccelerometerVelocity = Vector3.zero;
			if (rigidbody.velocity.magnitude > paramShakeSpeedLimit) {
				Shake(rigidbody.velocity);
			}
			if (paramSideCollisionParticles[0] != null) {
				mSlopeScript.InstantiateParticle(paramSideCollisionParticles[0], collision.contacts[0].point);
			}
			if (paramSideCollisionParticles[1] != null) {
				mSlopeScript.InstantiateParticle(paramSideCollisionParticles[1], collision.contacts[0].point);
			}
          // バウンス音再生.
          if (paramBounceWallSound != null)
          {
              audio.PlayOneShot(paramBounceWallSound);
          }
		}
		else {
			// Any other tag is logged and otherwise ignored.
			Debug.LogError("unknown collision object:" + collision.gameObject + " with tag:" + collision.gameObject.tag);
		}
	}

	//--------------------------------------------------------------------------------
	//  最初の初期化(一度はオブジェクトはnon-activeにされたあとでもう一度activeにされないと呼ばれない)
	//--------------------------------------------------------------------------------
	protected override void OnUnitInit()
	{
		mIsRollable	= paramIsRollable;
		mMoveVector	= Vector3.zero;
		mRotationSpeed	= 0.0f;
		mRollingGuriUnitScript	= null;
		// Bounce charges equal the spawn level. Without spawn info there are none.
		mBounceCount	= (mUnitSpawnInfo != null) ? mUnitSpawnInfo.aLevel : 0;
		mBounceTimer	= 0.0f;
		mIsCollidable	= true;
		mIsStickable	= false;
		// PlayData scales are read at each init, so changes apply from the next spawn.
		mCollisionRadiusStickingBonus	= paramCollisionRadiusStickingBonus * PlayData.aStickingSizeScale;
		mCollisionRadiusStickingBonusLimit	= paramCollisionRadiusStickingBonusLimit * PlayData.aStickingSizeScale;
		mStickingSpeedLimit			= paramStickingSpeedLimit * PlayData.aStickingSpeedScale;
		mExplosionRadius		= paramExplosionRadius * PlayData.aBombRangeScale;
		mCushionSide	= -1;
		mCushionCount	= 0;
		mComboCount		= 0;
		mIsHit			= false;
		mComboDungUnitScript	= null;
		// Mass is captured on the first init only. With a prefab mass of 2 and scale 1.5, the mass
		// becomes 3, and a later init at scale 1 returns it to 2.
		if (mMass == 0.0f) { mMass = rigidbody.mass; }
		rigidbody.mass	= mMass * mSpawnScale;
		mAccelerometerVelocity	= Vector3.zero;
		mIsDragged		= false;
		mDragPositionX	= aPosition.x;

		base.OnUnitInit();

		mTransform.localScale = new Vector3(mSpawnScale, mSpawnScale, mSpawnScale);

		mSphereCollider	= gameObject.GetComponent<SphereCollider>();

		SetBounceMaterial(mBounceCount);

		// The companion is created after scale and collider are set, and placed from the current
		// position and rotation.
		if (paramRollingGuriUnitId >= 0) {
			_CreateRollingGuriUnit();
		}

		if (paramCanBeStickable && (mStickingGuriUnitScriptList == null)) {
			mStickingGuriUnitScriptList = new ArrayList();
		}

		// The node is created once but re-added to a search list on every init.
		if (mSearchListNode == null) {
			mSearchListNode = new LinkedListNode<DungUnitScript>(this);
		}
		mSlopeScript.AddDungUnitSearchList(mSearchListNode);
		// Seeds the row so the first update does not re-register needlessly. For example, z -12.7
		// gives row 12.
		mLastSearchRowIndex	= (int)(-aPosition.z);
	}

	//--------------------------------------------------------------------------------
	//  アップデート
	//--------------------------------------------------------------------------------
	protected override bool OnUnitUpdate()
	{
		// When the base update reports false, this dung does no movement or bookkeeping this
		// frame.
		if (!base.OnUnitUpdate()) { return false; }

		// Kinematic movement and spin happen only outside the physics state, scaled by
		// mTempoDelta.
		if (mState != UnitState.Physics) {
			if (mSpeed > 0.0f) {
				aPosition += (mMoveVector * mTempoDelta);
			}

			if (mRotationSpeed != 0.0f) {
				// Spins about the local X axis at the rate derived in SetMoveParam.
				float	deltaAngle	= mRotationSpeed * mTempoDelta;
				Quaternion	deltaQuaternion	= Quaternion.Euler(deltaAngle, 0.0f, 0.0f);
				aRotation = aRotation * deltaQuaternion;
			}
		}
		else if (mSlopeScript.aEnableInputAccelerometer) {
			// Accelerometer input is integrated into velocity and then into position, using real
			// deltaTime.
			float	accelerometerSpeed	= mSlopeScript.paramDungInputAccelerometerSpeed * Time.deltaTime;
			mAccelerometerVelocity += (mSlopeScript.aInputAccelerometer * accelerometerSpeed);
			aPosition += (mAccelerometerVelocity * Time.deltaTime);
		}

		// Truncation makes the row change at each whole unit of -z. Moving from z -3.9 to -4.1
		// goes from row 3 to row 4.
		int	searchRowIndex	= (int)(-aPosition.z);
		if (mLastSearchRowIndex != searchRowIndex) {
			mLastSearchRowIndex	= searchRowIndex;

			// A LinkedListNode can belong to only one list at a time, so it is detached before
			// being re-added.
			if (mSearchListNode.List != null) {
				mSearchListNode.List.Remove(mSearchListNode);
			}
			mSlopeScript.AddDungUnitSearchList(mSearchListNode);
		}

		// バウンス中の予約加速
		if (mBounceTimer > 0.0f) {
			// The push applies only while a companion exists, but the timer counts down either
			// way.
			if (mRollingGuriUnitScript != null) {
				// The rate falls linearly from 1 to 0. With a delay of 0.5 and a timer of 0.25,
				// this frame gets half strength.
				float	rate			= mBounceTimer / paramBounceDelay;
				Vector3	bounceVector	= mBounceVector * (Time.deltaTime * rate);
				Push(bounceVector);
			}

			mBounceTimer -= Time.deltaTime;
			if (mBounceTimer < 0.0f) {
				mBounceTimer = 0.0f;
			}
		}

		return true;
	}

	//--------------------------------------------------------------------------------
	//  オブジェクトがゲームから消される前
	//--------------------------------------------------------------------------------
	protected override void OnUnitDestroy()
	{
		if (mRollingGuriUnitScript != null) {
			// The companion is sent back before this dung goes away.
			ComebackRollingUnit();
		}

		// A zero shake makes each stuck unit bounce off. Each one then removes itself from the
		// list.
		Shake(Vector3.zero);

		// Detach from the search list so the slope no longer finds this dung.
		if (mSearchListNode.List != null) {
			mSearchListNode.List.Remove(mSearchListNode);
		}

		base.OnUnitDestroy();
	}

	//--------------------------------------------------------------------------------
	//  ステートを止める
	//--------------------------------------------------------------------------------
	public override void SetStopState(UnitAction pStopAction)
	{
		base.SetStopState(pStopAction);

		// Also clears the kinematic motion, so a later resume starts from rest.
		mSpeed = 0.0f;
		mRotationSpeed = 0.0f;
		mMoveVector = Vector3.zero;
	}

	//--------------------------------------------------------------------------------
	//  スケール変更
	//--------------------------------------------------------------------------------
	public override void ChangeScale(float pChangeScale)
	{
		base.ChangeScale(pChangeScale);
		// Mass is re-derived from the captured base mass, not from the current mass.
		rigidbody.mass = mMass * mSpawnScale;
	}

	//--------------------------------------------------------------------------------
	//  移動情報設定
	//--------------------------------------------------------------------------------
	public override void SetMoveParam(float pSpeed, float pDirectionY)
	{
		mSpeed			= pSpeed;
		mDirectionY		= pDirectionY;
		// The facing is the given direction plus 180 degrees. Movement is -speed along the rotated
		// local z.
		aRotation		= Quaternion.Euler(0.0f, mDirectionY + 180.0f, 0.0f);
		if (mSpeed > 0.0f) {
			mMoveVector	= aRotation * (new Vector3(0.0f, 0.0f, -pSpeed));
			// The vertical component follows the slope. A z component of -2 with ratio 0.3 gives y
			// -0.6.
			mMoveVector.y	= mMoveVector.z * mSlopeScript.aSlopeRatio;
		}
		else {
			mMoveVector	= Vector3.zero;
		}
		if (mSphereCollider != null) {
			// Rolls without slipping: v/r radians turned into degrees. Speed 2 with radius 0.5
			// gives about -229.2 degrees per tempo unit.
			mRotationSpeed	= -pSpeed / mSphereCollider.radius * Mathf.Rad2Deg;
		}
		else {
			mRotationSpeed	= 0.0f;
		}

		if (mRollingGuriUnitScript != null) {
			// Keeps the companion at its rotated offset and gives it the same motion.
			mRollingGuriUnitScript.aPosition	= aPosition + aRotation * mRollingUnitPositionOffset;
			mRollingGuriUnitScript.aRotation	= aRotation * paramRollingUnitRotationOffset;
			mRollingGuriUnitScript.SetMoveParam(pSpeed, pDirectionY);
		}
	}

	//--------------------------------------------------------------------------------
	//  ドラッグされた
	//--------------------------------------------------------------------------------
	public virtual void OnDrag()
	{
		mIsDragged		= true;
		// Stores x at the moment of the drag for later readers.
		mDragPositionX	= aPosition.x;
	}

	//--------------------------------------------------------------------------------
	//  DUNG転がす
	//--------------------------------------------------------------------------------
	public void Roll(Vector3 pRollForce)
	{
		// ゴロゴロできないDUNGは転がさない
		if (!mIsRollable) {
			return;
		}
		// A zero force changes nothing, not even collidability or stickiness.
		if (pRollForce == Vector3.zero) {
			return;
		}

		mIsCollidable = true;

		if (mState != UnitState.Physics) {
			SetPhysicsState(UnitAction.Move);
		}
		// Force is multiplied by mass, so pRollForce acts as a direct change in velocity.
		rigidbody.AddForce(pRollForce * rigidbody.mass, ForceMode.Impulse);

		if (mRollingGuriUnitScript != null) {
			// Rolling detaches the companion and sends it back.
			ComebackRollingUnit();
		}

		if (mSlopeScript.aReadyToRollDungUnitScript == this) {
			float	readyTime;
			// The z position is compared with aReadyLineZ here. The remaining distance divided by
			// speed gives the wait; with 3 units left at speed 1.5, the timer starts at 2 seconds.
			if ((mTransform.position.z > mSlopeScript.aReadyLineZ) && (mSpeed > 0.0f)) {
				float	remainingDistance	= mTransform.position.z - mSlopeScript.aReadyLineZ;
				readyTime	= remainingDistance / mSpeed;
			}
			else {
				readyTime	= 0.0f;
			}
			mSlopeScript.StartReadyToRollTimer(readyTime);
		}

		// Only after a roll or a dung hit can stickers attach.
		aIsStickable	= true;
	}

	//--------------------------------------------------------------------------------
	//  DUNGをゆっくり転がさせる
	//--------------------------------------------------------------------------------
	public void RollSlowly()
	{
		// Only dungs that are still kinematic respond.
		if (mState == UnitState.Physics) {
			return;
		}
		// A tiny -z nudge runs the full Roll path (physics, ready timer, stickable) with almost no
		// impulse.
		Roll(new Vector3(0.0f, 0.0f, -0.01f));
	}

	//--------------------------------------------------------------------------------
	//  DUNGと一緒に転がっている工リを引き戻す
	//--------------------------------------------------------------------------------
	public void ComebackRollingUnit()
	{
		if (mRollingGuriUnitScript == null) {
			return;
		}
		// Both links are cleared so neither unit refers to the other.
		mRollingGuriUnitScript.SetComebackState(UnitAction.Move);
		mRollingGuriUnitScript.aRollingDungUnitScript	= null;
		mRollingGuriUnitScript	= null;
	}

	//--------------------------------------------------------------------------------
	//  物理演算でマウンドを転がり落ちる
	//--------------------------------------------------------------------------------
	public void AddPhysicsChangeBounce(Collision collision)
	{
		// The impulse runs along the line between centers, pointing away from the other dung.
		// Relative speed 4 with scale 0.5 gives a velocity change of 2.
		float	speed		= collision.relativeVelocity.magnitude * mSlopeScript.paramDungBounceScale;
		Vector3	bounceVector	= Vector3.Normalize(mTransform.position - collision.gameObject.transform.position) * speed;
		rigidbody.AddForce(bounceVector * rigidbody.mass, ForceMode.Impulse);
	}

	//--------------------------------------------------------------------------------
	//  左右の壁に当たって跳ね返る（前に進む力を落とさないため）
	//--------------------------------------------------------------------------------
	public void SideBounce(Vector3 pBounceVector)
	{
		// Has no effect once |vx| reaches the limit.
		if (Mathf.Abs(rigidbody.velocity.x) >= paramShakeSpeedLimit) { return; }
		// The force shrinks with the remaining headroom. Limit 3.5 and vx 1.4 give rate 0.6. Only
		// x is affected.
		float	rate			= (paramShakeSpeedLimit - Mathf.Abs(rigidbody.velocity.x)) / paramShakeSpeedLimit;
		Vector3	bounceVector	= new Vector3(pBounceVector.x * mSlopeScript.paramSideBounceScale * rate, 0.0f, 0.0f);
		rigidbody.AddForce(bounceVector, ForceMode.VelocityChange);
	}

	//--------------------------------------------------------------------------------
	//  くっついてる工リを跳ねさせる
	//--------------------------------------------------------------------------------
	public void Shake(Vector3 pShakeVector)
	{
		if (mStickingGuriUnitScriptList != null) {
			int	stickingCount	= mStickingGuriUnitScriptList.Count;
			// Iterates backward because each Bounce leads to RemoveStickingGuriUnit, which shrinks
			// this list during the loop.
			for (int i = stickingCount - 1; i >= 0; --i) {
				GuriUnitScript	stickingGuriUnitScript	= (GuriUnitScript)mStickingGuriUnitScriptList[i];
				stickingGuriUnitScript.Bounce(stickingGuriUnitScript.aPosition, pShakeVector, this);
			}
		}
	}

	//--------------------------------------------------------------------------------
	//  DUNGマテリアル変更
	//--------------------------------------------------------------------------------
	public void SetBounceMaterial(int pBounceCount)
	{
		if (paramBounceMaterialTable.Length == 0) {
			return;
		}

		int	index	= pBounceCount;
		// Clamp to the last material. A table of 3 with count 5 uses index 2.
		if (index >= paramBounceMaterialTable.Length) {
			index	= paramBounceMaterialTable.Length - 1;
		}

		if (renderer != null) {
				renderer.material	= paramBounceMaterialTable[index];
		}
	}

	//--------------------------------------------------------------------------------
	//  コンボ終了してDUNGが次のDUNGと当たったとき
	//--------------------------------------------------------------------------------
	public void ResetRolling(DungUnitScript pComboDungUnitScript)
	{
		if (mRollingGuriUnitScript != null) {
			// A companion caught mid-push goes back to plain movement before being unlinked.
			if (mRollingGuriUnitScript.aAction == UnitAction.Push) {
				mRollingGuriUnitScript.aAction = UnitAction.Move;
			}
			mRollingGuriUnitScript.aRollingDungUnitScript = null;
			mRollingGuriUnitScript	= null;
		}

		// The first combo source recorded is kept, and later ones are ignored.
		if (mComboDungUnitScript == null) {
			mComboDungUnitScript	= pComboDungUnitScript;
		}

		// Rollable dungs stay put here and enter physics only through Roll.
		if (!mIsRollable) {
			mIsCollidable		= true;
			SetPhysicsState(UnitAction.Move);
		}
	}

	//--------------------------------------------------------------------------------
	//  押し出し
	//--------------------------------------------------------------------------------
	public void Push(Vector3 pPushVector)
	{
		Vector3	pushPosition	= aPosition + pPushVector;
		// Keeps the dung inside the side bounds, inset by its current collision radius.
		if (pushPosition.x < mSlopeScript.paramSideMinX + mCollisionRadius) {
			pushPosition.x	= mSlopeScript.paramSideMinX + mCollisionRadius;
		}
		else if (pushPosition.x > mSlopeScript.paramSideMaxX - mCollisionRadius) {
			pushPosition.x	= mSlopeScript.paramSideMaxX - mCollisionRadius;
		}
		aPosition	= pushPosition;

		if (mRollingGuriUnitScript != null) {
			// Facing is rebuilt from mDirectionY just as in SetMoveParam, so the companion offset
			// stays consistent.
			Quaternion	rotation	= Quaternion.Euler(0.0f, mDirectionY + 180.0f, 0.0f);
			mRollingGuriUnitScript.aPosition	= aPosition + rotation * mRollingUnitPositionOffset;
		}
	}

	//--------------------------------------------------------------------------------
	//  くり丸くっつける
	//--------------------------------------------------------------------------------
	public void AddStickingGuriUnit(GuriUnitScript pGuriUnitScript)
	{
		if (mStickingGuriUnitScriptList == null) {
			return;
		}

		mStickingGuriUnitScriptList.Add(pGuriUnitScript);
		// The radius grows immediately with each new sticker.
		_ComputeStickingCollisionRadius();

		// Achievements are submitted only during active play. The thresholds are cumulative, so at
		// 40 or more all three are submitted on each add.
		if (mSlopeScript.paramPlayControlScript != null && mSlopeScript.paramPlayControlScript.aIsPlaying) {
			int count = mStickingGuriUnitScriptList.Count;

			// UGS ACHIEVEMENT: くっつけた数

			if(count >= 20)
			{
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.StickerExpert);
			}

			if(count >= 30)
			{
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.StickerMaster);
			}

			if(count >= 40)
			{
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.StickerGrandMaster);
			}
		}
	}

	//--------------------------------------------------------------------------------
	//  くり丸はなす
	//--------------------------------------------------------------------------------
	public void RemoveStickingGuriUnit(GuriUnitScript pGuriUnitScript)
	{
		if (mStickingGuriUnitScriptList == null) {
			return;
		}
		mStickingGuriUnitScriptList.Remove(pGuriUnitScript);
		// The radius shrinks again after removal.
		_ComputeStickingCollisionRadius();
	}

	//--------------------------------------------------------------------------------
	//  爆発
	//--------------------------------------------------------------------------------
	public void Explode()
	{
		if (paramExplosionParticles[0] != null) {
			mSlopeScript.InstantiateParticle(paramExplosionParticles[0], aPosition);
		}
		if (paramExplosionParticles[1] != null) {
			mSlopeScript.InstantiateParticle(paramExplosionParticles[1], aPosition);
		}

		// Blows units within the scaled explosion radius.
		mSlopeScript.BlowEnemyGuriUnit(aPosition, mExplosionRadius);

		mSlopeScript.aViewControlScript.Shake(0.4f, 12.0f, 4.0f);

		Vector3	lightPos	= aPosition;
		// The flash is raised by the base collision radius, not the grown one.
		lightPos.y			+= paramCollisionRadius;
		mSlopeScript.AddLight(lightPos, paramExplosionLightFlashDelay);

		mSlopeScript.AddMark(aPosition, paramExplosionMarkFlashDelay);

		// Destroyed only after all effects are spawned at its position.
		Destroy();
	}

	//--------------------------------------------------------------------------------
	//  相手のDUNGと当たっているか？の判定
	//--------------------------------------------------------------------------------
	public bool CheckDungCollision(DungUnitScript pDungUnitScript)
	{
		Vector3		distanceVector	= aPosition - pDungUnitScript.aPosition;
		float		distance		= mCollisionRadius + pDungUnitScript.aCollisionRadius;

		// Per-axis checks reject distant pairs cheaply before the squared sphere test, and no
		// square root is needed. With radii 0.5 and 0.6 (sum 1.1), an offset of (0.8, 0, 0.8)
		// passes the axis checks, but 1.28 > 1.21 gives false.
		if (
			(Mathf.Abs(distanceVector.x) <= distance) &&
			(Mathf.Abs(distanceVector.y) <= distance) &&
			(Mathf.Abs(distanceVector.z) <= distance) &&
		    (distanceVector.sqrMagnitude <= (distance * distance))
		) {
			return true;
		}

		return false;
	}

	//--------------------------------------------------------------------------------
	//  ローリングユニット作る
	//--------------------------------------------------------------------------------
	private void _CreateRollingGuriUnit()
	{
		UnitSpawnInfo	rollingUnitSpawnInfo;
		if (mUnitSpawnInfo != null) {
			// A fresh spawn info carries the companion scale and this dung's level.
			rollingUnitSpawnInfo	= new UnitSpawnInfo((System.Xml.XmlElement)null);
			rollingUnitSpawnInfo.aScale	= paramRollingUnitSpawnScale;
			rollingUnitSpawnInfo.aLevel	= mUnitSpawnInfo.aLevel;
		}
		else {
			rollingUnitSpawnInfo	= null;
		}

		mRollingGuriUnitScript	 = (GuriUnitScript)mSlopeScript.CreateFactoryUnit(mPlayEventList,
																						   paramRollingGuriUnitId,
																						   aPosition,
																						   rollingUnitSpawnInfo,
																						   mUnitSpawnNotePlayEvent);
		// The offset is scaled by spawn scale and kept for SetMoveParam and Push.
		mRollingUnitPositionOffset				= paramRollingUnitPositionOffset * mSpawnScale;
		mRollingGuriUnitScript.aPosition		= aPosition + aRotation * mRollingUnitPositionOffset;
		mRollingGuriUnitScript.aRotation		= aRotation * paramRollingUnitRotationOffset;
		mRollingGuriUnitScript.aRollingDungUnitScript	= this;
	}

	//--------------------------------------------------------------------------------
	//  くっつきによる半径計算
	//--------------------------------------------------------------------------------
	private void _ComputeStickingCollisionRadius()
	{
		// Three stickers with a bonus of 0.1, limit 0.5, base radius 1 and scale 2 give a radius
		// of (1+0.3)*2 = 2.6.
		float	bonus = mStickingGuriUnitScriptList.Count * mCollisionRadiusStickingBonus;
		if (bonus > mCollisionRadiusStickingBonusLimit) {
			bonus	= mCollisionRadiusStickingBonusLimit;
		}

		mCollisionRadius	= (paramCollisionRadius + bonus) * mSpawnScale;
	}
}
