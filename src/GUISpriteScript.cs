/*
 * Animates a sprite sheet by pointing this object's material texture offset and scale at one cell
 * of a grid of frames. A frame is chosen through aFrameIndex or aFrameFactor, or cycled every
 * frame from Start when paramLoopFrame is set. Changes made before Start only record the index,
 * because the material is fetched and the first frame drawn in Start.
 */
using UnityEngine;
using System.Collections;

public class GUISpriteScript : MonoBehaviour
{
	//------------------------------------
	// members

	public float			paramTextureWidth 		= 1024f;
	public float			paramTextureHeight 		= 1024f;

	public float			paramSpriteLeft;
	public float			paramSpriteTop;
	public float			paramSpriteWidth;
	public float			paramSpriteHeight;

	public float			paramSpacingWidth;
	public float			paramSpacingHeight;
	public int				paramColCount 			= 16;

	public int				paramFrameCount 		= 32;
	public float			paramStartFrame;
	public bool				paramLoopFrame;
	public float			paramFrameTime 			= 1.0f;

	private bool			mStarted				= false;
	private int				mFrameIndex;
	private float			mFrameFactor;
	private Material		mSpriteMaterial;

	//------------------------------------------
	// accessors

	public int aFrameCount
	{
		get { return paramFrameCount; }
	}

	public int aFrameIndex
	{
		get { return mFrameIndex; }
		set { _SetFrameIndex(value); }
	}

	public float aFrameFactor
	{
		get { return mFrameFactor; }
		set { _SetFrameFactor(value); }
	}

	public bool aLoopFrame
	{
		get { return paramLoopFrame; }
		set { paramLoopFrame = value; }
	}

	//------------------------------------
	// methods

	private void Start()
	{
		// renderer.material gives this renderer its own material instance, so offset changes stay
		// on this object.
		mSpriteMaterial = renderer.material;

		// The start frame applies unless a frame was set before Start.
		if(mFrameIndex == 0)
		{
			_SetFrameFactor(paramStartFrame);
		}
		mStarted = true;
		_SetFrameSprite(mFrameIndex);

		if(paramLoopFrame)
		{
			StartCoroutine(_LoopFrame());
		}
	}

	private IEnumerator _LoopFrame()
	{
		while(true)
		{
			_SetFrameFactor(mFrameFactor);
			// Runs through all frames once every paramFrameTime seconds; dropping the integer part
			// wraps the factor back toward 0.
			mFrameFactor += Time.deltaTime / paramFrameTime;
			mFrameFactor -= (int)mFrameFactor;

			yield return null;
		}
	}

	private void _SetFrameIndex(int pFrameIndex)
	{
		// With one frame or fewer, the index and factor are left unchanged.
		if(paramFrameCount <= 1)
		{
			return;
		}

		mFrameIndex = pFrameIndex;

		if(mFrameIndex < 0)
		{
			mFrameIndex = 0;
		}
		else if(mFrameIndex >= paramFrameCount)
		{
			mFrameIndex = paramFrameCount - 1;
		}

		// This follows the clamped index, so the factor matches the shown frame.
		mFrameFactor = (float)mFrameIndex / paramFrameCount;

		_SetFrameSprite(mFrameIndex);
	}

	private void _SetFrameFactor(float pFrameFactor)
	{
		if(paramFrameCount <= 1)
		{
			return;
		}

		mFrameFactor = pFrameFactor;
		// The factor picks a frame in proportion: 0.5 with 32 frames gives frame 16, and factors
		// of 1 or more clamp to the last frame.
		mFrameIndex = (int)(paramFrameCount * pFrameFactor);

		if(mFrameIndex < 0)
		{
			mFrameIndex = 0;
		}
		else if(mFrameIndex >= paramFrameCount)
		{
			mFrameIndex = paramFrameCount - 1;
		}

		_SetFrameSprite(mFrameIndex);
	}

	private void _SetFrameSprite(int pFrameIndex)
	{
		if(!mStarted)
		{
			return;
		}

		// Frames run row by row, paramColCount to a row, so frame 16 with 16 columns is column 0,
		// row 1.
		Vector2 lFrameCoord = new Vector2( pFrameIndex % paramColCount,
										   pFrameIndex / paramColCount);

		// Texture v runs upward while sprite positions are measured from the top, so v is flipped:
		// top 0, spacing 64, height 64 on a 1024 texture gives row 1 an offset of 1 - 128/1024 =
		// 0.875.
		mSpriteMaterial.mainTextureOffset = new Vector2(
			(paramSpriteLeft + lFrameCoord.x * paramSpacingWidth) / paramTextureWidth,
			1.0f - (paramSpriteTop + lFrameCoord.y * paramSpacingHeight + paramSpriteHeight) / paramTextureHeight);

		mSpriteMaterial.mainTextureScale = new Vector2(
			paramSpriteWidth / paramTextureWidth,
			paramSpriteHeight / paramTextureHeight);
	}
}
