/*
 * Displays one frame of a sprite-sheet texture on a quad by setting the material's texture offset
 * and scale, and can cycle frames, shake the image in, and expire after a delay. Instances come
 * either from the static pool, which InitFactoryUIImage must set up before any
 * CreateFactoryUIImage call, or from objects placed directly under the GUI. Each frame, Update
 * calls OnUIImageUpdate; when that returns false, pooled images go back to their type's free list
 * and the others are destroyed. The pool is keyed by type id, an index into the prefab table.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIImageScript : MonoBehaviour
{
	//==================================================
	// 
	// Static Member
	//
	//==================================================
	static private bool sUIImageScriptFactoryInited = false;
	/// <summary>
	/// The prefab table and the free lists are indexed by the same type id; each list holds
	/// inactive instances of that prefab waiting for reuse.
	/// </summary>
	static public UIImageScript[] sUIImageScriptTypeTable = null;
	static GUIScript sGUIScript = null;
	static private LinkedList<UIImageScript>[] sUIImageScriptLists = null;
	public const float cShakeEffectDelay = 0.2f;

	//==================================================
	// 
	// Param
	//
	//==================================================
	// replacement : spriteOffset
	public float paramSpriteLeft;
	public float paramSpriteTop;
	public float paramSpriteWidth;
	public float paramSpriteHeight;
	public float paramSpacingWidth = 0f;
	public float paramSpacingHeight = 0f;

	// replacement : textureSizeByPixel
	public float paramTextureWidth = 1024f;
	public float paramTextureHeight = 1024f;

	/// <summary>
	/// Frames are laid out left to right, then top to bottom, paramColCount per row.
	/// </summary>
	public int paramColCount = 16;
	
	public int paramFrameCount = 32;
	/// <summary>
	/// Seconds for one pass through all frames when looping.
	/// </summary>
	public float paramFrameTime = 1f;
	public float paramStartFrame = 0;
	public bool paramLoopFrame = false;

	// position offset
	public GUIPositionOffset paramPositionOffsetX = GUIPositionOffset.Left;
	public GUIPositionOffset paramPositionOffsetY = GUIPositionOffset.Top;

	// Show Effect
	public float paramShowDelay = 0f;
	public UIImageShowEffect paramShowEffect = UIImageShowEffect.Static;
	public float paramDestroyDelay = 0f;

	public Vector3 paramShakeEffectVector1 = Vector3.one;
	public Vector3 paramShakeEffectVector2 = Vector3.one;

	// debug
	public bool paramDebugLog = false;

	//==================================================
	// 
	// Member
	//
	//==================================================
	// frame
	private int mFrameIndex = 0;
	/// <summary>
	/// Frame position as a fraction of the whole sheet, in 0..1; frame index = (int)(factor * frame
	/// count).
	/// </summary>
	private float mFrameFactor = 0f;
	private Material mSpriteMaterial;
	/// <summary>
	/// Set by OnUIImageInit; until then the material is unassigned and _SetFrameSprite does
	/// nothing.
	/// </summary>
	private bool mStarted = false;

	// Etc
	private int mUIImageTypeId = -1;
	public int aUIImageTypeId
	{
		get
		{
			return mUIImageTypeId;
		}
	}

	// Anim
	Transform mTransform;
	private float mShowTimer = 0f;
	private UIImageShowEffect mShowEffect = UIImageShowEffect.Static;
	/// <summary>
	/// Shake length in seconds and the time left in it; zero length leaves the image still.
	/// </summary>
	private float mEffectDelay = 0f;
	private float mEffectTimer = 0f;
	/// <summary>
	/// Seconds until the image expires; zero means it never expires.
	/// </summary>
	private float mDestroyTimer = 0f;
	// Position the shake effect moves around
	private Vector3 mLocalPosition;

	//==================================================
	public int aFrameCount
	{
		get
		{
			return paramFrameCount;
		}
	}
	
	public int aFrameIndex
	{
		set
		{
			_SetFrameIndex(value);
		}
		get
		{
			return mFrameIndex;
		}
	}
	
	public float aFrameFactor
	{
		set
		{
			_SetFrameFactor(value);
		}
		get
		{
			return mFrameFactor;
		}
	}

	public bool aLoopFrame
	{
		get
		{
			return paramLoopFrame;
		}
		set
		{
			paramLoopFrame = value;
		}
	}

	//==================================================
	//
	// Factory Method
	//
	//==================================================
	public static void InitFactoryUIImage(GUIScript pGUIScript, UIImageScript[] pUIImageScriptTypeTable)
	{
		// Only the first call takes effect, so later calls cannot swap the table or drop pooled
		// instances.
		if ( sUIImageScriptFactoryInited )
			return;

		sGUIScript = pGUIScript;
		sUIImageScriptTypeTable = pUIImageScriptTypeTable;
		sUIImageScriptLists = new LinkedList<UIImageScript>[sUIImageScriptTypeTable.Length];
		for ( int i = 0 ; i < sUIImageScriptTypeTable.Length ; ++i )
			sUIImageScriptLists[i] = new LinkedList<UIImageScript>();

		sUIImageScriptFactoryInited = true;
	}

	//==================================================
	static UIImageScript _CreateFactoryUIImage(int pUIImageTypeId, Vector3 pScreenPoint)
	{
		// Spawn GameObeject
		UIImageScript lUIImageScript;
		// Reuse the most recently returned instance when one exists; it already carries its type
		// id.
		LinkedListNode<UIImageScript> lUIImageListNode = sUIImageScriptLists[pUIImageTypeId].First;
		if ( lUIImageListNode != null )
		{
			sUIImageScriptLists[pUIImageTypeId].RemoveFirst();

			lUIImageScript = lUIImageListNode.Value;
			lUIImageScript.gameObject.SetActive(true);
		}
		else
		{
			// A new copy of the prefab records its type id, so DestroyFactoryUIImage can return it
			// to the right list.
			GameObject lNewGameObject = (GameObject)Instantiate(sUIImageScriptTypeTable[pUIImageTypeId].gameObject);
			lUIImageScript = lNewGameObject.GetComponent<UIImageScript>();

			lUIImageScript.mUIImageTypeId = pUIImageTypeId;
		}

		// Init Components
		UIImageScript lPrefabScript = sUIImageScriptTypeTable[pUIImageTypeId];

		// Init members
		lUIImageScript.mSpriteMaterial = lUIImageScript.renderer.material;
		lUIImageScript.mFrameIndex = 0;

		// Init Transform
		lUIImageScript.mTransform = lUIImageScript.transform;
		lUIImageScript.mTransform.parent = sGUIScript.transform;
		// The screen point is converted to a local position under the GUI object, which becomes
		// the parent.
		lUIImageScript.mTransform.localPosition = sGUIScript.GetFramePosition(pScreenPoint);
		// Scale is reset from the prefab because a reused instance may have been changed while in
		// use.
		lUIImageScript.mTransform.localScale = lPrefabScript.transform.localScale;
		lUIImageScript.mTransform.rotation = sGUIScript.transform.rotation;

		// Init runs before Show, because it clears the effect state that Show then sets.
		lUIImageScript.OnUIImageInit();

		return lUIImageScript;
	}

	//--------------------------------------------------
	public static UIImageScript CreateFactoryUIImage(int pUIImageTypeId, Vector3 pScreenPoint, float pShowDelay, UIImageShowEffect pShowEffect)
	{
		UIImageScript lUIImageScript = _CreateFactoryUIImage(pUIImageTypeId, pScreenPoint);
		lUIImageScript.Show(pShowDelay, pShowEffect);
		return lUIImageScript;
	}

	//--------------------------------------------------
	public static UIImageScript CreateFactoryUIImage(int pUIImageTypeId, Vector3 pScreenPoint)
	{
		UIImageScript lUIImageScript = _CreateFactoryUIImage(pUIImageTypeId, pScreenPoint);
		lUIImageScript.Show();
		return lUIImageScript;
	}

	//==================================================
	public static void DestroyFactoryUIImage(UIImageScript pUIImageScript)
	{
		// Factory images only; a scene image has type id -1 and would index outside the lists.
		if ( pUIImageScript.aUIImageTypeId < 0 )
		{
			Debug.LogError("invalid factory UIImage:" + pUIImageScript.name);
			return;
		}

		pUIImageScript.gameObject.SetActive(false);
		// Added at the front, so the next create takes back this most recently freed instance.
		sUIImageScriptLists[pUIImageScript.aUIImageTypeId].AddFirst(pUIImageScript);
	}

	//==================================================
	// Unity Module
	//==================================================
	void Update()
	{
		// Reached only by images not created by the factory: factory images have already run
		// OnUIImageInit, which sets mStarted. Here the editor position is re-anchored with the
		// offset settings.
		if ( mStarted == false )
		{
			mSpriteMaterial = renderer.material;
			mFrameIndex = 0;

			mTransform = gameObject.transform;
			mTransform.localPosition = sGUIScript.GetFramePosition(mTransform.localPosition, paramPositionOffsetX, paramPositionOffsetY);

			OnUIImageInit();
		}

		// False means the destroy timer ran out this frame.
		if ( OnUIImageUpdate() == false )
		{
			if ( mUIImageTypeId >= 0 )
			{
				OnUIImageDestroy();
			}
			else
			{
				Destroy(gameObject);
			}
			return;
		}
	}

	//==================================================
	protected virtual void OnUIImageInit()
	{
		mShowTimer = 0f;
		mShowEffect = UIImageShowEffect.Static;
		mEffectDelay = 0f;
		mEffectTimer = 0f;
		mStarted = true;
		mLocalPosition = mTransform.localPosition;

		mDestroyTimer = paramDestroyDelay;

		// Shows the current frame, frame 0 for fresh factory images, now that the material is set.
		_SetFrameSprite(mFrameIndex);
	}

	//==================================================
	protected virtual bool OnUIImageUpdate()
	{
		// Loop Frame
		if( paramLoopFrame == true )
			_LoopFrame();

		if ( mShowTimer > 0f )
		{
			mShowTimer -= Time.deltaTime;
			if ( mShowTimer <= 0f )
			{
				mShowTimer = 0f;
			}
		}

		if ( mEffectTimer > 0f )
		{
			mEffectTimer -= Time.deltaTime;

			// Progress through the shake in 0..1; with a 0.2 s shake and 0.05 s gone, 1 - 0.15/0.2
			// gives 0.25.
			float lFactor = 1f - (mEffectTimer / mEffectDelay);
			if ( lFactor >= 1f )
				lFactor = 1f;

			_SetEffect(lFactor);

			// The effect is applied once at exactly 1 before the timer stops.
			if ( lFactor >= 1f )
				mEffectTimer = 0f;
		}

		if ( mDestroyTimer > 0f )
		{
			mDestroyTimer -= Time.deltaTime;
			if ( mDestroyTimer <= 0f )
				return false;
		}

		return true;
	}

	//==================================================
	protected virtual void OnUIImageDestroy()
	{
		UIImageScript.DestroyFactoryUIImage(this);
		mTransform = null;
	}

	//==================================================
	public void Show(float pShowDelay, UIImageShowEffect pShowEffect)
	{
		mShowTimer = pShowDelay;

		mShowEffect = pShowEffect;
		// Only Shake sets a length; other effects keep the previous length, which is 0 after init,
		// and _SetEffect moves nothing for them.
		switch ( mShowEffect )
		{
		case UIImageShowEffect.Shake:
			mEffectDelay = cShakeEffectDelay;
			break;
		}
		
		mEffectTimer = mEffectDelay;
	}

	//==================================================
	public void Show()
	{
		Show(paramShowDelay, paramShowEffect);
	}

	//==================================================
	public void SetLocalX(float fLocalX)
	{
		Vector3 lvLocalPos = transform.localPosition;
		lvLocalPos.x = fLocalX;

		transform.localPosition = lvLocalPos;
	}
	
	//==================================================
	public void SetLocalY(float fLocalY)
	{
		Vector3 lvLocalPos = transform.localPosition;
		lvLocalPos.y = fLocalY;

		transform.localPosition = lvLocalPos;
	}

	//==================================================
	private void _LoopFrame()
	{
		// Shows the current factor first, then advances it; with paramFrameTime 1 and a 0.02 s
		// frame the factor grows by 0.02, and 1.01 wraps to 0.01.
		_SetFrameFactor(mFrameFactor);
		mFrameFactor += Time.deltaTime/paramFrameTime;
		mFrameFactor -= (int)mFrameFactor;
	}
	
	//==================================================
	private void _SetFrameIndex(int pFrameIndex)
	{
		// A sheet with one frame never changes, so index and factor stay as they are.
		if ( paramFrameCount <= 1 )
			return;

		mFrameIndex = pFrameIndex;
		if ( mFrameIndex < 0 )
		{
			mFrameIndex = 0;
		}
		else if ( mFrameIndex >= paramFrameCount )
		{
			mFrameIndex = paramFrameCount - 1;
		}

		// Factor follows the clamped index, so it matches the shown frame.
		mFrameFactor = (float)mFrameIndex / paramFrameCount;

		_SetFrameSprite(mFrameIndex);
	}
	
	//==================================================
	private void _SetFrameFactor(float pFrameFactor)
	{
		if ( paramFrameCount <= 1 )
			return;

		mFrameFactor = pFrameFactor;
		// With 32 frames, a factor of 0.5 gives frame 16; the clamps cover factors below 0 or at
		// or above 1.
		mFrameIndex = (int)(paramFrameCount * pFrameFactor);
		if ( mFrameIndex < 0 )
		{
			mFrameIndex = 0;
		}
		if ( mFrameIndex >= paramFrameCount )
		{
			mFrameIndex = paramFrameCount - 1;
		}

		_SetFrameSprite(mFrameIndex);
	}
	
	//==================================================
	private void _SetFrameSprite(int pFrameIndex)
	{
		if ( mStarted == false )
			return;

		// Column is index % paramColCount and row is index / paramColCount: with 16 columns, frame
		// 17 is column 1, row 1.
		Vector2 offset = new Vector2(pFrameIndex%paramColCount, pFrameIndex/paramColCount);
		// V is flipped because texture coordinates start at the bottom: with left and top 0,
		// spacing and height 64 and a 1024 texture, frame 17 gives an offset of (0.0625, 0.875).
		mSpriteMaterial.mainTextureOffset = new Vector2( (paramSpriteLeft+offset.x*paramSpacingWidth)/paramTextureWidth, 1f - ((paramSpriteTop+offset.y*paramSpacingHeight)+paramSpriteHeight)/paramTextureHeight );
		mSpriteMaterial.mainTextureScale = new Vector2( paramSpriteWidth/paramTextureWidth, paramSpriteHeight/paramTextureHeight );
	}

	//==================================================
	private void _SetEffect(float pEffectFactor)
	{
		float lAspectRatio = mTransform.localScale.y / mTransform.localScale.x;
		Vector3 lEffectPosition;

		switch ( mShowEffect )
		{
		case UIImageShowEffect.Shake:
			if ( pEffectFactor <= 0.5f )
			{
				// The first half slides from the full paramShakeEffectVector1 offset back to zero;
				// the second half arcs out along paramShakeEffectVector2, peaking at factor 0.75
				// and ending at zero.
				float lTimer = (0.5f - pEffectFactor)/0.5f;
				lEffectPosition = paramShakeEffectVector1 * lTimer;
			}
			else
			{
				float lTimer = (pEffectFactor - 0.5f)/0.5f;
				lEffectPosition = paramShakeEffectVector2 * Mathf.Sin(Mathf.PI*lTimer);
			}

			// Scales x by height over width, so on a 2:1-wide image the sideways shake is halved.
			lEffectPosition.x *= lAspectRatio;
			// Scaled by the image's size, as UIPanelScript scales its letters' and sprite's shake.
			mTransform.localPosition = mLocalPosition + Vector3.Scale(lEffectPosition, mTransform.localScale);
			break;
		}
	}
}
