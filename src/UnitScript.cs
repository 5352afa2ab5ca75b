/*
 * Base for pooled units on the slope. Spawn binds the unit to a play event list and its slope,
 * applies the spawn scale, runs OnUnitInit and enters the Spawn state, so it must be called before
 * the first Update. Each frame, Update first checks for destruction, then runs the virtual
 * OnUnitUpdate chain, where subclasses call base first and return false to be destroyed, and then
 * places the shadow. OnUnitDestroy hides the visual object and shadow, keeps them for reuse on the
 * next Spawn, and returns the unit to the slope's factory.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UnitScript : MonoBehaviour
{
	public int paramSecureCount = 0;
	public string paramObjectName = null;
	public GameObject paramShadowPrefab = null;
	public UnitAction paramSpawnAction = UnitAction.Normal;
	public bool paramTouchable = false;
	public float paramLifeTime = 100.0f;
	public float paramTransformHeightOffset = 0.5f;
	public float paramCollisionRadius = 0.5f;
	public float paramSpawnScale = 1.0f;
	public float paramObjectScale = 1.0f;
	public Vector3 paramObjectOffset = Vector3.zero;
	public float paramShadowScale = 1.0f;
	public Vector3 paramViewCenterOffset = Vector3.zero;
	
	protected int mUnitId = -1;
	protected PlayEventList mPlayEventList = null;
	protected SlopeScript mSlopeScript = null;
	protected float mHeightOffset = 0.0f;
	protected Transform mTransform = null;
	protected float mCollisionRadius = 0.0f;
	protected UnitSpawnInfo mUnitSpawnInfo = null;
	protected float mSpawnScale = 1.0f;
	protected float mSpeed = 0.0f;
	protected float mDirectionY = 0.0f;
	/// <summary>
	/// Frame delta scaled by the play tempo; all tempo-aware motion and the life timer use this
	/// instead of Time.deltaTime.
	/// </summary>
	protected float mTempoDelta = 0.0f;
	protected Transform mObjectTransform = null;
	protected Vector3 mObjectPrefabLocalScale = Vector3.one;
	protected ObjectScript mObjectScript = null;
	protected GameObject mShadow = null;
	protected Transform mShadowTransform = null;
	protected Vector3 mShadowLocalScale = Vector3.one;
	/// <summary>
	/// Shared across all units; each spawn takes the next value, so a live unit's mGuid is never 0,
	/// and 0 marks a destroyed unit.
	/// </summary>
	protected static uint sGuidCounter = 0;
	protected uint mGuid = 0;
	protected float mLifeTimer = 0.0f;
	protected UnitState mState = UnitState.None;
	protected UnitAction mAction = UnitAction.None;
	protected UnitSpawnNotePlayEvent mUnitSpawnNotePlayEvent = null;
	/// <summary>
	/// Created once and reused on later spawns, so re-adding it to the touch list allocates
	/// nothing.
	/// </summary>
	protected LinkedListNode<UnitScript> mTouchUnitListNode = null;

	public int aSecureCount { get { return paramSecureCount; } }
	public int aUnitId { get { return mUnitId; } set { mUnitId = value; } }
	public uint aGuid { get { return mGuid; } }
	public PlayEventList aPlayEventList { get { return mPlayEventList; } }
	public UnitState aState { get { return mState; } }
	/// <summary>
	/// Keeps the visual object's animation index in step with the action value.
	/// </summary>
	public UnitAction aAction { get { return mAction; } set { mAction = value; if (mObjectScript != null) { mObjectScript.aActionIndex = (int)value; } } }	
	/// <summary>
	/// Writes go through _SetPosition so the visual object follows the unit with its offset.
	/// </summary>
	public Vector3 aPosition { get { return mTransform.position; } set { _SetPosition(value); } }
	public Quaternion aRotation { get { return mTransform.rotation; } set { _SetRotation(value); } }
	public float aCollisionRadius { get { return mCollisionRadius; } }
	public float aSpeed { get { return mSpeed; } }
	public float aDirectionY { get { return mDirectionY; } }
	public UnitSpawnNotePlayEvent aUnitSpawnNotePlayEvent { get { return mUnitSpawnNotePlayEvent; } }
	public float aSpawnScale { get { return mSpawnScale; } }

	public abstract void SetMoveParam(float pSpeed, float pDirectionY);

	#region UNIT MESSAGE

	private void Update()
	{
		// The destroy check runs before the update, so a unit whose life ran out last frame is
		// removed without updating again.
		if (OnUnitCheckDestroy())
		{
			OnUnitDestroy();
			return;
		}

		if (!OnUnitUpdate())
		{
			OnUnitDestroy();
			return;
		}

		OnUnitShadowUpdate();
	}

	protected virtual void OnUnitInit()
	{
		mSpeed = 0.0f;
		mDirectionY = 0.0f;
		mTempoDelta = 0.0f;
		// A paramLifeTime of zero or less means the unit never expires from age.
		mLifeTimer = paramLifeTime > 0 ? paramLifeTime : float.MaxValue;
		mState = UnitState.None;
		mAction = paramSpawnAction;
		mGuid = ++sGuidCounter;
		
		_CreateUnitObject();
		
		if (paramShadowPrefab != null)
		{
			_CreateUnitShadow();
		}

		// Rigidbodies start kinematic without gravity; only SetPhysicsState hands the unit over to
		// physics.
		if (this.rigidbody != null)
		{
			this.rigidbody.isKinematic = true;
			this.rigidbody.useGravity = false;
		}

		if (paramTouchable)
		{
			if (mTouchUnitListNode == null)
			{
				mTouchUnitListNode = new LinkedListNode<UnitScript>(this);
			}

			mSlopeScript.AddTouchUnitSearchList(mTouchUnitListNode);
		}
	}

	protected virtual bool OnUnitUpdate()
	{		
		mTempoDelta = Time.deltaTime * mPlayEventList.aPlayTempo;
		mLifeTimer -= mTempoDelta;

		// The spawn info steers the unit only while it is in Spawn.
		if (mState == UnitState.Spawn && mUnitSpawnInfo != null)
		{
			mUnitSpawnInfo.ControlUnit(mPlayEventList, this);
		}
		
		return true;
	}

	protected virtual void OnUnitDestroy()
	{
		if (mObjectScript != null)
		{
			mObjectScript.aVisible = false;
			mObjectScript.gameObject.SetActive(false);
		}

		if (mShadow != null)
		{
			mShadow.SetActive(false);
		}
		
		// A node that is in no list has a null List, and that case is skipped.
		if (mTouchUnitListNode != null && mTouchUnitListNode.List != null)
		{
			mTouchUnitListNode.List.Remove(mTouchUnitListNode);
		}
		
		// After this, mTransform and mSlopeScript are null until the next Spawn, so aPosition and
		// slope calls are unusable on a destroyed unit.
		mSlopeScript.DestroyFactoryUnit(this);
		mUnitSpawnNotePlayEvent = null;
		mPlayEventList = null;
		mSlopeScript = null;
		mTransform = null;
		mUnitSpawnInfo = null;
		mGuid = 0;
	}

	protected virtual bool OnUnitCheckDestroy()
	{
		if (mLifeTimer <= 0.0f)
		{
			if (!mSlopeScript.aIsAutoItemGet)
			{
				Debug.Log("if (mLifeTimer <= 0.0f) - " + this.gameObject + " position=" + this.aPosition);
			}

			return true;
		}

		// The unit is also removed once it leaves the slope's z window or falls below its bottom.
		if (mTransform.position.z < mSlopeScript.paramUnitDestroyMinZ ||
			mTransform.position.z > mSlopeScript.paramUnitDestroyMaxZ ||
			mTransform.position.y < mSlopeScript.paramUnitDestroyBottom)
		{			
			return true;
		}

		return false;
	}

	protected virtual void OnUnitShadowUpdate()
	{
		if (mShadowTransform != null)
		{
			mShadowTransform.position = mSlopeScript.GetShadowPosition(mTransform.position);
		}
	}

	#endregion
	
	public virtual void SetSpawnState(UnitAction pSpawnAction)
	{
		mState = UnitState.Spawn;
		aAction = pSpawnAction;
	}
	
	public virtual void SetComebackState(UnitAction pComebackAction)
	{
		mState = UnitState.Comeback;
		aAction = pComebackAction;
	}
	
	public virtual void SetPhysicsState(UnitAction pPhysicsAction)
	{
		mState = UnitState.Physics;
		aAction = pPhysicsAction;

		if (this.rigidbody != null)
		{
			this.rigidbody.isKinematic = false;
			this.rigidbody.useGravity = true;
		}
	}
	
	public virtual void SetStopState(UnitAction pStopAction)
	{
		mState = UnitState.Stop;
		aAction = pStopAction;
	}
	
	public virtual void SetBlowState(UnitAction pBlowAction)
	{	
		mState = UnitState.Blow;
		aAction = pBlowAction;
	}
	
	public virtual void SetStickState(UnitAction pStickAction)
	{			
		mState = UnitState.Stick;
		aAction = pStickAction;
	}
	
	public void Spawn(PlayEventList pPlayEventList, Vector3 pPosition, Quaternion pRotation, UnitSpawnInfo pUnitSpawnInfo, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		mUnitSpawnNotePlayEvent = pUnitSpawnNotePlayEvent;
		mPlayEventList = pPlayEventList;
		mSlopeScript = pPlayEventList.aSlopeScript;
		mTransform = this.gameObject.transform;
		mTransform.position = pPosition;
		mTransform.rotation = pRotation;
		mUnitSpawnInfo = pUnitSpawnInfo;
		
		float lSpawnScale;
		if (pUnitSpawnInfo != null)
		{
			lSpawnScale = pUnitSpawnInfo.aScale;
		}
		else
		{
			lSpawnScale = paramSpawnScale;
		}		
		_ChangeSpawnScale(lSpawnScale);
		
		OnUnitInit();
		
		// Runs after OnUnitInit, which resets mState to None, so every spawned unit starts in
		// Spawn. The scale is applied before init because _CreateUnitObject reads mSpawnScale.
		SetSpawnState(paramSpawnAction);
	}
	
	public void ResetLifeTime()
	{
		// Zero life makes the next Update's OnUnitCheckDestroy destroy the unit.
		mLifeTimer = 0.0f;
	}

	public void Destroy()
	{
		OnUnitDestroy();
	}

	public bool CheckDungCollision(bool pIsHit)
	{
		// Checks the dung buckets for this z and the buckets on each side. A null bucket means
		// there is no list there.
		for (int lSearchIndex = -1; lSearchIndex <= 1; lSearchIndex++)
		{
			LinkedList<DungUnitScript> lDungUnitList = mSlopeScript.GetDungUnitSearchList(aPosition.z, lSearchIndex);
			if (lDungUnitList == null)
			{
				continue;
			}
			LinkedListNode<DungUnitScript> lDungUnitNode = lDungUnitList.First;		
			while (lDungUnitNode != null)
			{
				DungUnitScript lDungUnitScript = lDungUnitNode.Value;
				lDungUnitNode = lDungUnitNode.Next;
				// Only dung that is under physics or can be rolled can collide.
				if (lDungUnitScript.aState != UnitState.Physics &&
					!lDungUnitScript.aIsRollable)
				{
					continue;
				}
				
				Vector3 lCheckVector = aPosition - lDungUnitScript.aPosition;
				float lDistance = mCollisionRadius + lDungUnitScript.aCollisionRadius;
				// Cheap per-axis rejection before the exact sphere test. For example, with radii
				// 0.5+0.5=1 and offset (0.8,0,0.8), the box test passes but sqrMagnitude 1.28 > 1
				// rejects it.
				if (Mathf.Abs(lCheckVector.x) > lDistance ||
					Mathf.Abs(lCheckVector.y) > lDistance ||
					Mathf.Abs(lCheckVector.z) > lDistance)
				{
					continue;
				}
				if (lCheckVector.sqrMagnitude > lDistance * lDistance)
				{
					continue;
				}
				
				// A hit on resting dung rolls it with the same -1.1 z force used elsewhere; after
				// that, Collide gets the vector from the dung to this unit and the search stops at
				// the first contact.
				if (pIsHit && lDungUnitScript.aState != UnitState.Physics)
				{
					Vector3 lBlowforce = new Vector3(0.0f, 0.0f, -1.1f);
					mSlopeScript.RollDungUnit(lDungUnitScript, lDungUnitScript.aPosition, lBlowforce, false, true);
				}
				Collide(aPosition, lCheckVector, lDungUnitScript);
				return true;
			}
		}
		
		return false;		
	}

	public virtual void Collide(Vector3 pCollisionPoint, Vector3 pCollisionVector, DungUnitScript pDungUnitScript)
	{
	}

	public virtual void Blow(Vector3 pBlowPoint, Vector3 pBlowVector)
	{
	}

	public virtual void Touch(Vector3 pTouchPoint)
	{		
	}

	/// <summary>
	/// Steps toward the target by pMoveSpeed×mTempoDelta and returns true only on the frame it
	/// snaps onto it. For example, at distance 3 with speed 2 and delta 0.5, it moves 1 and returns
	/// false.
	/// </summary>
	public bool MoveToPosition(Vector3 pDstPosition, float pMoveSpeed)
	{
		Vector3 lVector = pDstPosition - aPosition;
		float lVectorMagnitude = lVector.magnitude;
		float lMoveDistance = pMoveSpeed * mTempoDelta;		
		if (lVectorMagnitude > lMoveDistance)
		{
			lVector.Normalize();
			aPosition += lVector * lMoveDistance;
			return false;
		}
		else
		{
			aPosition = pDstPosition;
			return true;
		}
	}
	
	public virtual void ChangeScale(float pChangeScale)
	{
		_ChangeSpawnScale(pChangeScale);
		
		if (mObjectTransform != null)
		{
			// The object offset is rotated by the object's rotation and scaled, matching
			// _SetPosition.
			mObjectTransform.position = mTransform.position + mObjectTransform.rotation * (paramObjectOffset * mSpawnScale);
			mObjectTransform.localScale = mObjectPrefabLocalScale * paramObjectScale * mSpawnScale;
		}
		
		if (mShadowTransform != null)
		{
			mShadowTransform.localScale = mShadowLocalScale * paramShadowScale * mSpawnScale;
		}
	}

	public Vector3 GetViewCenter()
	{
		return aPosition + paramViewCenterOffset * mSpawnScale;
	}

	public void ShowEventMessage(string pMessage, float pDelay)
	{
		if (mPlayEventList.aSlopeScript.aGUIScript != null)
		{
			mSlopeScript.aGUIScript.ShowEventMessage(pMessage, pDelay);
		}
	}	

	private void _CreateUnitObject()
	{
		// An empty name means the unit has no visual object, and mObjectTransform stays null.
		if (paramObjectName == string.Empty)
		{
			return;
		}
		
		// The visual object is instantiated only on the first spawn; later spawns reactivate and
		// reposition it.
		if (mObjectScript == null)
		{
			int lObjectIndex = mSlopeScript.aObjectResourceScript.FindResourceIndex(paramObjectName);
			if (lObjectIndex < 0)
			{
				Debug.LogError("can't find object:" + paramObjectName);
				return;
			}
			
			GameObject lObjectGameObject = mSlopeScript.aObjectResourceScript.InstantiateResource(lObjectIndex);
			mObjectTransform = lObjectGameObject.transform;
			mObjectTransform.parent = mSlopeScript.aInstantiatedObjectParentTransform;
			mObjectScript = lObjectGameObject.GetComponent<ObjectScript>();
			mObjectPrefabLocalScale = mObjectTransform.localScale;
		}
		
		mObjectScript.gameObject.SetActive(true);
		mObjectScript.aActionIndex = (int)mAction;
		mObjectScript.aVisible = true;
		mObjectTransform.position = mTransform.position + paramObjectOffset * mSpawnScale;
		mObjectTransform.rotation = mTransform.rotation;
		mObjectTransform.localScale = mObjectPrefabLocalScale * paramObjectScale * mSpawnScale;
		mObjectScript.aRotationOffsetAngles = Vector3.zero;
	}
	
	private void _CreateUnitShadow()
	{
		if (mShadow == null)
		{			
			mShadow = GameObject.Instantiate(paramShadowPrefab, mSlopeScript.GetShadowPosition(mTransform.position), mSlopeScript.aSlopeRotation) as GameObject;
			mShadowTransform = mShadow.transform;
			mShadowTransform.parent = mSlopeScript.aInstantiatedShadowParentTransform;
			mShadowLocalScale = mShadowTransform.localScale;
		}
		else
		{
			// A reused shadow is placed at the unit for now; OnUnitShadowUpdate moves it onto the
			// slope at the end of the frame.
			mShadowTransform.position = mTransform.position;
		}
		mShadowTransform.localScale = mShadowLocalScale * paramShadowScale * mSpawnScale;
		mShadow.SetActive(true);
	}
	
	protected void _ShowShadow(bool pShow)
	{
		if (mShadow != null)
		{
			mShadow.SetActive(pShow);
		}
	}

	private void _SetPosition(Vector3 pPosition)
	{
		mTransform.position = pPosition;
		if (mObjectTransform != null)
		{
			mObjectTransform.position = pPosition + mObjectTransform.rotation * (paramObjectOffset * mSpawnScale);
		}
	}
	
	private void _SetRotation(Quaternion pRotation)
	{
		mTransform.rotation = pRotation;
		if (mObjectTransform != null)
		{
			mObjectTransform.rotation = mTransform.rotation;
		}
	}
	
	/// <summary>
	/// Places the unit on the slope surface and rescales it uniformly. For example, scale 2 with
	/// height offset 0.5 sets y to slope height + 1, and a 0.5 collision radius becomes 1. It needs
	/// mTransform and mSlopeScript to be set first.
	/// </summary>
	private void _ChangeSpawnScale(float pSpawnScale)
	{
		mSpawnScale = pSpawnScale;
		Vector3 lPosition = mTransform.position;
		lPosition.y = mSlopeScript.GetSlopeHeight(lPosition) + paramTransformHeightOffset * mSpawnScale;
		mTransform.position = lPosition;
		mTransform.localScale = new Vector3(mSpawnScale, mSpawnScale, mSpawnScale);
		mCollisionRadius = paramCollisionRadius * mSpawnScale;
	}
}
