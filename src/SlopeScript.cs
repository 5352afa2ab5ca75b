/*
 * Runs the playfield of a game played on an inclined slope. Start derives the slope direction,
 * enemy lanes and roll constants, and builds the search lists and per-id free lists that every
 * later call reads, so it must run first. Units are drawn from the free lists by CreateFactoryUnit
 * and handed back by DestroyFactoryUnit, which deactivates them instead of destroying them. Drag
 * gestures become either a roll force or a sideways slide in RollDungUnit, and touches and blasts
 * are resolved against the search lists. Each Update refreshes the logical screen size, counts
 * down the timers, fades colors during a day/night change, recycles finished flash lights and
 * marks, and reads tilt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SlopeScript : MonoBehaviour
{
	/// <summary>
	/// None doubles as the number of real time zones: the two color arrays below are sized with it
	/// and indexed by (int)TimeZone, so they hold one entry each for Daytime and Night.
	/// </summary>
	public enum TimeZone
	{
		Daytime,
		Night,
		None
	};
	
	/// <summary>
	/// Unit id of the lowest-grade bonus item. Bonus items take consecutive ids from here in
	/// paramUnitScriptTable, and Start counts them only up to the first null entry.
	/// </summary>
	public int paramBonusItemUnitIdBase = 10;

	public PlayDataScript paramPlayDataScript;
	public PlayControlScript paramPlayControlScript;
	public ViewControlScript paramViewControlScript;
	public GUIScript paramGUIScript;
	public UIPanelScript[] paramUIPanelScriptTypeTable;
	public UIImageScript[] paramUIImageScriptTypeTable;
	public ObjectResourceScript paramObjectResourceScript;
	public GameObject paramTopCenterSphere;
	public GameObject paramBottomCenterSphere;
	/// <summary>
	/// Prefabs indexed by unit id. The same index selects the free list and the instance count, so
	/// any id passed to CreateFactoryUnit must lie within this array.
	/// </summary>
	public UnitScript[] paramUnitScriptTable;
	public Vector3 paramPlayerSpawnPosition = new Vector3( 0.0f, 0.5f, 3.0f );
	/// <summary>
	/// Start spreads paramEnemyLaneNum lane positions evenly from start to end, both ends included.
	/// With the defaults the line is 5 units wide, so 21 lanes are 0.25 apart. The lane count must
	/// be at least 2, because the spacing divides by count minus one.
	/// </summary>
	public Vector3 paramEnemySpawnLineStart = new Vector3( -2.5f, -2.868226f, -19.10744f );
	public Vector3 paramEnemySpawnLineEnd = new Vector3( 2.5f, -2.868226f, -19.10744f );
	public int paramEnemyLaneNum = 21;
	public float paramReadyLineZ = -1.5f;
	/// <summary>
	/// RollDungUnit rejects a checked roll unless the unit's z lies between the far limit (-3) and
	/// the near limit (-2).
	/// </summary>
	public float paramRollLimitNearZ = -2.0f;
	public float paramRollLimitFarZ = -3.0f;
	/// <summary>
	/// Start divides this by the logical screen height. A drag of the same fraction of the screen
	/// therefore gives the same force at any resolution.
	/// </summary>
	public float paramRollForce = 60.0f;
	public float paramReadyToRollSpeed = 3.0f;
	public float paramReadyToRollDelay = 0.1f;
	public float paramUnitDestroyMinZ = -20.0f;
	public float paramUnitDestroyMaxZ = 5.0f;
	public float paramUnitDestroyBottom = -10.0f;
	public float paramTouchLineZ = 0.5f;
	public float paramSideMinX = -3.0f;
	public float paramSideMaxX = 3.0f;
	public float paramItemLineZ = -5.0f;
	public float paramMejooLineZ;
	public int paramMejooUnitId = 5;
	public float paramMejooSlotWidth = 0.5f;
	public float paramSideBounceScale = 1.0f;
	public float paramDungBounceScale = 0.5f;
	public float paramDungBounceForceMin = 0.1f;
	public float paramDungBounceForceMax = 0.5f;
	public float paramGuriBounceScale = 1.0f;
	public float paramGuriBounceForceMin = 6.0f;
	public float paramGuriBounceForceMax = 9.0f;
	public float paramGuriGravity = -20.0f;
	public bool paramEnableVibration = true;
	public bool paramEnableInputAccelerometer = true;
	public float paramDungInputAccelerometerSpeed = 1.0f;
	/// <summary>
	/// TouchUnit accepts a unit when its projected center lies within this fraction of the screen
	/// height on each axis. At 0.025 on a 1280-pixel-high screen that is 32 pixels.
	/// </summary>
	public float paramTouchRadiusScreenHeightRatio = 0.025f;
	public Vector3 paramSlopeRotationAngles = new Vector3( 350.0f, 0.0f, 0.0f );
	public float paramShadowOffset = 0.2f;
	public AudioClip[] paramBGMs;
	public AudioClip paramGetItemSound;
	public TimeZone paramStartTimeZone = TimeZone.Night;
	public Light paramTimeZoneLight;
	public Color[] paramTimeZoneAmbientColor = new Color[(int)TimeZone.None];
	public Color[] paramTimeZoneDiffuseColor = new Color[(int)TimeZone.None];
	public Color paramDungLightColor = Color.white;
	public GameObject paramFlashLightPrefab;
	public GameObject paramFlashMarkPrefab;
	public GameObject[] paramSkyObjects;
	public GUIText paramLogGUIText;
	public UILabel[] paramDebugLabels;
	
	/// <summary>
	/// These parents are found by name in Start and stay null when the scene lacks them; instances
	/// are then parented to null, which puts them at the scene root.
	/// </summary>
	Transform mInstantiatedUnitParentTransform;
	Transform mInstantiatedObjectParentTransform;
	Transform mInstantiatedShadowParentTransform;
	Transform mInstantiatedLightParentTransform;
	Transform mInstantiatedMarkParentTransform;
	Transform mInstantiatedParticleParentTransform;
	/// <summary>
	/// Logical screen size. In horizontal mode width and height are swapped because the projection
	/// is rotated, and Update refreshes both every frame.
	/// </summary>
	int mScreenWidth;
	int mScreenHeight;
	PlayData mPlayData;
	Vector3 mSlopeUpVector;
	Vector3 mSlopeDownVector;
	/// <summary>
	/// Rise per unit of z along the slope (up.y / up.z). Multiplying a z by it gives the surface
	/// height at that z, as GetSlopeHeight does.
	/// </summary>
	float mSlopeRatio;
	Vector3 mEnemyLaneUnitVector;
	Vector3[] mEnemyLanePositions;
	float mRollForceScale;
	float mRollDragAngleTanLimit;
	float mRollCorrectionAngleSin;
	float mRollCorrectionAngleCos;
	float mRollCorrectionAngleTan;
	DungUnitScript mReadyToRollDungUnitScript;	// タッチ前に置いているウンコ
	float mReadyToRollTimer;	// 一定時間後にタッチ前のウンコを動かす
	/// <summary>
	/// Cleared by the first roll that goes through RollDungUnit; nothing in this class sets it back
	/// to true.
	/// </summary>
	bool mCheckReadyToRoll = true;
	MejooItemUnitScript[] mMejooItemUnitScripts;
	Vector3[] mMejooItemUnitPositions;
	int mMejooCount;
	LinkedList<MejooItemUnitScript> mReleasedMejooItemUnitScriptList = new LinkedList<MejooItemUnitScript>();
	int mUnitRowCount;
	/// <summary>
	/// Dung units bucketed by row, one list per whole unit of -z. GetDungUnitSearchList turns a z
	/// into its row.
	/// </summary>
	LinkedList<DungUnitScript>[] mDungUnitSearchLists;
	LinkedList<PlayerDungUnitScript> mPlayerDungUnitSearchList;
	LinkedList<EnemyGuriUnitScript> mEnemyGuriUnitSearchList;
	LinkedList<UnitScript> mTouchUnitSearchList;
	/// <summary>
	/// Counts instances actually instantiated per id. Units reused from a free list are not counted
	/// again.
	/// </summary>
	int[] mUnitCounts;
	/// <summary>
	/// Free lists per unit id. DestroyFactoryUnit adds to the front and CreateFactoryUnit takes
	/// from the front, so the most recently returned instance is reused first.
	/// </summary>
	LinkedList<UnitScript>[] mUnitScriptFactoryLists;
	int mBonusItemUnitCount;
	int mBestBonusItemUnitId;
	Vector3 mInputAccelerometer = Vector3.zero;
	Quaternion mSlopeRotation;
	/// <summary>
	/// Becomes true only in SetMejooSlot. Until then, PlayBGM calls marked as play events are
	/// ignored.
	/// </summary>
	bool mEnablePlayEventBGM;
	TimeZone mTimeZone;
	float mTimeZoneChangeTimer;
	bool mIsEnableDungLight;
	Color mDungLightColor;
	/// <summary>
	/// Lights and marks move between their active and factory lists as whole nodes, so a pooled
	/// object keeps the same LinkedListNode for its whole life.
	/// </summary>
	LinkedList<SlopeLightScript> mActiveLightList = new LinkedList<SlopeLightScript>();
	LinkedList<SlopeLightScript> mFactoryLightList = new LinkedList<SlopeLightScript>();
	LinkedList<SlopeMarkScript> mActiveMarkList = new LinkedList<SlopeMarkScript>();
	LinkedList<SlopeMarkScript> mFactoryMarkList = new LinkedList<SlopeMarkScript>();
	bool mGamePaused;
	bool mIsGuiding;
	AudioSource mAudio;
	BossUnitScript mBossUnitScript;

	/// <summary>
	/// Length of the day/night color fade, and also the time given to BGMScript.FadeOut when the
	/// zone changes.
	/// </summary>
	public const float cTimeZoneChangeDelay = 2.0f;
	public const float cMejooMoveDelay = 10.0f;
	public const float cAccelerometerThreshold = 0.35f;
	/// <summary>
	/// Rescales tilt past the dead zone back to the 0..1 range: 1 / (1 - 0.35) is about 1.538.
	/// </summary>
	public const float cAccelerometerThresholdCorrection = 1.0f/(1.0f-cAccelerometerThreshold);
	/// <summary>
	/// RollDungUnit treats a drag as a roll only if it points more than 15 degrees away from the
	/// sideways axis toward -z; tan 15 is about 0.268.
	/// </summary>
	public const float cRollDragAngleLimit = 15.0f;
	/// <summary>
	/// Rolls between 15 and 30 degrees off the sideways axis are bent to exactly 30 degrees,
	/// keeping their length.
	/// </summary>
	public const float cRollCorrectionAngle = 30.0f;
	
	/// <summary>
	/// Read-only access for other scripts. Arrays and lists are returned by reference, so callers
	/// share and can change the same instances.
	/// </summary>
	public int aScreenWidth{ get{ return mScreenWidth; } }
	public int aScreenHeight{ get{ return mScreenHeight; } }
	public PlayData aPlayData{ get{ return mPlayData; } }
	public PlayControlScript aPlayControlScript{ get{ return paramPlayControlScript; } }
	public ViewControlScript aViewControlScript{ get{ return paramViewControlScript; } }
	public GUIScript aGUIScript{ get{ return paramGUIScript; } }
	public ObjectResourceScript aObjectResourceScript{ get{ return paramObjectResourceScript; } }
	public Vector3 aSlopeUpVector{ get{ return mSlopeUpVector; } }
	public Vector3 aSlopeDownVector{ get{ return mSlopeDownVector; } }
	public float aSlopeRatio{ get{ return mSlopeRatio; } }
	public Vector3[] aEnemyLanePositions{ get{ return mEnemyLanePositions; } }
	public DungUnitScript aReadyToRollDungUnitScript{ get{ return mReadyToRollDungUnitScript; } }
	public float aReadyToRollTimer{ get{ return mReadyToRollTimer; } }
	public float aReadyLineZ{ get{ return paramReadyLineZ; } }
	public float aTouchLineZ{ get{ return paramTouchLineZ; } }
	public float aSideMinX{ get{ return paramSideMinX; } }
	public float aSideMaxX{ get{ return paramSideMaxX; } }
	public float aItemLineZ{ get{ return paramItemLineZ; } }
	public MejooItemUnitScript[] aMejooItemUnitScripts{ get{ return mMejooItemUnitScripts; } }
	public int aMejooCount{ get{ return mMejooCount; } }
	public LinkedList<MejooItemUnitScript> aReleasedMejooItemUnitScriptList{ get{ return mReleasedMejooItemUnitScriptList; } }
	public bool aEnableInputAccelerometer{ get{ return paramEnableInputAccelerometer; } set{ paramEnableInputAccelerometer = value; } }
	public Vector3 aInputAccelerometer{ get{ return mInputAccelerometer; } }
	public Quaternion aSlopeRotation{ get{ return mSlopeRotation; } }
	public bool aIsEnableDungLight{ get{ return mIsEnableDungLight; } }
	public Color aDungLightColor{ get{ return mDungLightColor; } }
	public TimeZone aTimeZone{ get{ return mTimeZone; } }
	public Transform aInstantiatedUnitParentTransform{ get{ return mInstantiatedUnitParentTransform; } }
	public Transform aInstantiatedObjectParentTransform{ get{ return mInstantiatedObjectParentTransform; } }
	public Transform aInstantiatedShadowParentTransform{ get{ return mInstantiatedShadowParentTransform; } }
	public Transform aInstantiatedLightParentTransform{ get{ return mInstantiatedLightParentTransform; } }
	public Transform aInstantiatedMarkParentTransform{ get{ return mInstantiatedMarkParentTransform; } }
	public Transform aInstantiatedParticleParentTransform{ get{ return mInstantiatedParticleParentTransform; } }
	public bool aIsGuiding{ get{ return mIsGuiding; } set{ mIsGuiding = value; } }
	public bool aIsAutoItemGet{ get{ return paramPlayDataScript.paramEnableRollDungEvent; } }
	public bool aGamePaused{ get{ return mGamePaused; } }
	public BossUnitScript aBossUnitScript{ get{ return mBossUnitScript; } set{ mBossUnitScript = value; } }

	// Unity default methods
	void Start()
	{
		// Missing references are only logged and execution goes on. A null play data script or
		// slope sphere then throws a NullReferenceException further down.
		if( paramViewControlScript == null )
		{
			Debug.LogError( "paramViewControlScript is null" );
		}
		if( paramPlayDataScript == null )
		{
			Debug.LogError( "paramPlayDataScript is null" );
		}
		if( paramTopCenterSphere == null )
		{
			Debug.LogError( "paramTopCenterSphere is null" );
		}
		if( paramBottomCenterSphere == null )
		{
			Debug.LogError( "paramBottomCenterSphere is null" );
		}
		if( paramTimeZoneLight == null )
		{
			Debug.LogError( "paramTimeZoneLight is null" );
		}
		if( paramFlashLightPrefab == null )
		{
			Debug.LogError( "paramFlashLightPrefab is null" );
		}
		if( paramFlashMarkPrefab == null )
		{
			Debug.LogError( "paramFlashMarkPrefab is null" );
		}
		if( paramGetItemSound == null )
		{
			Debug.LogError( "paramGetItemSound is empty - " + gameObject );
		}
		// Each parent is looked up by exact name; one that is absent leaves its transform null.
		GameObject lInstantiatedUnitParentObject = GameObject.Find( "_Instantiated Units" );
		if( lInstantiatedUnitParentObject != null )
		{
			mInstantiatedUnitParentTransform = lInstantiatedUnitParentObject.transform;
		}
		GameObject lInstantiatedObjectParentObject = GameObject.Find( "_Instantiated Objects" );
		if( lInstantiatedObjectParentObject != null )
		{
			mInstantiatedObjectParentTransform = lInstantiatedObjectParentObject.transform;
		}
		GameObject lInstantiatedShadowParentObject = GameObject.Find( "_Instantiated Shadows" );
		if( lInstantiatedShadowParentObject != null )
		{
			mInstantiatedShadowParentTransform = lInstantiatedShadowParentObject.transform;
		}
		GameObject lInstantiatedLightParentObject = GameObject.Find( "_Instantiated Lights" );
		if( lInstantiatedLightParentObject != null )
		{
			mInstantiatedLightParentTransform = lInstantiatedLightParentObject.transform;
		}
		GameObject lInstantiatedMarkParentObject = GameObject.Find( "_Instantiated Marks" );
		if( lInstantiatedMarkParentObject != null )
		{
			mInstantiatedMarkParentTransform = lInstantiatedMarkParentObject.transform;
		}
		GameObject lInstantiatedParticleParentObject = GameObject.Find( "_Instantiated Particles" );
		if( lInstantiatedParticleParentObject != null )
		{
			mInstantiatedParticleParentTransform = lInstantiatedParticleParentObject.transform;
		}
		// Init runs before aPlayData is read, so mPlayData receives the initialised data.
		paramPlayDataScript.Init();
		mPlayData = paramPlayDataScript.aPlayData;
		if( PlayData.sConfig.mHorizontalMode )
		{
			// The field of view is scaled by height over width plus one degree, then the
			// projection is rotated -90 degrees about z. For example, 60 degrees on 1920x1080
			// becomes 60*1080/1920 + 1 = 34.75.
			Camera.main.fieldOfView = Camera.main.fieldOfView*Screen.height/Screen.width + 1.0f;
			Quaternion lRotationMatrix = Quaternion.Euler( 0.0f, 0.0f, -90.0f );
			Matrix4x4 lTransformMatrix = Matrix4x4.TRS( Vector3.zero, lRotationMatrix, Vector3.one );
			Camera.main.projectionMatrix = Camera.main.projectionMatrix*lTransformMatrix;
			mScreenWidth = Screen.height;
			mScreenHeight = Screen.width;
		}
		else
		{
			mScreenWidth = Screen.width;
			mScreenHeight = Screen.height;
		}
		LogText( string.Format("ScreenSize({0},{1})", mScreenWidth, mScreenHeight) );
		UIPanelScript.InitFactoryUIPanel( paramGUIScript, paramUIPanelScriptTypeTable );
		UIImageScript.InitFactoryUIImage( paramGUIScript, paramUIImageScriptTypeTable );
		// x is zeroed so the slope tilts only in y and z. For example, if the unit up vector is
		// (0, 0.15, 0.99), the ratio is about 0.152 and z = -10 lies at height -1.52.
		mSlopeUpVector = paramTopCenterSphere.transform.position - paramBottomCenterSphere.transform.position;
		mSlopeUpVector.x = 0.0f;
		mSlopeUpVector.Normalize();
		mSlopeDownVector = -mSlopeUpVector;
		mSlopeRatio = mSlopeUpVector.y/mSlopeUpVector.z;
		// Step between adjacent lanes. With the defaults it is (5, 0, 0) / 20 = 0.25 in x, so lane
		// 0 is at x = -2.5 and lane 20 at x = 2.5.
		mEnemyLaneUnitVector = (paramEnemySpawnLineEnd - paramEnemySpawnLineStart)/(paramEnemyLaneNum - 1);
		mEnemyLanePositions = new Vector3[paramEnemyLaneNum];
		for( int i = 0; i < paramEnemyLaneNum; ++i )
		{
			mEnemyLanePositions[i] = paramEnemySpawnLineStart + mEnemyLaneUnitVector*i;
		}
		// Force per pixel of drag. With the default 60 and a 1280-pixel height, that is about
		// 0.047.
		mRollForceScale = paramRollForce/mScreenHeight;
		mRollDragAngleTanLimit = Mathf.Tan( cRollDragAngleLimit*Mathf.Deg2Rad );
		mRollCorrectionAngleSin = Mathf.Sin( cRollCorrectionAngle*Mathf.Deg2Rad );
		mRollCorrectionAngleCos = Mathf.Cos( cRollCorrectionAngle*Mathf.Deg2Rad );
		mRollCorrectionAngleTan = Mathf.Tan( cRollCorrectionAngle*Mathf.Deg2Rad );
		// One row per whole unit of z from 0 down to the bottom sphere. With the bottom at z =
		// -20.4 the cast gives (int)21.4 = 21 rows.
		mUnitRowCount = (int)(-paramBottomCenterSphere.transform.position.z + 1);
		mDungUnitSearchLists = new LinkedList<DungUnitScript>[mUnitRowCount];
		for( int i = 0; i < mUnitRowCount; ++i )
		{
			mDungUnitSearchLists[i] = new LinkedList<DungUnitScript>();
		}
		mPlayerDungUnitSearchList = new LinkedList<PlayerDungUnitScript>();
		mEnemyGuriUnitSearchList = new LinkedList<EnemyGuriUnitScript>();
		mTouchUnitSearchList = new LinkedList<UnitScript>();
		mUnitCounts = new int[paramUnitScriptTable.Length];
		mUnitScriptFactoryLists = new LinkedList<UnitScript>[paramUnitScriptTable.Length];
		for( int i = 0; i < paramUnitScriptTable.Length; ++i )
		{
			mUnitCounts[i] = 0;
			mUnitScriptFactoryLists[i] = new LinkedList<UnitScript>();
		}
		mBonusItemUnitCount = 0;
		// Counts consecutive non-null prefabs from the base id and stops at the first gap. For
		// example, base 10 with ids 10..13 filled and 14 null gives 4 bonus items and a best id of
		// 13; with no bonus prefab the best id becomes base - 1.
		for( int i = paramBonusItemUnitIdBase; i < paramUnitScriptTable.Length; ++i )
		{
			if( paramUnitScriptTable[i] != null )
			{
				++mBonusItemUnitCount;
			}
			else
			{
				break;
			}
		}
		mBestBonusItemUnitId = paramBonusItemUnitIdBase + (mBonusItemUnitCount - 1);
		mSlopeRotation = Quaternion.Euler( paramSlopeRotationAngles );
		mTimeZone = paramStartTimeZone;
		if( paramTimeZoneLight != null )
		{
			RenderSettings.ambientLight = paramTimeZoneAmbientColor[(int)mTimeZone];
			paramTimeZoneLight.color = paramTimeZoneDiffuseColor[(int)mTimeZone];
		}
		mDungLightColor = paramDungLightColor;
		// mAudio must be set here for PlayGetItemSound to work.
		mAudio = this.audio;
		if( mAudio == null )
		{
			Debug.LogError( "no audio - " + gameObject );
		}
		// Runs the whole change sequence with source equal to destination and a factor of 1, so
		// the start zone takes effect at once. At Night the dung lights go on at full color; at
		// Daytime their color becomes black and they are switched off. The BGM request here is a
		// play event, so it is ignored until SetMejooSlot has run, while the volume is still set
		// to maximum.
		_StartTimeZoneEnvironmentChange( mTimeZone, mTimeZone );
		_ChangeTimeZoneEnvironment( mTimeZone, mTimeZone, 1.0f );
		_EndTimeZoneEnvironmentChange( mTimeZone, mTimeZone );
	}

	/// <summary>
	/// The ready-to-roll timer is only counted down here and exposed through aReadyToRollTimer;
	/// nothing in this class acts when it reaches zero.
	/// </summary>
	void Update()
	{
		if( PlayData.sConfig.mHorizontalMode )
		{
			mScreenWidth = Screen.height;
			mScreenHeight = Screen.width;
		}
		else
		{
			mScreenWidth = Screen.width;
			mScreenHeight = Screen.height;
		}
		if( mReadyToRollTimer > 0.0f )
		{
			mReadyToRollTimer -= Time.deltaTime;
		}
		// mTimeZone already holds the destination, so the source is the other zone. The factor
		// rises from 0 to 1: half a second into the 2-second change the timer is 1.5 and the
		// factor is 0.25. The timer is clamped to exactly 0 so that the end step fires on one
		// frame only.
		if( mTimeZoneChangeTimer > 0.0f )
		{
			mTimeZoneChangeTimer -= Time.deltaTime;
			if( mTimeZoneChangeTimer <= 0.0f )
			{
				mTimeZoneChangeTimer = 0.0f;
			}
			float lChangeFactor = 1.0f - mTimeZoneChangeTimer/cTimeZoneChangeDelay;
			switch( mTimeZone )
			{
			case TimeZone.Daytime:
				_ChangeTimeZoneEnvironment( TimeZone.Night, TimeZone.Daytime, lChangeFactor );
				if( mTimeZoneChangeTimer == 0.0f )
				{
					_EndTimeZoneEnvironmentChange( TimeZone.Night, TimeZone.Daytime );
				}
				break;
			case TimeZone.Night:
				_ChangeTimeZoneEnvironment( TimeZone.Daytime, TimeZone.Night, lChangeFactor );
				if( mTimeZoneChangeTimer == 0.0f )
				{
					_EndTimeZoneEnvironmentChange( TimeZone.Daytime, TimeZone.Night );
				}
				break;
			}
		}
		if( mActiveLightList.First != null )
		{
			_UpdateLights();
		}
		if( mActiveMarkList.First != null )
		{
			_UpdateMarks();
		}
		if( paramEnableInputAccelerometer )
		{
			_UpdateInputAccelerometer();
		}
	}

	// Public methods
	public PlayEventList CreatePlayEventList( float pPlayTempo )
	{
		return new PlayEventList( mPlayData, this, pPlayTempo );
	}
	
	/// <summary>
	/// Reuses the front instance from this id's free list if there is one. Otherwise it
	/// instantiates the prefab under the units parent, stamps the id and counts it. Either way the
	/// unit is reactivated and spawned with the prefab's rotation. It returns null, after logging,
	/// only when the free list is empty and the table slot is null.
	/// </summary>
	public UnitScript CreateFactoryUnit( PlayEventList pPlayEventList, int pUnitId, Vector3 pPosition, UnitSpawnInfo pUnitSpawnInfo, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent )
	{
		UnitScript lUnitScript;
		Quaternion lUnitRotation;
		LinkedListNode<UnitScript> lUnitScriptNode = mUnitScriptFactoryLists[pUnitId].First;
		if( lUnitScriptNode != null )
		{
			mUnitScriptFactoryLists[pUnitId].RemoveFirst();
			UnitScript lUnitScriptPrefab = paramUnitScriptTable[pUnitId];
			lUnitScript = lUnitScriptNode.Value;
			lUnitRotation = lUnitScriptPrefab.transform.rotation;
		}
		else
		{
			UnitScript lUnitScriptPrefab = paramUnitScriptTable[pUnitId];
			if( lUnitScriptPrefab == null )
			{
				Debug.LogError( "pUnitId=" + pUnitId );
				return null;
			}
			GameObject lUnitObject = (GameObject)GameObject.Instantiate( lUnitScriptPrefab.gameObject );
			lUnitObject.transform.parent = mInstantiatedUnitParentTransform;
			lUnitScript = lUnitObject.GetComponent<UnitScript>();
			lUnitScript.aUnitId = pUnitId;
			lUnitRotation = lUnitScript.transform.rotation;
			++mUnitCounts[pUnitId];
		}
		lUnitScript.gameObject.SetActive( true );
		lUnitScript.Spawn( pPlayEventList, pPosition, lUnitRotation, pUnitSpawnInfo, pUnitSpawnNotePlayEvent );
		return lUnitScript;
	}
	
	/// <summary>
	/// The unit must carry the id stamped by CreateFactoryUnit, because that id picks the free
	/// list. Returning the same unit twice lists it twice.
	/// </summary>
	public void DestroyFactoryUnit( UnitScript pUnitScript )
	{
		pUnitScript.gameObject.SetActive( false );
		mUnitScriptFactoryLists[pUnitScript.aUnitId].AddFirst( pUnitScript );
	}
	
	/// <summary>
	/// The new dung is placed at the player spawn point and kept as aReadyToRollDungUnitScript
	/// until StartReadyToRollTimer clears it. The cast requires pUnitId to name a DungUnitScript
	/// prefab.
	/// </summary>
	public void SpawnReadyToRollDungUnit( PlayEventList pPlayEventList, int pUnitId )
	{
		mReadyToRollDungUnitScript = (DungUnitScript)CreateFactoryUnit( pPlayEventList, pUnitId, paramPlayerSpawnPosition, null, null );
		mReadyToRollDungUnitScript.SetMoveParam( paramReadyToRollSpeed, 180.0f );
	}
	
	/// <summary>
	/// Keeps x and z and recomputes y from z. For example, with a ratio of 0.15, z = -10 and an
	/// offset of 0.5, y = -1.5 + 0.5 = -1.0.
	/// </summary>
	public Vector3 GetSlopePosition( Vector3 pPosition, float pHeightOffset )
	{
		return new Vector3( pPosition.x, pPosition.z*mSlopeRatio + pHeightOffset, pPosition.z );
	}
	
	public Vector3 GetShadowPosition( Vector3 pPosition )
	{
		return new Vector3( pPosition.x, pPosition.z*mSlopeRatio + paramShadowOffset, pPosition.z );
	}
	
	public float GetSlopeHeight( Vector3 pPosition )
	{
		return pPosition.z*mSlopeRatio;
	}
	
	/// <summary>
	/// A screen drag (dx, dy) becomes (-dx, 0, -dy) in portrait; in horizontal mode the axes are
	/// swapped to match the rotated projection. The result is then turned about y by the camera yaw
	/// plus 180 degrees. With a camera yaw of 180 the turn is a full circle, so an upward drag
	/// gives a roll toward -z.
	/// </summary>
	public Vector3 GetRollVector( Vector3 pDragVector )
	{
		Vector3 lDragVectorIn2D;
		if( !PlayData.sConfig.mHorizontalMode )
		{
			lDragVectorIn2D = new Vector3( -pDragVector.x, 0.0f, -pDragVector.y );
		}
		else
		{
			lDragVectorIn2D = new Vector3( pDragVector.y, 0.0f, -pDragVector.x );
		}
		Vector3 lCameraAngles = Camera.main.transform.rotation.eulerAngles;
		Vector3 lDragAngles = new Vector3( 0.0f, lCameraAngles.y + 180.0f, 0.0f );
		Quaternion lDragRotation = Quaternion.Euler( lDragAngles );
		Vector3 lRollVectorIn3D = lDragRotation*lDragVectorIn2D;
		return lRollVectorIn3D;
	}
	
	/// <summary>
	/// With pCheckCondition set, a roll is refused for a null, unrollable or spawning unit, or one
	/// outside the z band. While guiding, the pause and play-state checks are skipped. The method
	/// returns false only when it refuses; it returns true after either rolling or sliding the
	/// unit.
	/// </summary>
	public bool RollDungUnit( DungUnitScript pDungUnitScript, Vector3 pRollPoint, Vector3 pRollVector, bool pCheckCondition, bool pNewTouch )
	{
		if( pCheckCondition )
		{
			if( !mIsGuiding )
			{
				if( mGamePaused )
				{
					return false;
				}
				if( paramPlayControlScript != null && !paramPlayControlScript.aIsPlaying )
				{
					return false;
				}
			}
			if( pDungUnitScript == null )
			{
				return false;
			}
			if( !pDungUnitScript.aIsRollable )
			{
				return false;
			}
			if( pDungUnitScript.aState == UnitState.Spawn )
			{
				return false;
			}
			if( pDungUnitScript.aPosition.z > paramRollLimitNearZ || pDungUnitScript.aPosition.z < paramRollLimitFarZ )
			{
				return false;
			}
			// A new touch clears the combo hit flag and carries on, while a continuing drag is
			// refused as long as the flag is set.
			if( pDungUnitScript.aComboDungUnitScript.aIsHit )
			{
				if( pNewTouch )
				{
					pDungUnitScript.aComboDungUnitScript.aIsHit = false;
				}
				else
				{
					return false;
				}
			}
		}
		
		// Steepness of the drag toward -z. Only rolls with z below -1 count: a straight drag (x =
		// 0) is set exactly to the limit so it passes, and anything else is 0 so it slides
		// instead. For example, (0.5, 0, -2) gives 4, above 0.268, so it rolls.
		float lMinusRollZOverRollX;
		if( pRollVector.z < -1.0f )
		{
			if( pRollVector.x != 0.0f )
			{
				lMinusRollZOverRollX = -pRollVector.z/Mathf.Abs(pRollVector.x);
			}
			else
			{
				lMinusRollZOverRollX = mRollDragAngleTanLimit;
			}
		}
		else
		{
			lMinusRollZOverRollX = 0.0f;
		}
		// A qualifying drag rolls the unit if it is not already being dragged, or if the touch has
		// crossed beyond the ready line.
		if( lMinusRollZOverRollX >= mRollDragAngleTanLimit )
		{
			// ロールベクトルがマイナスのZを向いていてかつ、横移動量とマイナスのZによる判定
			if( !pDungUnitScript.aIsDragged || pRollPoint.z < paramReadyLineZ )
			{
				// Units already under physics keep their direction; only the others get the
				// diagonal correction.
				if( pDungUnitScript.aState != UnitState.Physics )
				{
					// 斜め方向の補正
					float lAbsRollX = Mathf.Abs( pRollVector.x );
					if( lAbsRollX > -pRollVector.z && (-pRollVector.z/lAbsRollX) < mRollCorrectionAngleTan )
					{
						// Reached only for rolls between 15 and 30 degrees off the sideways axis,
						// since the first test excludes 45 degrees and steeper. For example, (4,
						// 0, -1.5) has length about 4.27 and becomes (3.70, 0, -2.14).
						float lRollVectorLength = Mathf.Sqrt( pRollVector.x*pRollVector.x + pRollVector.z*pRollVector.z );
						if( pRollVector.x > 0.0f )
						{
							pRollVector.x = lRollVectorLength*mRollCorrectionAngleCos;
						}
						else
						{
							pRollVector.x = -lRollVectorLength*mRollCorrectionAngleCos;
						}
						pRollVector.z = -lRollVectorLength*mRollCorrectionAngleSin;
					}
				}
				// The drag is scaled to a force, and y then gains z times the slope ratio so the
				// push follows the incline. For example, a force z of -2 with a ratio of 0.15 adds
				// -0.3 to y.
				Vector3 lRollForceVector = pRollVector*mRollForceScale;
				lRollForceVector.y += lRollForceVector.z*mSlopeRatio;
				pDungUnitScript.Roll( lRollForceVector );
				if( mCheckReadyToRoll )
				{
					mCheckReadyToRoll = false;
				}
			}
			else
			{
				// A dragged unit whose touch is still at or in front of the ready line only slides
				// sideways. Its x follows the touch, clamped so the unit's edge stays inside the
				// side limits; a radius of 0.25 limits x to -2.75..2.75.
				Vector3 lUnitPosition = pDungUnitScript.aPosition;
				lUnitPosition.x = Mathf.Clamp( pRollPoint.x, paramSideMinX + pDungUnitScript.aCollisionRadius, paramSideMaxX - pDungUnitScript.aCollisionRadius );
				pDungUnitScript.aPosition = lUnitPosition;
				pDungUnitScript.OnDrag();
			}
		}
		else
		{
			Vector3 lUnitPosition = pDungUnitScript.aPosition;
			lUnitPosition.x = Mathf.Clamp( pRollPoint.x, paramSideMinX + pDungUnitScript.aCollisionRadius, paramSideMaxX - pDungUnitScript.aCollisionRadius );
			pDungUnitScript.aPosition = lUnitPosition;
			pDungUnitScript.OnDrag();
		}
		
		return true;	// true to allow to handle the gesture
	}
	
	/// <summary>
	/// For example, 0.1 + 0.4 gives 0.5 seconds for Update to count down. The unit waiting to be
	/// rolled is forgotten at once.
	/// </summary>
	public void StartReadyToRollTimer( float pAddDelay )
	{
		mReadyToRollTimer = paramReadyToRollDelay + pAddDelay;
		mReadyToRollDungUnitScript = null;
	}
	
	/// <summary>
	/// Projects each touch candidate's view center to the screen. Among those inside the square
	/// around the touch, it picks the one with the smallest depth, the nearest to the camera, and
	/// only that unit receives Touch. If no unit is in range, nothing happens.
	/// </summary>
	public void TouchUnit( Vector3 pTouchPoint )
	{
		float lTouchThresholdLength = mScreenHeight*paramTouchRadiusScreenHeightRatio;
		float lMinTouchZ = float.MaxValue;
		UnitScript lSelectedUnitScript = null;
		LinkedList<UnitScript> lTouchUnitSearchList = GetTouchUnitSearchList();
		for( LinkedListNode<UnitScript> lNode = lTouchUnitSearchList.First, lNextNode; lNode != null; lNode = lNextNode )
		{
			lNextNode = lNode.Next;
			UnitScript lUnitScript = lNode.Value;
			Vector3 lUnitCentersPosition = Camera.main.WorldToScreenPoint( lUnitScript.GetViewCenter() );
			if( lMinTouchZ > lUnitCentersPosition.z && Mathf.Abs(lUnitCentersPosition.x - pTouchPoint.x) <= lTouchThresholdLength && Mathf.Abs(lUnitCentersPosition.y - pTouchPoint.y) <= lTouchThresholdLength )
			{
				lMinTouchZ = lUnitCentersPosition.z;
				lSelectedUnitScript = lUnitScript;
			}
		}
		if( lSelectedUnitScript != null )
		{
			lSelectedUnitScript.Touch( pTouchPoint );
		}
	}

	/// <summary>
	/// An enemy is hit if it passes the box test and then lies within the exact squared radius. It
	/// releases its Mejoo, scores when it came from a spawn note, and is blown along its offset
	/// from the blast. The next node is read first, so the walk continues even if the current node
	/// is removed.
	/// </summary>
	public void BlowEnemyGuriUnit( Vector3 pBlowPoint, float pBlowRadius )
	{
		float lSqrBlowRadius = pBlowRadius*pBlowRadius;
		LinkedList<EnemyGuriUnitScript> lEnemyGuriUnitSearchList = GetEnemyGuriUnitSearchList();
		LinkedListNode<EnemyGuriUnitScript> lNode = lEnemyGuriUnitSearchList.First;
		int lBlowCount = 0;
		for( LinkedListNode<EnemyGuriUnitScript> lNextNode; lNode != null; lNode = lNextNode )
		{
			lNextNode = lNode.Next;
			EnemyGuriUnitScript lEnemyGuriUnitScript = lNode.Value;
			Vector3 lBlowVector = lEnemyGuriUnitScript.aPosition - pBlowPoint;
			if( Mathf.Abs(lBlowVector.x) <= pBlowRadius && Mathf.Abs(lBlowVector.z) <= pBlowRadius && Mathf.Abs(lBlowVector.z) <= pBlowRadius && lBlowVector.sqrMagnitude <= lSqrBlowRadius )
			{
				lEnemyGuriUnitScript.ReleaseMejoo();
				if( paramPlayControlScript != null && lEnemyGuriUnitScript.aUnitSpawnNotePlayEvent != null )
				{
					paramPlayControlScript.AddScore( lEnemyGuriUnitScript.aPlayEventList, lEnemyGuriUnitScript.aUnitSpawnNotePlayEvent.aUnitPoint, null, lEnemyGuriUnitScript.aPosition, 0.0f, lEnemyGuriUnitScript.aAddRankScore, false );
				}
				lEnemyGuriUnitScript.Blow( lEnemyGuriUnitScript.aPosition, lBlowVector );
				++lBlowCount;
			}
		}
		// The thresholds are checked only while playing, and they add up, so one blast of 80 or
		// more submits all three achievements.
		if( paramPlayControlScript != null && paramPlayControlScript.aIsPlaying )
		{
			if( lBlowCount >= 40 )
			{
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement( PlayData.Achievement.DemolitionExpert );
			}
			if( lBlowCount >= 60 )
			{
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement( PlayData.Achievement.DemolitionMaster );
			}
			if( lBlowCount >= 80 )
			{
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement( PlayData.Achievement.DemolitionGrandMaster );
			}
		}
		// The boss gets the same range test but takes explosion damage instead of being blown.
		if( mBossUnitScript != null )
		{
			Vector3 lBlowVector = mBossUnitScript.aPosition - pBlowPoint;
			if( Mathf.Abs(lBlowVector.x) <= pBlowRadius && Mathf.Abs(lBlowVector.z) <= pBlowRadius && Mathf.Abs(lBlowVector.z) <= pBlowRadius && lBlowVector.sqrMagnitude <= lSqrBlowRadius )
			{
				mBossUnitScript.AddExplosionDamage( pBlowPoint, pBlowRadius );
			}
		}
	}

	/// <summary>
	/// Chooses among the most recently added player dungs. It takes the last one if it is under
	/// physics, otherwise the one before it, otherwise the last one unless it is still spawning. It
	/// returns false for an empty list or a lone spawning dung.
	/// </summary>
	public bool ExplodeDung()
	{
		LinkedList<PlayerDungUnitScript> lPlayerDungUnitSearchList = GetPlayerDungUnitSearchList();
		LinkedListNode<PlayerDungUnitScript> lNode = lPlayerDungUnitSearchList.Last;
		if( lNode == null )
		{
			return false;
		}
		PlayerDungUnitScript lDung;
		if( lNode.Value.aState == UnitState.Physics )
		{
			lDung = lNode.Value;
		}
		else if( lNode.Previous != null )
		{
			lDung = lNode.Previous.Value;
		}
		else if( lNode.Value.aState != UnitState.Spawn )
		{
			lDung = lNode.Value;
		}
		else
		{
			return false;
		}
		lDung.Explode();
		return true;
	}

	/// <summary>
	/// Sets up the slots only once; later calls return without changing anything. Every slot starts
	/// at the row center x = 0.
	/// </summary>
	public void SetMejooSlot( int pMejooSlotCount )
	{
		if( mMejooItemUnitScripts != null )
		{
			return;
		}
		mMejooCount = 0;
		mMejooItemUnitScripts = new MejooItemUnitScript[pMejooSlotCount];
		mMejooItemUnitPositions = new Vector3[pMejooSlotCount];
		mReleasedMejooItemUnitScriptList = new LinkedList<MejooItemUnitScript>();
		Vector3 lMejooSlotPosition = new Vector3( 0.0f, 0.0f, paramMejooLineZ );
		for( int iMejoo = 0; iMejoo < pMejooSlotCount; ++iMejoo )
		{
			mMejooItemUnitPositions[iMejoo] = lMejooSlotPosition;
		}
		mEnablePlayEventBGM = true;
	}

	/// <summary>
	/// Coroutine that adds up to pAddCount items, capped at the free slots. It lays the row out
	/// symmetrically, packs existing items toward index 0, spawns the new ones, then slides all
	/// items toward their slots for cMejooMoveDelay seconds before fixing their ids and positions.
	/// SetMejooSlot must have run first.
	/// </summary>
	public IEnumerator AddMejoo( PlayEventList pPlayEventList, int pAddCount )
	{
		if( mMejooCount + pAddCount > mMejooItemUnitScripts.Length )
		{
			pAddCount = mMejooItemUnitScripts.Length - mMejooCount;
		}
		int lLastMejooCount = mMejooCount;
		mMejooCount = lLastMejooCount + pAddCount;
		Vector3 lMejooSlotPosition = new Vector3( 0.0f, 0.0f, paramMejooLineZ );
		// For example, with 3 items and a width of 0.5 the slots are at x = 0.5, 0 and -0.5,
		// centered on 0.
		lMejooSlotPosition.x += (mMejooCount - 1)*paramMejooSlotWidth*0.5f;	// 中央スロット位置から計算
		for( int iMejoo = 0; iMejoo < mMejooCount; ++iMejoo )
		{
			mMejooItemUnitPositions[iMejoo] = lMejooSlotPosition;
			lMejooSlotPosition.x -= paramMejooSlotWidth;
		}
		// ギャップを詰める
		for( int iMejoo = 0; iMejoo < mMejooItemUnitScripts.Length - 1; ++iMejoo )
		{
			// An empty slot takes the nearest later item, so after the pass the items fill the
			// lowest indices in their old order. These gaps are left by DeleteMejoo.
			if( mMejooItemUnitScripts[iMejoo] == null )
			{
				for( int iNextMejoo = iMejoo + 1; iNextMejoo < mMejooItemUnitScripts.Length; ++iNextMejoo )
				{
					if( mMejooItemUnitScripts[iNextMejoo] != null )
					{
						mMejooItemUnitScripts[iMejoo] = mMejooItemUnitScripts[iNextMejoo];
						mMejooItemUnitScripts[iNextMejoo] = null;
						break;
					}
				}
			}
		}
		Vector3 lMejooSpawnPosition;
		// Both branches place each new item directly on its own slot, because slot k lies one
		// width to the left of slot k-1.
		if( lLastMejooCount == 0 )
		{
			lMejooSpawnPosition = mMejooItemUnitPositions[0];
		}
		else
		{
			lMejooSpawnPosition = mMejooItemUnitPositions[lLastMejooCount - 1];
			lMejooSpawnPosition.x -= paramMejooSlotWidth;
		}
		for( int iMejoo = lLastMejooCount; iMejoo < mMejooCount; ++iMejoo )
		{
			MejooItemUnitScript lMejooItemUnitScript = (MejooItemUnitScript)CreateFactoryUnit( pPlayEventList, paramMejooUnitId, lMejooSpawnPosition, null, null );
			mMejooItemUnitScripts[iMejoo] = lMejooItemUnitScript;
			lMejooItemUnitScript.aPlayControlScript = paramPlayControlScript;
			lMejooSpawnPosition.x -= paramMejooSlotWidth;
		}
		for( int iMejoo = 0; iMejoo < mMejooCount; ++iMejoo )
		{
			mMejooItemUnitScripts[iMejoo].aReleasePosition = mMejooItemUnitPositions[iMejoo];
			mMejooItemUnitScripts[iMejoo].ResetCapture();
		}
		// Each frame moves every item a growing fraction of its remaining distance (0 at the
		// start, 0.5 halfway through), so items ease in; the loop after this one snaps them into
		// place exactly.
		float lMejooMoveTimer = 0.0f;
		while( lMejooMoveTimer < cMejooMoveDelay )
		{
			float lLerpFactor = lMejooMoveTimer/cMejooMoveDelay;
			for( int iMejoo = 0; iMejoo < mMejooCount; ++iMejoo )
			{
				mMejooItemUnitScripts[iMejoo].aPosition = Vector3.Lerp( mMejooItemUnitScripts[iMejoo].aPosition, mMejooItemUnitPositions[iMejoo], lLerpFactor );
			}
			lMejooMoveTimer += Time.deltaTime;
			yield return null;
		}
		// Ids are assigned only after the move, so each aMejooId equals its array index.
		for( int iMejoo = 0; iMejoo < mMejooCount; ++iMejoo )
		{
			mMejooItemUnitScripts[iMejoo].aMejooId = iMejoo;
			mMejooItemUnitScripts[iMejoo].aPosition = mMejooItemUnitPositions[iMejoo];
		}
		// Submitted when every slot is filled.
		if( mMejooCount >= mMejooItemUnitScripts.Length )
		{
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement( PlayData.Achievement.GuardianOfGoldenDung );
		}
	}

	/// <summary>
	/// The slot is emptied and the count lowered only if it held an item, so deleting the same id
	/// twice counts once. The gap stays until the next AddMejoo packs it.
	/// </summary>
	public int DeleteMejoo( int pMejooId )
	{
		if( mMejooItemUnitScripts[pMejooId] != null )
		{
			mMejooItemUnitScripts[pMejooId] = null;
			--mMejooCount;
		}
		return mMejooCount;
	}

	public void SpawnBonusItem( PlayEventList pPlayEventList, int pBonusItemUnitId, Vector3 pBonusSpawnPosition, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent = null )
	{
		CreateFactoryUnit( pPlayEventList, pBonusItemUnitId, pBonusSpawnPosition, null, pUnitSpawnNotePlayEvent );
	}
	
	/// <summary>
	/// The row is the truncated -z plus an offset: z = -3.7 gives row 3, and an offset of -1 gives
	/// row 2. A z between 0 and 1 also truncates to row 0. A row outside 0..mUnitRowCount-1 returns
	/// null.
	/// </summary>
	public LinkedList<DungUnitScript> GetDungUnitSearchList( float pLineZ, int pRowOffset )
	{
		int lRowIndex = (int)(-pLineZ) + pRowOffset;
		if( lRowIndex < 0 || lRowIndex >= mUnitRowCount )
		{
			return null;
		}
		return mDungUnitSearchLists[lRowIndex];
	}
	
	/// <summary>
	/// A dung outside the row range is not listed anywhere. The node is appended as given, so
	/// LinkedList throws if it already belongs to another list.
	/// </summary>
	public void AddDungUnitSearchList( LinkedListNode<DungUnitScript> pDungNode )
	{
		LinkedList<DungUnitScript> lDungUnitSearchList = GetDungUnitSearchList( pDungNode.Value.aPosition.z, 0 );
		if( lDungUnitSearchList != null )
		{
			lDungUnitSearchList.AddLast( pDungNode );
		}
	}

	public LinkedList<PlayerDungUnitScript> GetPlayerDungUnitSearchList()
	{
		return mPlayerDungUnitSearchList;
	}

	public void AddPlayerDungUnitSearchList( LinkedListNode<PlayerDungUnitScript> pPlayerDungNode )
	{
		LinkedList<PlayerDungUnitScript> lPlayerDungUnitSearchList = GetPlayerDungUnitSearchList();
		if( lPlayerDungUnitSearchList != null )
		{
			lPlayerDungUnitSearchList.AddLast( pPlayerDungNode );
		}
	}
	
	public LinkedList<EnemyGuriUnitScript> GetEnemyGuriUnitSearchList()
	{
		return mEnemyGuriUnitSearchList;
	}
	
	public void AddEnemyGuriUnitSearchList( LinkedListNode<EnemyGuriUnitScript> pEnemyGuriUnitNode )
	{
		LinkedList<EnemyGuriUnitScript> lEnemyGuriUnitSearchList = GetEnemyGuriUnitSearchList();
		if( lEnemyGuriUnitSearchList != null )
		{
			lEnemyGuriUnitSearchList.AddLast( pEnemyGuriUnitNode );
		}
	}
	
	public LinkedList<UnitScript> GetTouchUnitSearchList()
	{
		return mTouchUnitSearchList;
	}

	public void AddTouchUnitSearchList( LinkedListNode<UnitScript> pTouchUnitNode )
	{
		LinkedList<UnitScript> lTouchUnitSearchList = GetTouchUnitSearchList();
		if( lTouchUnitSearchList != null )
		{
			lTouchUnitSearchList.AddLast( pTouchUnitNode );
		}
	}

	/// <summary>
	/// The unit waiting to be rolled is spared. The next node is read first, so removals during
	/// Destroy do not end the walk.
	/// </summary>
	public void DestroyAllDungUnit()
	{
		for( int i = 0; i < mDungUnitSearchLists.Length; ++i )
		{
			LinkedList<DungUnitScript> lDungUnitSearchList = mDungUnitSearchLists[i];
			for( LinkedListNode<DungUnitScript> lNode = lDungUnitSearchList.First, lNextNode; lNode != null; lNode = lNextNode )
			{
				lNextNode = lNode.Next;
				DungUnitScript lDungUnitScript = lNode.Value;
				if( mReadyToRollDungUnitScript != lDungUnitScript )
				{
					lDungUnitScript.Destroy();
				}
			}
		}
	}

	public void DestroyAllEnemyGuriUnit()
	{
		LinkedList<EnemyGuriUnitScript> lEnemyGuriUnitSearchList = GetEnemyGuriUnitSearchList();
		for( LinkedListNode<EnemyGuriUnitScript> lNode = lEnemyGuriUnitSearchList.First, lNextNode; lNode != null; lNode = lNextNode )
		{
			lNextNode = lNode.Next;
			EnemyGuriUnitScript lEnemyGuriUnitScript = lNode.Value;
			lEnemyGuriUnitScript.Destroy();
		}
	}

	/// <summary>
	/// Grades beyond the available prefabs clamp to the best one. With base 10 and 4 bonus items,
	/// grade 2 gives 12 and grade 7 gives 13.
	/// </summary>
	public int GetBonusItemUnitId( int pBonusItemGrade )
	{
		if( pBonusItemGrade < mBonusItemUnitCount )
		{
			return paramBonusItemUnitIdBase + pBonusItemGrade;
		}
		return mBestBonusItemUnitId;
	}
	
	/// <summary>
	/// Creates aSecureCount units for every non-null prefab at z = float.MinValue and calls Destroy
	/// on each right after creating it; every call also logs an error.
	/// </summary>
	public void SecureFactoryUnit( PlayEventList pPlayEventList )
	{
		Debug.LogError( "lUnitScript.Destroy();를 CreateFactoryUnit()와 별도 루프에서 호출할 것" );
		Vector3 lUnitPosition = new Vector3( 0.0f, 0.0f, float.MinValue );
		for( int iUnitId = 0; iUnitId < paramUnitScriptTable.Length; ++iUnitId )
		{
			if( paramUnitScriptTable[iUnitId] != null )
			{
				for( int lSecureCount = paramUnitScriptTable[iUnitId].aSecureCount, iSecureCount = 0; iSecureCount < lSecureCount; ++iSecureCount )
				{
					UnitScript lUnitScript = CreateFactoryUnit( pPlayEventList, iUnitId, lUnitPosition, null, null );
					lUnitScript.Destroy();
				}
			}
		}
	}
	
	/// <summary>
	/// Ignored while the view is approaching or when it is already daytime. Otherwise the zone
	/// flips at once, Update fades the colors over cTimeZoneChangeDelay, the BGM fades out over the
	/// same time, and the end step starts the daytime track.
	/// </summary>
	public void ChangeDaytime()
	{
		if( paramViewControlScript.aIsApproachingView )
		{
			Debug.Log( "if (paramViewControlScript.aIsApproachingView) - ChangeDaytime()" );
			return;
		}
		if( mTimeZone == TimeZone.Daytime )
		{
			return;
		}
		mTimeZone = TimeZone.Daytime;
		mTimeZoneChangeTimer = cTimeZoneChangeDelay;
		_StartTimeZoneEnvironmentChange( TimeZone.Night, TimeZone.Daytime );
		if( paramPlayControlScript != null )
		{
			paramPlayControlScript.ShowTimeZoneChange( mTimeZone );
		}
		BGMScript.FadeOut( cTimeZoneChangeDelay, 0.0f );
	}

	/// <summary>
	/// Mirrors ChangeDaytime, except that at the start step the lights of player dungs and Mejoo
	/// items are switched on before the fade.
	/// </summary>
	public void ChangeNight()
	{
		if( paramViewControlScript.aIsApproachingView )
		{
			Debug.Log( "if (paramViewControlScript.aIsApproachingView) - ChangeNight()" );
			return;
		}
		if( mTimeZone == TimeZone.Night )
		{
			return;
		}
		mTimeZone = TimeZone.Night;
		mTimeZoneChangeTimer = cTimeZoneChangeDelay;
		_StartTimeZoneEnvironmentChange( TimeZone.Daytime, TimeZone.Night );
		if( paramPlayControlScript != null )
		{
			paramPlayControlScript.ShowTimeZoneChange( mTimeZone );
		}
		BGMScript.FadeOut( cTimeZoneChangeDelay, 0.0f );
	}
	
	/// <summary>
	/// Values index paramBGMs, so that array must follow this order.
	/// </summary>
	public enum BGM
	{
		Environment,
		Daytime,
		Night,
		Thema,
		Opening,
		Ending,
		Boss,
		GameOver
	};

	/// <summary>
	/// While paused, RollDungUnit also refuses checked rolls unless guiding is on.
	/// </summary>
	public void SetGamePaused( bool pGamePaused )
	{
		mGamePaused = pGamePaused;
		BGMScript.PauseMusic( pGamePaused );
	}
	
	/// <summary>
	/// Environment and GameOver play once; every other track loops.
	/// </summary>
	public void PlayBGM( BGM pBGM, bool pPlayEvent = false )
	{
		if( pPlayEvent && !mEnablePlayEventBGM )
		{
			return;
		}
		bool lLoop = (pBGM != BGM.Environment && pBGM != BGM.GameOver);
		BGMScript.PlayMusic( paramBGMs[(int)pBGM], lLoop );
	}

	/// <summary>
	/// Reuses the first pooled light if there is one, otherwise instantiates one under the lights
	/// parent. The node joins the active list, and _UpdateLights returns it to the pool once
	/// UpdateFlash reports false.
	/// </summary>
	public void AddLight( Vector3 pPosition, float pFlashDelay )
	{
		LinkedListNode<SlopeLightScript> lNode = mFactoryLightList.First;
		if( lNode == null )
		{
			GameObject lLightObject = (GameObject)GameObject.Instantiate( paramFlashLightPrefab, pPosition, Quaternion.identity );
			lLightObject.transform.parent = mInstantiatedLightParentTransform;
			SlopeLightScript lLightScript = lLightObject.GetComponent<SlopeLightScript>();
			lNode = new LinkedListNode<SlopeLightScript>( lLightScript );
		}
		else
		{
			lNode.Value.transform.position = pPosition;
			lNode.List.Remove( lNode );
		}
		lNode.Value.StartFlash( pFlashDelay );
		mActiveLightList.AddLast( lNode );
	}

	/// <summary>
	/// Pools marks the same way as AddLight, but places each mark at shadow height on the slope,
	/// turned by the slope rotation.
	/// </summary>
	public void AddMark( Vector3 pPosition, float pFlashDelay )
	{
		LinkedListNode<SlopeMarkScript> lNode = mFactoryMarkList.First;
		if( lNode == null )
		{
			GameObject lMarkObject = (GameObject)GameObject.Instantiate( paramFlashMarkPrefab, GetShadowPosition( pPosition ), mSlopeRotation );
			lMarkObject.transform.parent = mInstantiatedMarkParentTransform;
			SlopeMarkScript lMarkScript = lMarkObject.GetComponent<SlopeMarkScript>();
			lNode = new LinkedListNode<SlopeMarkScript>( lMarkScript );
		}
		else
		{
			lNode.Value.transform.position = GetShadowPosition( pPosition );
			lNode.Value.transform.rotation = mSlopeRotation;
			lNode.List.Remove( lNode );
		}
		lNode.Value.StartFlash( pFlashDelay );
		mActiveMarkList.AddLast( lNode );
	}
	
	public void OnViewChangeStop()
	{
	}

	/// <summary>
	/// Does nothing when the array is null; each entry must have a renderer.
	/// </summary>
	public void ShowSkyObjects( bool pShow )
	{
		if( paramSkyObjects == null )
		{
			return;
		}
		for( int i = 0; i < paramSkyObjects.Length; ++i )
		{
			paramSkyObjects[i].renderer.enabled = pShow;
		}
	}

	/// <summary>
	/// In horizontal mode a screen point (x, y) maps to (height - y, x) to match the rotated
	/// projection. For example, on a 1080-high screen (100, 200) becomes (880, 100). z passes
	/// through unchanged.
	/// </summary>
	public Vector3 GetScreenModeCoord( Vector3 pCoord )
	{
		if( PlayData.sConfig.mHorizontalMode )
		{
			return new Vector3( Screen.height - pCoord.y, pCoord.x, pCoord.z );
		}
		return pCoord;
	}

	/// <summary>
	/// Writes only when a text object is assigned, and each call replaces the previous text.
	/// </summary>
	public void LogText( string pLogText )
	{
		if( paramLogGUIText != null )
		{
			paramLogGUIText.text = pLogText;
		}
	}

	/// <summary>
	/// Particles are instantiated every time rather than pooled, and are parented under the
	/// particles parent.
	/// </summary>
	public void InstantiateParticle( GameObject pParticlePrefab, Vector3 pParticlePosition )
	{
		GameObject lParticle = (GameObject)GameObject.Instantiate( pParticlePrefab, pParticlePosition, Quaternion.identity );
		lParticle.transform.parent = mInstantiatedParticleParentTransform;
	}

	/// <summary>
	/// Uses the AudioSource found in Start.
	/// </summary>
	public void PlayGetItemSound()
	{
		mAudio.PlayOneShot( paramGetItemSound );
	}

	/// <summary>
	/// Moves each light whose flash has ended back to the pool as the same node. The next node is
	/// read before the current one is removed.
	/// </summary>
	void _UpdateLights()
	{
		for( LinkedListNode<SlopeLightScript> lNode = mActiveLightList.First, lNextNode; lNode != null; lNode = lNextNode )
		{
			lNextNode = lNode.Next;
			SlopeLightScript lLightScript = lNode.Value;
			if( lLightScript.UpdateFlash() == false )
			{
				lNode.List.Remove( lNode );
				mFactoryLightList.AddLast( lNode );
			}
		}
	}
	
	/// <summary>
	/// Same recycling as _UpdateLights, applied to the marks.
	/// </summary>
	void _UpdateMarks()
	{
		for( LinkedListNode<SlopeMarkScript> lNode = mActiveMarkList.First, lNextNode; lNode != null; lNode = lNextNode )
		{
			lNextNode = lNode.Next;
			SlopeMarkScript lMarkScript = lNode.Value;
			if( lMarkScript.UpdateFlash() == false )
			{
				lNode.List.Remove( lNode );
				mFactoryMarkList.AddLast( lNode );
			}
		}
	}

	/// <summary>
	/// Only x is ever set. With tilt disabled in user data, the whole vector stays zero.
	/// </summary>
	void _UpdateInputAccelerometer()
	{
		mInputAccelerometer = Vector3.zero;
		if( !PlayData.sInstance.aUserData.enableTilt )
		{
			return;
		}
		// Tilt is negated and scaled, then clamped to ±1. Values inside ±0.35 become 0, and the
		// range past the dead zone is rescaled, so 0.675 becomes (0.675 - 0.35) / 0.65 = 0.5.
		mInputAccelerometer.x = -Input.acceleration.x*paramDungInputAccelerometerSpeed;
		// The ±1 clamp is applied before the dead-zone rescale, so any value beyond 1 becomes
		// exactly 1, while 0.99 maps to about 0.985.
		if( mInputAccelerometer.x > 1.0f )
		{
			mInputAccelerometer.x = 1.0f;
		}
		else if( mInputAccelerometer.x < -1.0f )
		{
			mInputAccelerometer.x = -1.0f;
		}
		else if( mInputAccelerometer.x > cAccelerometerThreshold )
		{
			mInputAccelerometer.x = (mInputAccelerometer.x - cAccelerometerThreshold)*cAccelerometerThresholdCorrection;
		}
		else if( mInputAccelerometer.x < -cAccelerometerThreshold )
		{
			mInputAccelerometer.x = (mInputAccelerometer.x + cAccelerometerThreshold)*cAccelerometerThresholdCorrection;
		}
		else
		{
			mInputAccelerometer.x = 0.0f;
		}
	}

	/// <summary>
	/// Only a change to night acts here. Lights go on for all player dungs and filled Mejoo slots
	/// at the start of the fade, and the fade then raises their color from black.
	/// </summary>
	void _StartTimeZoneEnvironmentChange( TimeZone pSrcTimeZone, TimeZone pDstTimeZone )
	{
		if( pDstTimeZone == TimeZone.Night )
		{
			mIsEnableDungLight = true;
			for( LinkedListNode<PlayerDungUnitScript> lNode = GetPlayerDungUnitSearchList().First; lNode != null; lNode = lNode.Next )
			{
				PlayerDungUnitScript lPlayerDungUnitScript = lNode.Value;
				lPlayerDungUnitScript.EnableLight( true );
			}
			if( mMejooItemUnitScripts != null )
			{
				for( int iMejoo = 0; iMejoo < mMejooItemUnitScripts.Length; ++iMejoo )
				{
					if( mMejooItemUnitScripts[iMejoo] != null )
					{
						mMejooItemUnitScripts[iMejoo].EnableLight( true );
					}
				}
			}
		}
	}

	/// <summary>
	/// Going to day, the lights are switched off only after the fade has dimmed them to black. Both
	/// directions then request the matching track as a play event and restore full volume.
	/// </summary>
	void _EndTimeZoneEnvironmentChange( TimeZone pSrcTimeZone, TimeZone pDstTimeZone )
	{
		if( pDstTimeZone == TimeZone.Daytime )
		{
			mIsEnableDungLight = false;
			for( LinkedListNode<PlayerDungUnitScript> lNode = GetPlayerDungUnitSearchList().First; lNode != null; lNode = lNode.Next )
			{
				PlayerDungUnitScript lPlayerDungUnitScript = lNode.Value;
				lPlayerDungUnitScript.EnableLight( false );
			}
			if( mMejooItemUnitScripts != null )
			{
				for( int iMejoo = 0; iMejoo < mMejooItemUnitScripts.Length; ++iMejoo )
				{
					if( mMejooItemUnitScripts[iMejoo] != null )
					{
						mMejooItemUnitScripts[iMejoo].EnableLight( false );
					}
				}
			}
		}
		switch( pDstTimeZone )
		{
		case TimeZone.Daytime:
			PlayBGM( BGM.Daytime, true );
			break;
		case TimeZone.Night:
			PlayBGM( BGM.Night, true );
			break;
		}
		BGMScript.SetMaxVolume();
	}

	/// <summary>
	/// Passes both zone colors and the factor to Util.Lerp for the ambient and directional light.
	/// The dung light color is scaled by the factor toward night, or by its complement toward day:
	/// at 0.25 toward day it is 75% of paramDungLightColor, with alpha 1. Without a time-zone
	/// light, everything here is skipped, including the dung light color.
	/// </summary>
	void _ChangeTimeZoneEnvironment( TimeZone pSrcTimeZone, TimeZone pDstTimeZone, float pChangeFactor )
	{
		if( paramTimeZoneLight == null )
		{
			return;
		}
		int lSrcTimeZone = (int)pSrcTimeZone;
		int lDstTimeZone = (int)pDstTimeZone;
		RenderSettings.ambientLight = Util.Lerp( paramTimeZoneAmbientColor[lSrcTimeZone], paramTimeZoneAmbientColor[lDstTimeZone], pChangeFactor );
		paramTimeZoneLight.color = Util.Lerp( paramTimeZoneDiffuseColor[lSrcTimeZone], paramTimeZoneDiffuseColor[lDstTimeZone], pChangeFactor );
		float lDungLightChangeFactor = (pDstTimeZone == TimeZone.Daytime) ? 1.0f - pChangeFactor : pChangeFactor;
		mDungLightColor = new Color( paramDungLightColor.r*lDungLightChangeFactor, paramDungLightColor.g*lDungLightChangeFactor, paramDungLightColor.b*lDungLightChangeFactor );
		for( LinkedListNode<PlayerDungUnitScript> lNode = GetPlayerDungUnitSearchList().First; lNode != null; lNode = lNode.Next )
		{
			PlayerDungUnitScript lPlayerDungUnitScript = lNode.Value;
			lPlayerDungUnitScript.SetLightColor( mDungLightColor );
		}
		if( mMejooItemUnitScripts != null )
		{
			for( int iMejoo = 0; iMejoo < mMejooItemUnitScripts.Length; ++iMejoo )
			{
				if( mMejooItemUnitScripts[iMejoo] != null )
				{
					mMejooItemUnitScripts[iMejoo].SetLightColor( mDungLightColor );
				}
			}
		}
	}
}
