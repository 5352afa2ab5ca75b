/*
 * Drives a camera-facing sprite quad from texture atlases described in XML. BillboardExSpec reads
 * every NodeAction element into a BillboardExSequence. Each sequence holds one SpriteExSequence
 * per view direction, and each of those points at a run of equal-sized blocks in one texture.
 * BillboardExScript takes a spec through aBillboardExSpec and selects an action by index. Its
 * coroutine turns the quad toward the camera, picks the direction from the camera-versus-object
 * yaw, and steps through frames by moving the material's texture offset and scale. The coroutine
 * needs Start to have cached the quad's transform.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using System.Collections;

public class BillboardExScript : ObjectScript
{
	public GameObject paramBillboardExObject;
	public Camera paramCamera;

	/// <summary>
	/// Set only through aBillboardExSpec; its sequence array is indexed by the action index.
	/// </summary>
	private BillboardExSpec mBillboardExSpec;
	
	private Transform mObjectTransform;
	private Transform mCameraTransform;
	private Transform mBillboardExTransform;
	private Material mBillboardExMaterial;

	/// <summary>
	/// Index into the current direction's atlas blocks; -1 means the next step picks a random first
	/// frame, and _SetAction sets it back to -1.
	/// </summary>
	private int mCurrentFrameId = -1;
	private BillboardExSequence mCurrentBillboardExSequence;

	private Texture mCurrentTexture;

	public override Color aColor
	{
		get { return mBillboardExMaterial.color; }
		set { mBillboardExMaterial.color = value; }
	}

	public BillboardExSpec aBillboardExSpec
	{
		get { return mBillboardExSpec; }
		set { _SetBillboardExSpec(value); }
	}

	public Transform aObjectTransform
	{
		get { return mObjectTransform; }
		set { mObjectTransform = value; }
	}

	void Start() 
	{	
		if (paramBillboardExObject == null){
			Debug.LogError(gameObject.name + ": paramBillboardExObject is null");
		}
		
		// Falls back to the scene's main camera when none is assigned.
		if (paramCamera != null) {
			mCameraTransform = paramCamera.transform;
		}else {
			mCameraTransform = Camera.main.transform;
		}
		
		mBillboardExTransform = paramBillboardExObject.transform;
		// Reading renderer.material gives this renderer its own material instance, so aColor and
		// the texture changes affect this quad only.
		mBillboardExMaterial = paramBillboardExObject.renderer.material;
		
		// Animation starts here because StartAnimation does nothing until mBillboardExTransform
		// has been cached above.
		StartAnimation();
	}

	/// <summary>
	/// Both this and StopAnimation do nothing before Start; the coroutine is started by name so
	/// StopAnimation can stop it by that same name.
	/// </summary>
	public void StartAnimation() 
	{
		if (mBillboardExTransform != null) {
			StartCoroutine("_Animate");
		}
	}
	
	public void StopAnimation()
	{
		if (mBillboardExTransform != null) {
			StopCoroutine("_Animate");
		}
	}

	/// <summary>
	/// Moves the object transform assigned through aObjectTransform when there is one, otherwise
	/// this object's own transform; that same transform supplies the yaw used to choose a
	/// direction.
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
	/// Each loop iteration runs once per sprite frame, not once per rendered frame. The facing and
	/// the direction choice therefore update only at the sequence's frame time, or once a second
	/// when no sequence or sprite is available.
	/// </summary>
	private IEnumerator _Animate() 
	{
		Transform lTransform = transform;
	
		while (true) {
			// rotation
			mBillboardExTransform.rotation = mCameraTransform.rotation;
		
			Vector3 lBillboardExRotationEulerAngle = mCameraTransform.rotation.eulerAngles;
			// Only the roll is offset here; mRotationOffsetAngles is inherited from ObjectScript.
			lBillboardExRotationEulerAngle.z += mRotationOffsetAngles.z;
			
			mBillboardExTransform.rotation = Quaternion.Euler(lBillboardExRotationEulerAngle);
			
			if (mCurrentBillboardExSequence != null) {
				Vector3 lObjectRotationEulerAngle;
				if (mObjectTransform != null) {
					lObjectRotationEulerAngle = mObjectTransform.rotation.eulerAngles;
				}else {
					lObjectRotationEulerAngle = lTransform.rotation.eulerAngles;
				}
							
				// Viewing angle of the camera relative to the object's facing, e.g. camera yaw 90,
				// object yaw 30 and offset 0 give 60; the sequence maps it to a direction sector.
				float lDirectionOffsetY = lBillboardExRotationEulerAngle.y - lObjectRotationEulerAngle.y+ mRotationOffsetAngles.y;
				SpriteExSequence lSpriteExSequence = mCurrentBillboardExSequence.GetDirectionSpriteExSequence(lDirectionOffsetY);
				
				// sprite
				if (lSpriteExSequence != null) {
					// Random.Range with ints excludes the upper bound, so the first frame is one
					// of 0 to aFrameCount - 1; later steps wrap, e.g. with 8 frames 7 goes to 0.
					if (mCurrentFrameId < 0) {
						mCurrentFrameId = Random.Range(0, lSpriteExSequence.aFrameCount);
					}else {
						mCurrentFrameId = (mCurrentFrameId + 1) % lSpriteExSequence.aFrameCount;
					}

					Texture lTexture = lSpriteExSequence.aTexture;

					// The texture is assigned only when this direction's atlas differs from the
					// last one, while offset and scale are set on every step.
					if (mCurrentTexture != lTexture) {
						mCurrentTexture = lTexture;
						paramBillboardExObject.renderer.material.mainTexture = lTexture;
					}

					paramBillboardExObject.renderer.material.mainTextureOffset = lSpriteExSequence.GetTextureBlockOffset(mCurrentFrameId);
					paramBillboardExObject.renderer.material.mainTextureScale = lSpriteExSequence.aTextureBlockSize;

					// Waits the per-frame time of this direction, which SpriteExSequence derives
					// from the action's total time.
					yield return new WaitForSeconds(lSpriteExSequence.aFrameTime);
				}else {
					yield return new WaitForSeconds(1.0f);
				}
			}else {
				yield return new WaitForSeconds(1.0f);
			}	
		}
	}

	/// <summary>
	/// Clearing mActionIndex first keeps _SetAction(0) from returning early when the previous spec
	/// also had action 0 selected.
	/// </summary>
	private void _SetBillboardExSpec(BillboardExSpec pBillboardExSpec)
	{
		mBillboardExSpec = pBillboardExSpec;
		
		mActionNum = mBillboardExSpec.aBillboardSequences.Length;

		mActionIndex = -1;
		if (mActionNum > 0) {
			_SetAction(0);
		}
	}

	/// <summary>
	/// Selecting the already active action returns before the frame id is reset, so the animation
	/// continues; an out-of-range index is logged and leaves the state unchanged.
	/// </summary>
	protected override void _SetAction(int pActionIndex)
	{
		if (mActionIndex == pActionIndex) {
			return;
		}
		
		if (pActionIndex < 0 || pActionIndex >= mActionNum) {
			Debug.LogError("invalid action index(" + pActionIndex + ") mActionNum=" + mActionNum);
			return;
		}
		
		mActionIndex = pActionIndex;

		mCurrentBillboardExSequence = mBillboardExSpec.aBillboardSequences[pActionIndex];

		mCurrentFrameId = -1;
	}

	/// <summary>
	/// Besides toggling the quad's renderer, hiding stops the frame coroutine and showing restarts
	/// it.
	/// </summary>
	protected override void _SetVisible(bool pVisible)
	{
		mVisible = pVisible;
		paramBillboardExObject.renderer.enabled = pVisible;

		if (pVisible) {
			StartAnimation();
		}else {
			StopAnimation();
		}
	}
}

/// <summary>
/// One action of the billboard: per-direction sprite sequences that share one total frame time.
/// </summary>
public class BillboardExSequence 
{
	private string mActionName;
	private int mDirectionCount;

	private SpriteExSequence[] mDirectionSpriteExSequences;

	/// <summary>
	/// Half of one direction sector in degrees, added so that each sector is centred on its
	/// direction.
	/// </summary>
	private float mDirectionOffset;
	private float mTotalFrameTime;

	public string aName { get { return mActionName; } }
	public int aDirectionCount { get { return mDirectionCount; } }
	public float aTotalFrameTime { get { return mTotalFrameTime; } }

	public void Load(XmlElement pBillboardExStudioActionNode) 
	{
		mActionName = pBillboardExStudioActionNode.GetAttribute("ActionName");

		mTotalFrameTime = float.Parse(pBillboardExStudioActionNode.GetAttribute("TotalFrameTime"), CultureInfo.InvariantCulture);

		// Each child node of the action element is one direction, and child i becomes direction
		// index i.
		mDirectionCount = pBillboardExStudioActionNode.ChildNodes.Count;
		if (mDirectionCount == 0) {
			Debug.LogError(mActionName + ": there is no direction!");
			mDirectionOffset = 0.0f;
		}else {
			// E.g. 8 directions give 360 / 8 * 0.5 = 22.5 degrees.
			mDirectionOffset = 360.0f / mDirectionCount * 0.5f;
		}

		mDirectionSpriteExSequences = new SpriteExSequence[mDirectionCount];
		for (int i = 0; i < mDirectionCount; ++i) {
			mDirectionSpriteExSequences[i] = new SpriteExSequence();
			
			XmlElement lSpriteSequenceNode = (XmlElement)pBillboardExStudioActionNode.ChildNodes[i];

			string lTexturePath = lSpriteSequenceNode.GetAttribute("TexturePath");
			Vector2 lLeftTopOffset = new Vector2(float.Parse(lSpriteSequenceNode.GetAttribute("LeftOffset"), CultureInfo.InvariantCulture),
			                                     float.Parse(lSpriteSequenceNode.GetAttribute("TopOffset"), CultureInfo.InvariantCulture));
			Vector2 lTextureBlockSize = new Vector2(float.Parse(lSpriteSequenceNode.GetAttribute("Width"), CultureInfo.InvariantCulture),
			                                        float.Parse(lSpriteSequenceNode.GetAttribute("Height"), CultureInfo.InvariantCulture));
			int lTextureBlockColCount = int.Parse(lSpriteSequenceNode.GetAttribute("ColCount"));
			
			int lTextureBlockColOffset = 0;
			string lColOffsetString = lSpriteSequenceNode.GetAttribute("ColOffset");
			// GetAttribute returns an empty string when the attribute is absent, so a missing
			// ColOffset keeps the block offset at 0.
			if (lColOffsetString.Length > 0) {
				lTextureBlockColOffset = int.Parse(lColOffsetString);
			}
			
			int lFrameCount = int.Parse(lSpriteSequenceNode.GetAttribute("FrameCount"));

			// Every direction receives the action's TotalFrameTime, so all directions of an action
			// play over the same duration.
			mDirectionSpriteExSequences[i].Load(lTexturePath, lLeftTopOffset, lTextureBlockSize, lTextureBlockColCount, lTextureBlockColOffset, lFrameCount, mTotalFrameTime);
		}
	}
	
	/// <summary>
	/// With more than one direction, the angle is negated, so index k covers the angles around -k *
	/// 360 / count.
	/// </summary>
	public SpriteExSequence GetDirectionSpriteExSequence(float pDirectionY) 
	{
		if (mDirectionCount == 1) {
			return mDirectionSpriteExSequences[0];
		}
		
		// [-360, 360] -> [0, 360]
		float lInnerRotationY = -pDirectionY + mDirectionOffset;
		float lAngle;
		// Folds the angle into [0, 360], and the index below takes 360 as 0, e.g. -30 becomes 330
		// and 400 becomes 40.
		if (lInnerRotationY < 0.0f) {
			lAngle = lInnerRotationY - (int)(lInnerRotationY / 360.0f) * 360.0f + 360.0f;
		}else if (lInnerRotationY >= 360.0f) {
			lAngle = lInnerRotationY - (int)(lInnerRotationY / 360.0f) * 360.0f;
		}else {
			lAngle = lInnerRotationY;
		}
		
		// With 8 directions and pDirectionY 30, 22.5 - 30 = -7.5 folds to 352.5, and (int)(8 *
		// 352.5 / 360) = 7; pDirectionY -10 gives 32.5 and index 0.
		int lDirectionIndex = (int)(mDirectionCount * lAngle / 360.0f) % mDirectionCount;
		
		return mDirectionSpriteExSequences[lDirectionIndex];
	}
}

/// <summary>
/// Loads all actions of one billboard object from an XML TextAsset, and keeps the prefab's script
/// and its quad object.
/// </summary>
public class BillboardExSpec
{
	private GameObject mBillboardExObject;
	private BillboardExScript mBillboardExScript;
	private BillboardExSequence[] mBillboardExSequences;

	public GameObject aBillboardObject { get { return mBillboardExObject; } }
	public BillboardExScript aBillboardObjectScript { get { return mBillboardExScript; } }
	public BillboardExSequence[] aBillboardSequences { get { return mBillboardExSequences; } }
	
	public void Load(ObjectResourceDesc pObjectResourceDesc, GameObject pPrefab)
	{
		mBillboardExScript = pPrefab.GetComponent<BillboardExScript>();
		if (mBillboardExScript != null) {
			mBillboardExObject = mBillboardExScript.paramBillboardExObject;
		}
		
		XmlDocument lXmlDocument = new XmlDocument();
		
		TextAsset lXmlFile = (TextAsset)Resources.Load(pObjectResourceDesc.mXmlPath, typeof(TextAsset));
		
		if (lXmlFile != null) {
			lXmlDocument.LoadXml(lXmlFile.text);
			
			// The // XPath takes NodeAction elements at any depth in document order, and that
			// order defines the action indices.
			XmlNodeList lBillboardSequenceNodes = lXmlDocument.DocumentElement.SelectNodes("//NodeAction");
			if (lBillboardSequenceNodes.Count == 0) {
				Debug.LogError("there is no action node in '"+ pObjectResourceDesc.mXmlPath +"'");
			}
			
			mBillboardExSequences = new BillboardExSequence[lBillboardSequenceNodes.Count];
			for (int j = 0; j < lBillboardSequenceNodes.Count; ++j) {
				XmlElement lBillboardExSequenceNode = (XmlElement)lBillboardSequenceNodes[j];
				
				mBillboardExSequences[j] = new BillboardExSequence();
				mBillboardExSequences[j].Load(lBillboardExSequenceNode);
			}
		}else {
			// Without the XML file the spec has no actions, so assigning it selects none.
			mBillboardExSequences = new BillboardExSequence[0];
		}
	}
}

/// <summary>
/// One direction of an action: a row-major run of equal blocks in one texture atlas, plus frame
/// timing.
/// </summary>
public class SpriteExSequence 
{
	private Texture mTexture;

	private Vector2 mTextureLeftTopOffset = Vector2.zero;
	private Vector2 mTextureBlockSize = Vector2.zero;
	private int mTextureBlockColCount;
	private int mTextureBlockColOffset;

	private int mFrameCount;
	private float mTotalFrameTime;
	private float mFrameTime;

	public int aFrameCount { get { return mFrameCount; } }
	public float aTotalFrameTime { get { return mTotalFrameTime; } }
	public float aFrameTime { get { return mFrameTime; } }
	
	public Texture aTexture { get { return mTexture; } }
	public Vector2 aTextureBlockSize { get { return mTextureBlockSize; } }

	
	public void Load(string pTexturePath, Vector2 pTextureLeftTopOffset, Vector2 pTextureBlockSize, int pTextureBlockColCount, int pTextureBlockColOffset, int pFrameCount, float pTotalFrameTime) 
	{
		mTexture = (Texture)Resources.Load(pTexturePath, typeof(Texture));
		if (mTexture == null) {
			Debug.LogError("can't load texture '" + pTexturePath + "'");
		}

		mTextureLeftTopOffset = pTextureLeftTopOffset;
		mTextureBlockSize = pTextureBlockSize;
		mTextureBlockColCount = pTextureBlockColCount;
		mTextureBlockColOffset = pTextureBlockColOffset;

		mFrameCount = pFrameCount;
		mTotalFrameTime = pTotalFrameTime;
		// E.g. a total time of 1.2 over 12 frames gives 0.1 seconds per frame; with no frames the
		// whole total is used.
		mFrameTime = ((pFrameCount > 0) ? (pTotalFrameTime / pFrameCount) : pTotalFrameTime);
	}
	
	/// <summary>
	/// Maps a fraction of the sequence time to a frame id, e.g. 10 frames and factor 0.55 give 5;
	/// returns -1 when there are no frames.
	/// </summary>
	public int GetFrameId(float pFrameFactor)
	{
		if (mFrameCount <= 0) {
			return -1;
		}

		// The upper clamp is the last frame id, reached when the factor is 1.
		return Mathf.Clamp((int)(mFrameCount * pFrameFactor), 0, mFrameCount - 1);
	}

	/// <summary>
	/// Returns the texture offset of a frame's block. Blocks are counted row by row starting at
	/// ColOffset, and the top offset is measured downward from the top edge, so the vertical value
	/// is flipped to Unity's bottom-based offset.
	/// </summary>
	public Vector2 GetTextureBlockOffset(int pFrameId)
	{
		if (mFrameCount <= 0) {
			return Vector2.zero;
		}
		
		int lBlockId = mTextureBlockColOffset + pFrameId;
		int lRowOffset = lBlockId / mTextureBlockColCount;
		int lColOffset = lBlockId % mTextureBlockColCount;
		// E.g. left 0, top 0, block 0.25 by 0.5, 4 columns, ColOffset 1, frame 4: block 5 is row
		// 1, column 1, giving (0.25, 1 - 2 * 0.5) = (0.25, 0). The row + 1 moves to the block's
		// lower edge.
		return new Vector2(mTextureLeftTopOffset.x + lColOffset * mTextureBlockSize.x, 1.0f - (mTextureLeftTopOffset.y + (lRowOffset + 1)* mTextureBlockSize.y));
	}
}
