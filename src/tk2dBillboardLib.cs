/*
 * Maps an action and a viewing angle to a sprite clip. Each action has one clip per direction,
 * spread evenly around the circle. Load resolves every clip name to an id in the sprite animation
 * once, and GetDirectionClip then picks the clip whose sector contains the given angle.
 */
using System;
using UnityEngine;

public class tk2dBillboardLib : MonoBehaviour
{
    public tk2dSpriteAnimation paramSpriteAnimation;

    public ActionClip[] paramActionClips;

    private bool mLoaded;

    void Start()
    {
        if(paramSpriteAnimation == null)
        {
            Debug.LogError("paramSpriteAnimation is empty - " + gameObject);
        }

        Load();
    }
    
    public void Load()
    {
        // The flag makes Load run only once, so both ObjectResourceScript and Start can call it.
        if(mLoaded == false)
        {
            _Load();

            mLoaded = true;
        }
    }

    public DirectionClip GetDirectionClip(int pActionId, float pDirectionY)
    {
        ActionClip lActionClip = paramActionClips[pActionId];

        // A single-direction action ignores the angle.
        if(lActionClip.mDirectionCount <= 1)
        {
            return lActionClip.mDirectionClips[0];
        }

        // The angle is negated and shifted by half a sector, so each sector is centred on its
        // direction.
        float lOffsetY = -pDirectionY + lActionClip.mDirectionOffset;
        float lNormalizedOffsetY;

        if(lOffsetY < 0f)
        {
            // Wraps into [0, 360]; 0.0027777778 is 1/360. Example: -30 gives 330, and 750 gives
            // 30.
            lNormalizedOffsetY = lOffsetY - (int)(lOffsetY * 0.0027777778f) * 360f + 360f;
        }
        else if(lOffsetY >= 360f)
        {
            lNormalizedOffsetY = lOffsetY - (int)(lOffsetY * 0.0027777778f) * 360f;
        }
        else
        {
            lNormalizedOffsetY = lOffsetY;
        }

        // Example with 8 directions (offset 22.5): angle 0 gives 22.5 and index 0; angle -30 gives
        // 52.5 and index 1; angle 30 gives -7.5, wrapped to 352.5, and index 7. The modulo also
        // sends an exact 360 back to 0.
        int lDirectionClipIndex = (int)((lActionClip.mDirectionCount * lNormalizedOffsetY) * 0.0027777778f) % lActionClip.mDirectionCount;

        return lActionClip.mDirectionClips[lDirectionClipIndex];
    }
    
    private void _Load()
    {
        for(int i = 0; i < paramActionClips.Length; i++)
        {
            ActionClip lActionClip = paramActionClips[i];

            lActionClip.mDirectionCount = lActionClip.mDirectionClips.Length;

            if(lActionClip.mDirectionCount <= 1)
            {
                lActionClip.mDirectionOffset = 0f;
            }
            else
            {
                // Half of one sector, so 8 directions give 45 / 2 = 22.5.
                lActionClip.mDirectionOffset = 360f / lActionClip.mDirectionCount * 0.5f;
            }

            for(int j = 0; j < lActionClip.mDirectionCount; j++)
            {
                DirectionClip lDirectionClip = lActionClip.mDirectionClips[j];

                lDirectionClip.mClipId = paramSpriteAnimation.GetClipIdByName(lDirectionClip.mClipName);

                // An unknown clip name leaves a negative id, which is only logged here.
                if(lDirectionClip.mClipId  < 0)
                {
                    Debug.LogError(string.Format("can't find clip({0}) of {1}", lDirectionClip.mClipName, gameObject));
                }
            }
        }
    }

    [Serializable]
    public class DirectionClip
    {
        public string mClipName;
        
        public bool mFlip;

        internal int mClipId;
    }

    [Serializable]
    public class ActionClip
    {
        public DirectionClip[] mDirectionClips;

        internal int mDirectionCount;

        internal float mDirectionOffset;
    }
}
