using UnityEngine;
using System.Collections;

/// <summary>
/// Shows one frame of a grid texture sheet by setting the material's texture offset and scale.
/// Pixel units are converted to UV, with y flipped because UV space starts at the bottom.
/// </summary>
public class UISpriteScript : MonoBehaviour
{
    // set in Inpector

    public float paramSpriteLeft;               // sprite rectangle in texture -- left to right, range from 0.0 ~ paramTextureWidth
    public float paramSpriteTop;                // sprite rectangle in texture -- top to bottom, range from 0.0 ~ paramTextureHeight
    public float paramSpriteWidth;              // sprite rectangle -- width
    public float paramSpriteHeight;             // sprite rectangle -- height
    public float paramSpacingWidth;             // for frame animation, sprite rectangle spacing in x coordinate
    public float paramSpacingHeight;            // for frame animation, sprite rectangle spacing in y coordinate

    /// <summary>
    /// Fraction of the whole animation. Example: 0.5 with 32 frames starts on frame 16.
    /// </summary>
    public float paramStartFrame;               // framecount factor to determine init frame index, range from 0.0 ~ 1.0
    public bool paramLoopFrame;                 // framecount looping

    // set in Scene
    
    public float paramTextureWidth = 1024.0f;
    public float paramTextureHeight = 1024.0f;
    public int paramColCount = 16;
    public int paramFrameCount = 32;
    public float paramFrameTime = 1.0f;         // determine play speed

    // private variable
    private bool mStarted = false;
    private int mFrameIndex = -1;
    private float mFrameFactor = 0.0f;
    private Material mSpriteMaterial;

    public int aFrameCount {
        get { return paramFrameCount; }
    }

    public int aFrameIndex {
        get { return mFrameIndex; }
        set {
            if (mFrameIndex == value) {
                return;
            }

            // sprite index needs to less one(always Loop)
            if (paramFrameCount <= 1) {
                return;
            }

            _SetFrameIndex(value);
        }
    }

    public float aFrameFactor {
        get { return mFrameFactor; }
        set { _SetFrameFactor(value); }
    }

    public bool aLoopFrame {
        get { return paramLoopFrame; }
        set { paramLoopFrame = value; }
    }

    public Color aColor
    {
        get { return mSpriteMaterial.color; }
        set { mSpriteMaterial.color = value; }
    }

    public float aAspectRatio
    {
        get { return transform.localScale.x / transform.localScale.y; }
    }
    
    void Start()
    {        
        // renderer.material gives this object its own material instance, so colour and offset
        // changes stay on this sprite.
        mSpriteMaterial = renderer.material;
        mStarted = true;

        if (paramFrameCount <= 1) {
            // spirte is static only need to _SetFrameSprite(0) once
            _SetFrameSprite(0);
        } else {
            // A frame index set before Start is kept and drawn now; otherwise the start is taken
            // from paramStartFrame.
            if (mFrameIndex < 0) {
                _SetFrameFactor(paramStartFrame);
            } else {
                _SetFrameSprite(mFrameIndex);
            }

            if (paramLoopFrame) {
                StartCoroutine(_LoopFrame());
            }
        }
    }

    public void SetTextureOffsetX(float pTextureOffsetX)
    {
        mSpriteMaterial.mainTextureOffset = new Vector2((paramSpriteLeft + paramSpriteWidth * pTextureOffsetX) / paramTextureWidth,
                                                        mSpriteMaterial.mainTextureOffset.y);
    }

    public void SetTextureOffsetY(float pTextureOffsetY)
    {
        mSpriteMaterial.mainTextureOffset = new Vector2(mSpriteMaterial.mainTextureOffset.x,
                                                        1.0f - (paramSpriteTop + paramSpriteHeight + paramSpriteHeight * pTextureOffsetY) / paramTextureHeight);
    }

    public void SetTextureOffset(Vector2 pTextureOffset)
    {
        mSpriteMaterial.mainTextureOffset = new Vector2((paramSpriteLeft + paramSpriteWidth * pTextureOffset.x) / paramTextureWidth,
                                                        1.0f - (paramSpriteTop + paramSpriteHeight + paramSpriteHeight * pTextureOffset.y) / paramTextureHeight);
    }

    private IEnumerator _LoopFrame()
    {
        while (true) {
            _SetFrameFactor(mFrameFactor);
            // Advances one full cycle per paramFrameTime seconds and wraps to [0,1), so the
            // animation loops forever.
            mFrameFactor += Time.deltaTime / paramFrameTime;
            mFrameFactor -= (int) mFrameFactor;
            yield return null;
        }
    }

    private void _SetFrameIndex(int pFrameIndex)
    {
        mFrameIndex = pFrameIndex;

        // set frame index and sprite
        if (mFrameIndex < 0) {
            mFrameIndex = 0;
        } else if (mFrameIndex >= paramFrameCount) {
            mFrameIndex = paramFrameCount - 1;
        }
        // Follows the clamped index, so the factor matches the shown frame.
        mFrameFactor = (float) mFrameIndex / paramFrameCount;

        _SetFrameSprite(mFrameIndex);
    }


    private void _SetFrameFactor(float pFrameFactor)
    {
        // sprite index needs to less one(always Loop)
        if (paramFrameCount <= 1) {
            return;
        }
        
        mFrameFactor = pFrameFactor;

        // set frame index and sprite
        int lFrameIndex = (int) (paramFrameCount * pFrameFactor);
        if (lFrameIndex < 0) {
            lFrameIndex = 0;
        } else if (lFrameIndex >= paramFrameCount) {
            lFrameIndex = paramFrameCount - 1;
        }

        // Skips the material update while the frame stays the same.
        if (mFrameIndex == lFrameIndex) {
            return;
        }

        mFrameIndex = lFrameIndex;

        _SetFrameSprite(mFrameIndex);
    }

    private void _SetFrameSprite(int pFrameIndex)
    {
        // Before Start there is no material; the frame is drawn later by Start.
        if (!mStarted) {
            return;
        }

        // Row-major grid. Example: 16 columns, frame 18 gives column 2, row 1.
        Vector2 lFrameHV = new Vector2(pFrameIndex % paramColCount, pFrameIndex / paramColCount);

        mSpriteMaterial.mainTextureOffset = new Vector2((paramSpriteLeft + lFrameHV.x * paramSpacingWidth) / paramTextureWidth,
                                                        1.0f - (paramSpriteTop + lFrameHV.y * paramSpacingHeight + paramSpriteHeight) / paramTextureHeight);
        mSpriteMaterial.mainTextureScale = new Vector2(paramSpriteWidth / paramTextureWidth,
                                                       paramSpriteHeight / paramTextureHeight);
    }
}
