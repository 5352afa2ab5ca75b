/*
 * Shows a camera-facing quad whose image is swapped between separate per-frame textures, chosen by
 * action, viewing direction and elapsed time. BillboardSpec reads every NodeAction element of an
 * XML TextAsset into a BillboardSequence. Each sequence loads one SpriteSequence per direction,
 * whose textures are looked up by a generated Resources path. BillboardScript receives the spec
 * through aBillboardSpec, which selects action 0. Each Update then turns the quad toward the
 * camera, advances a looping clock and assigns the texture for the current direction and time,
 * using the transforms and material that Start caches.
 */
using UnityEngine;
using System.Xml;

public class BillboardScript : ObjectScript
{
	public GameObject paramBillboardObject;
	public Camera paramCamera;
	
	private Transform mTransform;

	private BillboardSpec mBillboardSpec;
	
	private Transform mObjectTransform;
	private Transform mCameraTransform;
	private Transform mBillboardTransform;
	private Material mBillboardMaterial;

	private BillboardSequence mCurrentBillboardSequence;
	private float mTotalFrameTime;
	/// <summary>
	/// Time within the current action, kept below mTotalFrameTime by Update and started at a random
	/// point by _SetAction.
	/// </summary>
	private float mCurrentFrameTime;
	
	// cache
	private Texture mCurrentSpriteTexture;

	public override Color aColor
	{
		get { return mBillboardMaterial.color; }
		set { mBillboardMaterial.color = value; }
	}

	public BillboardSpec aBillboardSpec
	{
		get { return mBillboardSpec; }
		set { _SetBillboardSpec(value); }
	}

	public Transform aObjectTransform
	{
		get { return mObjectTransform; }
		set { mObjectTransform = value; }
	}
	
	void Start () 
	{	
		Debug.Log("BillboardScript.Start()");

		if (paramBillboardObject == null){
			Debug.LogError(gameObject.name + ": paramBillboardObject is null");
		}

		mTransform = transform;
		
		if (paramCamera != null) {
			mCameraTransform = paramCamera.transform;
		}else {
			mCameraTransform = Camera.main.transform;
		}
		
		mBillboardTransform = paramBillboardObject.transform;
		mBillboardMaterial = paramBillboardObject.renderer.material;
	}
	
	void Update () 
	{
		// rotation
		mBillboardTransform.rotation = mCameraTransform.rotation;

		Vector3 lCameraRotation = mCameraTransform.rotation.eulerAngles;
		lCameraRotation.z += mRotationOffsetAngles.z;

		mBillboardTransform.rotation = Quaternion.Euler(lCameraRotation);

		if (mCurrentBillboardSequence != null) {
			Vector3 lObjectRotationEulerAngle;
			if (mObjectTransform != null) {
				lObjectRotationEulerAngle = mObjectTransform.rotation.eulerAngles;
			}else {
				lObjectRotationEulerAngle = mTransform.rotation.eulerAngles;
			}

			// Same relative yaw as in the atlas billboard: camera yaw minus object yaw plus the
			// inherited yaw offset.
			float lDirectionOffsetY = lCameraRotation.y - lObjectRotationEulerAngle.y + mRotationOffsetAngles.y;

			mCurrentFrameTime += Time.deltaTime;
			if (mCurrentFrameTime >= mTotalFrameTime) {
				// Wraps by whole cycles, e.g. total 1.5 and clock 3.2 give 3.2 - 2 * 1.5 = 0.2, so
				// a long frame hitch skips ahead instead of running past the end.
				mCurrentFrameTime -= ((int)(mCurrentFrameTime / mTotalFrameTime)) * mTotalFrameTime;
			}

			SpriteSequence lSpriteSequence = mCurrentBillboardSequence.GetDirectionSpriteSequence(lDirectionOffsetY);

			// apply sprite to material
			if (lSpriteSequence != null) {
				// After the wrap the factor stays below 1, so with 45 frames it yields ids 0 to
				// 44.
				Texture lTexture = lSpriteSequence.GetFrameTexture(mCurrentFrameTime / mTotalFrameTime);

				if (mCurrentSpriteTexture != lTexture) {
					mCurrentSpriteTexture = lTexture;
					paramBillboardObject.renderer.material.mainTexture = lTexture;
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the assigned object transform if there is one, else this object's own transform.
	/// </summary>
	public override void MoveTo(Transform pTransform)
	{
		if (mObjectTransform != null) {
			mObjectTransform.position = pTransform.position;
			mObjectTransform.rotation = pTransform.rotation;
		}else {
			transform.position = pTransform.position;
			transform.rotation = pTransform.rotation;
		}
	}
	
	public override void MoveTo(Vector3 pPosition, Quaternion pRotation)
	{
		if (mObjectTransform != null) {
			Debug.Log("(mObjectTransform != null)");
			mObjectTransform.position = pPosition;
			mObjectTransform.rotation = pRotation;
		}else {
			transform.position = pPosition;
			transform.rotation = pRotation;
		}		
	}

	/// <summary>
	/// Resets mActionIndex so that _SetAction(0) is not skipped by its same-index check.
	/// </summary>
	private void _SetBillboardSpec(BillboardSpec pBillboardSpec)
	{
		mBillboardSpec = pBillboardSpec;
		
		mActionNum = mBillboardSpec.aBillboardSequences.Length;

		mActionIndex = -1;
		if (mActionNum > 0) {
			_SetAction(0);
		}
	}

	/// <summary>
	/// Here a change of action also restarts the clock at a random point of the new action.
	/// </summary>
	protected override void _SetAction(int pActionIndex)
	{
		if (mActionIndex == pActionIndex) {
			return;
		}
		
		if (pActionIndex < 0 || pActionIndex >= mActionNum) {
			Debug.LogError("invalid action index(" + pActionIndex + ")");
			return;
		}
		
		mActionIndex = pActionIndex;
		mCurrentBillboardSequence = mBillboardSpec.aBillboardSequences[pActionIndex];

		mTotalFrameTime = mCurrentBillboardSequence.aTotalFrameTime;
		// Random.value lies in [0, 1], so the clock may start exactly at the total, which the next
		// Update wraps back into range.
		mCurrentFrameTime = Random.value * mTotalFrameTime;
	}
	
	/// <summary>
	/// Only the renderer is toggled; Update keeps running while the object is hidden.
	/// </summary>
	protected override void _SetVisible(bool pVisible)
	{
		mVisible = pVisible;
		paramBillboardObject.renderer.enabled = pVisible;
	}
}

/// <summary>
/// One action, with a frame range and a direction count read from attributes, holding one texture
/// sequence per direction.
/// </summary>
public class BillboardSequence 
{
	private string mActionName;
	private int mStartFrame;
	private int mFrameCount;
	private int mDirectionNum;
	private SpriteSequence[] mDirectionSpriteSequences;
	private float mDirectionOffset;

	private float mTotalFrameTime;

	public string aName { get { return mActionName; } }
	public int aDirectionNum { get { return mDirectionNum; } }
	public float aTotalFrameTime { get { return mTotalFrameTime; } }
	
	public void Load(string pBillboardName, string pDataFolder, XmlElement pBillboardStudioActionNode) 
	{
		mActionName = pBillboardStudioActionNode.GetAttribute("ActionName");
		mStartFrame = int.Parse(pBillboardStudioActionNode.GetAttribute("StartFrame"));
		mFrameCount = int.Parse(pBillboardStudioActionNode.GetAttribute("DurFrame"));
		mDirectionNum = int.Parse(pBillboardStudioActionNode.GetAttribute("DirectionCount"));

		// Frame counts become seconds at 30 frames per second, e.g. DurFrame 45 gives 1.5 seconds.
		mTotalFrameTime = mFrameCount / 30.0f;

		if (mDirectionNum == 0) {
			Debug.LogError(mActionName + ": there is no direction!");
			mDirectionOffset = 0.0f;
		}else {
			// Half a sector, e.g. 4 directions give 45 degrees.
			mDirectionOffset = 360.0f / mDirectionNum * 0.5f;
		}

		mDirectionSpriteSequences = new SpriteSequence[mDirectionNum];
		for (int i = 0; i < mDirectionNum; ++i) {
			mDirectionSpriteSequences[i] = new SpriteSequence();
			mDirectionSpriteSequences[i].Load(pBillboardName, pDataFolder, mActionName, i, mStartFrame, mFrameCount);
		}
	}

	/// <summary>
	/// Negates the angle, adds half a sector and folds the sum into one turn, e.g. 4 directions and
	/// pDirectionY 100 give -55, folded to 305, index (int)(4 * 305 / 360) = 3.
	/// </summary>
	public SpriteSequence GetDirectionSpriteSequence(float pDirectionY) 
	{
		if (mDirectionNum == 1) {
			return mDirectionSpriteSequences[0];
		}

		// [-360, 360] -> [0, 360]
		float lInnerRotationY = -pDirectionY + mDirectionOffset;
		float lAngle;
		if (lInnerRotationY < 0.0f) {
			lAngle = lInnerRotationY - (int)(lInnerRotationY / 360.0f) * 360.0f + 360.0f;
		}else if (lInnerRotationY >= 360.0f) {
			lAngle = lInnerRotationY - (int)(lInnerRotationY / 360.0f) * 360.0f;
		}else {
			lAngle = lInnerRotationY;
		}

		int lDirectionIndex = (int)(mDirectionNum * lAngle / 360.0f) % mDirectionNum;

		return mDirectionSpriteSequences[lDirectionIndex];
	}
}

/// <summary>
/// Loads one billboard's actions from XML; the descriptor's name and data folder become part of
/// every texture path.
/// </summary>
public class BillboardSpec
{
	private GameObject mBillboardObject;
	private BillboardScript mBillboardScript;
	private BillboardSequence[] mBillboardSequences;
	
	public GameObject aBillboardObject { get { return mBillboardObject; } }
	public BillboardScript aBillboardObjectScript { get { return mBillboardScript; } }
	public BillboardSequence[] aBillboardSequences { get { return mBillboardSequences; } }
	
	public void Load(ObjectResourceDesc pObjectResourceDesc, GameObject pPrefab)
	{
		mBillboardScript = pPrefab.GetComponent<BillboardScript>();
		if (mBillboardScript != null) {
			mBillboardObject = mBillboardScript.paramBillboardObject;
		}
		
		XmlDocument lXmlDocument = new XmlDocument();
		
		TextAsset lXmlFile = (TextAsset)Resources.Load(pObjectResourceDesc.mXmlPath, typeof(TextAsset));

		if (lXmlFile != null) {
			lXmlDocument.LoadXml(lXmlFile.text);
			
			// NodeAction elements at any depth, in document order, give the action indices.
			XmlNodeList lBillboardSequenceNodes = lXmlDocument.DocumentElement.SelectNodes("//NodeAction");
			if (lBillboardSequenceNodes.Count == 0) {
				Debug.LogError("there is no action node in '"+ pObjectResourceDesc.mXmlPath +"'");
			}
			
			mBillboardSequences = new BillboardSequence[lBillboardSequenceNodes.Count];
			for (int j = 0; j < lBillboardSequenceNodes.Count; ++j) {
				XmlElement lBillboardSequenceNode = (XmlElement)lBillboardSequenceNodes[j];
				
				mBillboardSequences[j] = new BillboardSequence();
				mBillboardSequences[j].Load(pObjectResourceDesc.mName, pObjectResourceDesc.mDataFolder, lBillboardSequenceNode);
			}
		}else {
			mBillboardSequences = new BillboardSequence[0];
		}
	}
}

/// <summary>
/// Textures for one direction of an action, one Resources asset per frame.
/// </summary>
public class SpriteSequence 
{
	private int mFrameCount;
	private float mTotalFrameTime;
	private Texture[] mSpriteTextures;

	public int frameNum { get { return mFrameCount; } }
	public float aTotalFrameTime { get { return mTotalFrameTime; } }

	public void Load(string pBillboardName, string pDataFolder, string pSequenceName, int pDirectionIndex, int pStartFrame, int pFrameCount) 
	{
		mFrameCount = pFrameCount;
		mTotalFrameTime = pFrameCount / 30.0f;

		// one texture per frame, including the last frame
		mSpriteTextures = new Texture[pFrameCount + 1];
		for (int i = 0; i <= pFrameCount; ++i) {
			// E.g. direction index 0 and frame 12 give a name ending in _d01_f0012, as directions
			// are numbered from 1 and padded to two digits.
			string lTexturePath = pDataFolder + "/" + pBillboardName + "_" + pSequenceName
				+ "_d" + string.Format("{0:00}", pDirectionIndex + 1)
				+ "_f" + string.Format("{0:0000}", pStartFrame + i);

			// A texture that fails to load is logged and stays null in the array.
			mSpriteTextures[i] = (Texture)Resources.Load(lTexturePath, typeof(Texture));
			if (mSpriteTextures[i] == null) {
				Debug.LogError("can't load texture '" + lTexturePath + "'");
			}
		}
	}

	/// <summary>
	/// The clamp admits index mFrameCount, the extra last texture, only when the factor reaches 1.
	/// </summary>
	public Texture GetFrameTexture(float pFrameFactor)
	{
		if (mFrameCount <= 0) {
			return null;
		}

		int lFrameId = Mathf.Clamp((int)(mFrameCount * pFrameFactor), 0, mFrameCount);
		return mSpriteTextures[lFrameId];
	}
}
