/*
 * Maps between screen pixels and a world-space frame centred on the origin, with either its height
 * or its width fixed. It also turns mouse or first-touch input into press-and-release selections
 * of colliders tagged "GUI Object". AdjustFrameSize must run before any conversion method, since
 * they all read the frame corners and size it caches; it recomputes only when the screen size
 * reported by paramSlopeScript changes. CheckGUIObjectSelection is meant to be called once per
 * frame: it carries the held state and the pressed object across frames and returns an object only
 * on the frame it is released.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour
{
	//------------------------------------
	// public types

	public enum FrameAdjust
	{
		Vertical,
		Horizontal
	}

	//------------------------------------
	// members

	public SlopeScript			paramSlopeScript;
	public FrameAdjust			paramFrameAdjust;
	/// <summary>
	/// Half of the frame's fixed dimension in world units: its half-height under Vertical, its
	/// half-width under Horizontal.
	/// </summary>
	public float				paramFrameScale				= 9.9f;

	public SpriteScript			paramBackgroundPanelSpriteScript;
	public MessageGUITextScript	paramEventMessageGUITextScript;
	public MessageGUITextScript	paramDescMessageGUITextScript;
	public FPSGUITextScript 	paramFPSGUITextScript;

	public AudioClip			paramButtonDownSound;
	public AudioClip			paramButtonUpSound;
	public Vector3				paramGUIObjectPushScale		= new Vector3(1.1f, 1.1f, 1.1f);
	
	/// <summary>
	/// The corners are mirrored about the origin with y up, so left-top has negative x and positive
	/// y.
	/// </summary>
	protected Vector3			mFrameLeftTopPoint;
	protected Vector3			mFrameRightBottomPoint;
	/// <summary>
	/// Width and height of the frame, both kept positive; zero until AdjustFrameSize first computes
	/// the frame.
	/// </summary>
	protected Vector3			mFrameSize;
	
	protected GameObject		mSelectedGUIObject;
	protected Vector3			mSelectedGUIObjectScale;
	protected bool				mMouseDown;
	protected bool				mTouchDown;
	/// <summary>
	/// Starts at zero, so the first AdjustFrameSize call computes the frame unless the reported
	/// screen size is also zero.
	/// </summary>
	private   Vector2			mLastScreenSize				= Vector2.zero;

	/// <summary>
	/// Cleared when an object is pressed and set again on its release.
	/// </summary>
	protected bool				mSelectionEnabled			= true;

	public bool					paramShowDevelopMessage;
	public bool					paramShowFPS;

	//------------------------------------------
	// accessors

	public SlopeScript aSlopeScript					{ get { return paramSlopeScript; } }
	public Vector3 aFrameLeftTopPoint				{ get { return mFrameLeftTopPoint; } }
	public Vector3 aFrameRightBottomPoint			{ get { return mFrameRightBottomPoint; } }

	//------------------------------------------
	// methods

	public virtual void OnStart()
	{
		ShowMessagePanel(paramShowDevelopMessage);
		ShowFPS(paramShowFPS);
	}

	public virtual bool ProcessUITouch(Vector3 pTouchPoint)
	{
		return false;
	}

	public void ShowMessagePanel(bool pShow)
	{
		if(paramBackgroundPanelSpriteScript != null)
		{
			paramBackgroundPanelSpriteScript.Hide(!pShow);
		}

		if(paramEventMessageGUITextScript != null)
		{
			paramEventMessageGUITextScript.Hide(!pShow);
		}

		if(paramDescMessageGUITextScript != null)
		{
			paramDescMessageGUITextScript.Hide(!pShow);
		}
	}

	public void ShowFPS(bool pShow)
	{
		if(paramFPSGUITextScript != null)
		{
			paramFPSGUITextScript.gameObject.SetActive(pShow);
		}
	}

	public bool AdjustFrameSize()
	{
		//----------------------------------------
		// 画面サイズが切り替わっていない場合は何もしない
		//----------------------------------------

		if(mLastScreenSize.x == paramSlopeScript.aScreenWidth && mLastScreenSize.y == paramSlopeScript.aScreenHeight)
		{
			// Returning early when the size is unchanged lets callers run this every frame.
			return false;
		}

		mLastScreenSize.x = paramSlopeScript.aScreenWidth;
		mLastScreenSize.y = paramSlopeScript.aScreenHeight;

		switch(paramFrameAdjust)
		{
		// Vertical keeps the height fixed and widens the frame with the aspect ratio: with
		// paramFrameScale 9.9 on a 1920x1080 screen, lSX is 9.9*1920/1080 = 17.6, giving corners
		// (-17.6, 9.9) and (17.6, -9.9).
		case FrameAdjust.Vertical:
			float lSX = paramFrameScale * paramSlopeScript.aScreenWidth / paramSlopeScript.aScreenHeight;
			mFrameLeftTopPoint		= new Vector3(-lSX,  paramFrameScale, 0.0f);
			mFrameRightBottomPoint	= new Vector3( lSX, -paramFrameScale, 0.0f);
			break;

		// Horizontal keeps the width fixed instead; on the same screen lSY is 9.9*1080/1920 =
		// 5.56875.
		case FrameAdjust.Horizontal:
			float lSY = paramFrameScale * paramSlopeScript.aScreenHeight / paramSlopeScript.aScreenWidth;
			mFrameLeftTopPoint		= new Vector3(-paramFrameScale,  lSY, 0.0f);
			mFrameRightBottomPoint	= new Vector3( paramFrameScale, -lSY, 0.0f);
			break;
		}

		// The y difference is negated because top lies above bottom, so the Vertical example gives
		// a size of (35.2, 19.8).
		mFrameSize = new Vector3(mFrameRightBottomPoint.x - mFrameLeftTopPoint.x, -(mFrameRightBottomPoint.y - mFrameLeftTopPoint.y), 0.0f);

		return true;
	}

	public GameObject CheckGUIObjectSelection()
	{
		// Defaults to the mouse position; a first touch that begins, moves, ends or is cancelled
		// overrides it.
		Vector3 lInputCoord = Input.mousePosition;
        bool lTouchEvent = false;
        bool lTouchCanceled = false;

        //----------------------------------------
        // デバッグ用：マウス判定
        //----------------------------------------

        if (Input.GetMouseButtonDown(0))
		{
			mMouseDown = true;
			lInputCoord = Input.mousePosition;
		}

		if(Input.GetMouseButtonUp(0))
		{
			mMouseDown  = false;
            lTouchEvent = true;
		}
		
		//----------------------------------------
		// タッチ判定
		//----------------------------------------

		if(Input.touchCount >= 1)
		{
			// Only the first touch is read; further fingers are ignored.
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				mTouchDown	= true;
				lInputCoord	= Input.GetTouch(0).position;
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				mTouchDown  = false;
                lTouchEvent = true;
                // A cancelled touch lets go of the pressed object without selecting it.
                lTouchCanceled = Input.GetTouch(0).phase == TouchPhase.Canceled;
                lInputCoord = Input.GetTouch(0).position;
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				lInputCoord = Input.GetTouch(0).position;
			}
		}

		GameObject lSelectedGUIObject = null;
				
		// With nothing held, every frame the button or finger stays down casts again, so sliding
		// onto an object while held also presses it.
		if(mSelectedGUIObject == null)
		{
			if(mMouseDown || mTouchDown)
			{
				if(mSelectionEnabled)
				{
					mSelectedGUIObject = _SelectGUIObject(lInputCoord);

					if(mSelectedGUIObject != null)
					{
						_PushGUIObject();
						mSelectionEnabled = false;
					}
				}
			}
		}
		else
		{
			// A release counts as a click only if the same object is still under the input point,
			// so dragging off before letting go restores the object without returning it.
			if(lTouchEvent)
			{
				lTouchEvent = false;
				mSelectionEnabled = true;

				if(!lTouchCanceled && mSelectedGUIObject == _SelectGUIObject(lInputCoord))
				{
					lSelectedGUIObject = mSelectedGUIObject;
				}

				// The pressed object is restored and cleared on every release, whether or not it
				// was returned.
				_PullGUIObject();

				mSelectedGUIObject = null;
			}
		}

        return lSelectedGUIObject;
	}

	public virtual void ShowEventMessage(string pMessage, float pDelay = 0.0f)
	{
		if(paramEventMessageGUITextScript != null)
		{
			paramEventMessageGUITextScript.ShowMessage(pMessage, pDelay);
		}
	}

	public virtual void ShowDescMessage(string pMessage, float pDelay = 0.0f)
	{
		if(paramDescMessageGUITextScript != null)
		{
			paramDescMessageGUITextScript.ShowMessage(pMessage, pDelay);
		}
	}

	/// <summary>
	/// Maps a point from paramSlopeScript.GetScreenModeCoord into the frame, measuring x from the
	/// left edge and y from the bottom edge. With the 35.2 by 19.8 frame on a 1920x1080 screen, a
	/// converted point of (960, 270) lands at (0, -4.95).
	/// </summary>
	public Vector3 GetFramePosition(Vector3 pScreenPoint)
	{
		Vector3 lScreenPoint = paramSlopeScript.GetScreenModeCoord(pScreenPoint);

		Vector3 lFramePosition = new Vector3(
			mFrameLeftTopPoint.x + lScreenPoint.x / paramSlopeScript.aScreenWidth  * mFrameSize.x,
			mFrameRightBottomPoint.y + lScreenPoint.y / paramSlopeScript.aScreenHeight * mFrameSize.y,
			0.0f);

		return lFramePosition;
	}
	
	/// <summary>
	/// Left or Right adds pUIPosition.x to that edge's x, Top or Bottom adds pUIPosition.y to that
	/// edge's y; any other value leaves that component as passed.
	/// </summary>
	public Vector3 GetFramePosition(Vector3 pUIPosition, GUIPositionOffset pPositionOffsetX, GUIPositionOffset pPositionOffsetY)
	{
		Vector3 lFramePosition = pUIPosition;
		
		switch(pPositionOffsetX)
		{
		case GUIPositionOffset.Left:	lFramePosition.x = mFrameLeftTopPoint.x     + pUIPosition.x;	break;
		case GUIPositionOffset.Right:	lFramePosition.x = mFrameRightBottomPoint.x + pUIPosition.x;	break;
		}

		switch(pPositionOffsetY)
		{
		case GUIPositionOffset.Top:		lFramePosition.y = mFrameLeftTopPoint.y     + pUIPosition.y;	break;
		case GUIPositionOffset.Bottom:	lFramePosition.y = mFrameRightBottomPoint.y + pUIPosition.y;	break;		
		}

		return lFramePosition;
	}

	/// <summary>
	/// Scales a pixel length by its share of the screen: 192 pixels on a 1920-wide screen with a
	/// 35.2-wide frame gives 3.52.
	/// </summary>
	public float GetFrameScaleX(float pScreenScaleX)
	{
		return pScreenScaleX / paramSlopeScript.aScreenWidth  * mFrameSize.x;
	}

	public float GetFrameScaleY(float pScreenScaleY)
	{
		return pScreenScaleY / paramSlopeScript.aScreenHeight * mFrameSize.y;
	}

	public Vector3 GetFrameScale(Vector3 pScreenScale)
	{
		return new Vector3(
			pScreenScale.x / paramSlopeScript.aScreenWidth  * mFrameSize.x,
			pScreenScale.y / paramSlopeScript.aScreenHeight * mFrameSize.y,
			0.0f);
	}

	/// <summary>
	/// Inverse of GetFrameScaleX; it divides by the frame size, so AdjustFrameSize must have run
	/// first.
	/// </summary>
	public float GetScreenScaleX(float pFrameScaleX)
	{
		return pFrameScaleX / mFrameSize.x * paramSlopeScript.aScreenWidth;
	}

	public float GetScreenScaleY(float pFrameScaleY)
	{
		return pFrameScaleY / mFrameSize.y * paramSlopeScript.aScreenHeight;
	}

	public Vector3 GetScreenScale(Vector3 pFrameScale)
	{
		return new Vector3(
			pFrameScale.x / mFrameSize.x * paramSlopeScript.aScreenWidth,
			pFrameScale.y / mFrameSize.y * paramSlopeScript.aScreenHeight,
			0.0f);
	}

	//------------------------------------
	// private members

	private GameObject _SelectGUIObject(Vector3 pInputCoord)
	{
		// Only the nearest collider hit counts, so an untagged collider in front of a GUI object
		// keeps it from being selected.
		Ray lRay = Camera.main.ScreenPointToRay(pInputCoord);
		RaycastHit lHit;
		if(Physics.Raycast(lRay, out lHit, Mathf.Infinity))
		{
			if(lHit.collider.gameObject.tag == "GUI Object")
			{
				return lHit.collider.gameObject;
			}
		}

		return null;
	}
	
	private void _PushGUIObject()
	{
		// The scale is saved before enlarging so _PullGUIObject restores it exactly; the default
		// push scale makes the object 10 percent larger on each axis.
		mSelectedGUIObjectScale = mSelectedGUIObject.transform.localScale;
		mSelectedGUIObject.transform.localScale = new Vector3(
			mSelectedGUIObject.transform.localScale.x * paramGUIObjectPushScale.x,
			mSelectedGUIObject.transform.localScale.y * paramGUIObjectPushScale.y,
			mSelectedGUIObject.transform.localScale.z * paramGUIObjectPushScale.z);

		// The audio property reads the AudioSource on this GameObject, so one must be attached.
		audio.PlayOneShot(paramButtonDownSound);
	}

	private void _PullGUIObject()
	{
		mSelectedGUIObject.transform.localScale = mSelectedGUIObjectScale;

		audio.PlayOneShot(paramButtonUpSound);
	}
}
