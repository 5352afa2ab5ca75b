/*
 * Shows a GUITexture placed and scaled in design-frame units taken from a GUIFrameScript,
 * optionally cycling through textures as a looping animation. Start() caches the transform, the
 * texture component and its original pixel inset, then starts _LoopFrame if looping is on. The
 * other methods rely on that cache, so they must run after Start().
 */
using System.Collections;
using UnityEngine;

public class SpriteScript : MonoBehaviour
{
    public Texture[] paramTextures;
    public bool paramLoopTexture = true;
    public float paramLoopTime = 1f;
    public float paramLoopStart;

    private Transform mTransform;
    private GUITexture mGUITexture;
    private Rect mPixelInset;
    private Vector2 mScale = new Vector2(1f, 1f);
    private float mLoopFactor;
    private Vector2 mPosition;

    // Start is called just before any of the Update methods is called the first time.
    private void Start()
    {
        mTransform = gameObject.transform;
        mGUITexture = gameObject.GetComponent<GUITexture>();
        if (mGUITexture == null)
        {
            Debug.LogError("can't find GUITexture component in " + gameObject);
        }
        mPixelInset = mGUITexture.pixelInset;
        mLoopFactor = paramLoopStart;
        if (paramLoopTexture)
        {
            StartCoroutine(_LoopFrame());
        }
    }

    // Adjust 
    public void AdjustFrame(GUIFrameScript pGUIFrameScript)
    {
        // Scaling always starts from the inset cached in Start, so repeated calls don't compound:
        // an inset of (10, 20, 100, 50) with frame scale 1.8 and unit mScale becomes (18, 36, 180,
        // 90).
        mGUITexture.pixelInset = new Rect(
            mPixelInset.x * pGUIFrameScript.aAdjustmentScale.x * mScale.x,
            mPixelInset.y * pGUIFrameScript.aAdjustmentScale.y * mScale.y,
            mPixelInset.width * pGUIFrameScript.aAdjustmentScale.x * mScale.x,
            mPixelInset.height * pGUIFrameScript.aAdjustmentScale.y * mScale.y);
        Debug.Log(string.Empty + gameObject + ".AdjustFrame() mGUITexture.pixelInset=" + mGUITexture.pixelInset);
    }

    // Set Texture
    public void SetTexture(float pSequence)
    {
        if (paramTextures == null || paramTextures.Length == 0)
        {
            return;
        }
        // Maps a 0–1 sequence value onto texture indices: with 4 textures, 0.6 gives index 2, and
        // 1.0 gives 4, which is clamped to 3.
        int lTextureId = (int)(paramTextures.Length * pSequence);
        if (lTextureId < 0)
        {
            lTextureId = 0;
        }
        else if (lTextureId >= paramTextures.Length)
        {
            lTextureId = paramTextures.Length - 1;
        }
        mGUITexture.texture = paramTextures[lTextureId];
    }

    // Set Frame Position.
    public void SetFramePosition(GUIFrameScript pGUIFrameScript, float pFrameX, float pFrameY)
    {
        // Frame pixels count from the top-left, while position runs upward from 0 to 1: in a
        // 600×1024 frame, (300, 256) becomes (0.5, 0.75).
        mTransform.position = new Vector3(pFrameX / pGUIFrameScript.aFrameSize.x, 1 - (pFrameY / pGUIFrameScript.aFrameSize.y), mTransform.position.z);
    }

    // Set Frame Scale.
    public void SetFrameScale(GUIFrameScript pGUIFrameScript, float pScaleX, float pScaleY)
    {
        mScale = new Vector2(pScaleX, pScaleY);
        AdjustFrame(pGUIFrameScript);
    }

    public void Hide(bool pHide)
    {
        gameObject.SetActive(!pHide);
    }

    // ループするアニメイション
    private IEnumerator _LoopFrame()
    {
        while (true)
        {
            SetTexture(mLoopFactor);
            mLoopFactor += Time.deltaTime / paramLoopTime;
            // Dropping the integer part keeps the factor between 0 and 1: 0.98 plus a 0.05 step
            // gives 1.03, which wraps to 0.03.
            mLoopFactor -= (int)mLoopFactor;
            yield return null;
        }
    }
}
