/*
 * Plays a 3D model's actions as named sub-clips of its one animation clip. ModelAnimation reads an
 * action XML element and registers a clip named model@action over that element's frame range, with
 * its wrap mode. ModelScript receives a ModelSpec whose modelAnimations entries supply clip names
 * and wrap modes. It applies those modes, sets a yaw that depends on how the resource moves, and
 * starts action 0 at a random time.
 */
using UnityEngine;
using System.Xml;

public class ModelScript : ObjectScript
{
	public GameObject paramModelObject;

	private ModelSpec mModelSpec;
	
	private Transform mObjectTransform;
	private Material mObjectMaterial;

	public override Color aColor
	{
		get { return mObjectMaterial.color; }
		set { mObjectMaterial.color = value; }
	}

	public ModelSpec aModelSpec
	{
		get { return mModelSpec; }
		set { _SetModelSpec(value); }
	}

	void Start() 
	{	
		if (paramModelObject == null){
			Debug.LogError(gameObject.name + ": paramModelObject is null");
		}
		
		mObjectTransform = gameObject.transform;
		// Color and visibility use the renderer on this object, while the animations and the yaw
		// correction use paramModelObject.
		mObjectMaterial = renderer.material;
	}

	public override void MoveTo(Transform pTransform)
	{
		mObjectTransform.position = pTransform.position;
		mObjectTransform.rotation = pTransform.rotation;
	}
	
	public override void MoveTo(Vector3 pPosition, Quaternion pRotation)
	{
		mObjectTransform.position = pPosition;
		mObjectTransform.rotation = pRotation;
	}
	
	private void _SetModelSpec(ModelSpec pModelSpec)
	{
		mModelSpec = pModelSpec;
		
		mActionNum = mModelSpec.modelAnimations.Length;

		// Wrap modes and rotation are applied before the first action plays; mObjectResourceSpec
		// must already be set, since the rotation depends on it.
		_CorrectPrefabSetting();

		mActionIndex = -1;
		if (mActionNum > 0) {
			_SetAction(0);
		}
	}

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

		// make the animation to start randomly
		string lActionName = mModelSpec.modelAnimations[pActionIndex].name;
		// StopAll stops any other clip, then the state time is set to a random point within the
		// clip's length.
		paramModelObject.animation.Play(lActionName, PlayMode.StopAll);
		AnimationState lAnimationState = paramModelObject.animation[lActionName];
		lAnimationState.time = Random.value * lAnimationState.length;
	}
	
	protected override void _SetVisible(bool pVisible)
	{
		mVisible = pVisible;
		renderer.enabled = pVisible;
	}

	private void _CorrectPrefabSetting()
	{
		// set wrap mode for all animations
		for (int i = 0; i < mActionNum; ++i) {
			paramModelObject.animation[mModelSpec.modelAnimations[i].name].wrapMode = mModelSpec.modelAnimations[i].wrapMode;
		}

		// correct rotation
		Vector3 lModelEulerAngle = paramModelObject.transform.rotation.eulerAngles;
		switch(mObjectResourceSpec.mDesc.mMoving) {
		case ResourceMoving.Static:
			// Static resources get yaw -135 and Ground or Fly ones -180; other movement kinds keep
			// the prefab's yaw.
			lModelEulerAngle.y = -135.0f;
			break;
		case ResourceMoving.Ground:
		case ResourceMoving.Fly:
			lModelEulerAngle.y = -180.0f;
			break;
		}
		paramModelObject.transform.rotation = Quaternion.Euler(lModelEulerAngle);
	}
}

public class ModelAnimation 
{
	private string mActionName;
	private int mStartFrame;
	private int mFrameCount;
	private WrapMode mWrapMode;

	private float mTotalFrameTime;

	public string name { get { return mActionName; } }
	public WrapMode wrapMode { get { return mWrapMode; } }
	public float aTotalFrameTime { get { return mTotalFrameTime; } }
	
	public void Load(string pModelName, XmlElement pBillboardStudioActionNode, Animation pAnimation) 
	{
		// E.g. model name Hero and action Walk give the clip name Hero@Walk, the name ModelScript
		// later plays and looks up.
		mActionName = pModelName + "@" + pBillboardStudioActionNode.GetAttribute("ActionName");
		mStartFrame = int.Parse(pBillboardStudioActionNode.GetAttribute("StartFrame"));
		mFrameCount = int.Parse(pBillboardStudioActionNode.GetAttribute("DurFrame"));
		mWrapMode = _EnumWrapMode(pBillboardStudioActionNode.GetAttribute("WrapMode"));

		mTotalFrameTime = mFrameCount / 30.0f;

		bool lIsLoop = false;
		if (mWrapMode == WrapMode.Loop) {
			lIsLoop = true;
		}

		// set action with animation
		pAnimation.AddClip(pAnimation.clip, mActionName, mStartFrame, mStartFrame + mFrameCount, lIsLoop);
		pAnimation[mActionName].wrapMode = mWrapMode;
	}

	private WrapMode _EnumWrapMode(string pWrapModeString)
	{
		// An absent attribute reads as an empty string and defaults to Loop; unrecognized strings
		// are logged and give Default.
		if (pWrapModeString == string.Empty) {
			return WrapMode.Loop;
		}else if (pWrapModeString == "Default") {
			return WrapMode.Default;
		}else if (pWrapModeString == "Once") {
			return WrapMode.Once;
		}else if (pWrapModeString == "Clamp") {
			return WrapMode.Once;
		}else if (pWrapModeString == "Loop") {
			return WrapMode.Loop;
		}else if (pWrapModeString == "PingPong") {
			return WrapMode.PingPong;
		}else if (pWrapModeString == "ClampForever") {
			return WrapMode.ClampForever;
		}else {
			Debug.LogError("invalid wrap mode string '" + pWrapModeString + "'");
			return WrapMode.Default;
		}
	}
}
