/*
 * Common base for scripts that drive a spawned resource. Subclasses supply colour, movement,
 * action switching and visibility; the base keeps the shared state and calls the hooks only when a
 * value actually changes.
 */
using UnityEngine;

public abstract class ObjectScript : MonoBehaviour
{
    protected ObjectResourceSpec mObjectResourceSpec;

    /// <summary>
    /// -1 means no action has been chosen yet; tk2dBillboardScript checks this in Start before
    /// applying its start action.
    /// </summary>
    protected int mActionIndex = -1;

    protected int mActionNum;

    protected Vector3 mRotationOffsetAngles = Vector3.zero;

    protected bool mVisible = true;

    public ObjectResourceSpec aObjectResourceSpec
    {
        get
        {
            return mObjectResourceSpec;
        }

        set
        {
            mObjectResourceSpec = value;
        }
    }

    public int aActionNum
    {
        get
        {
            return mActionNum;
        }
    }

    public int aActionIndex
    {
        get
        {
            return mActionIndex;
        }

        set
        {
            // Assigning the current value again does nothing, so _SetAction implementations must
            // store the new index themselves for this check to stay correct.
            if(mActionIndex != value)
            {
                _SetAction(value);
            }
        }
    }

    public abstract Color aColor { get; set; }

    public Vector3 aRotationOffsetAngles
    {
        get
        {
            return mRotationOffsetAngles;
        }

        set
        {
            mRotationOffsetAngles = value;
        }
    }

    public bool aVisible
    {
        get
        {
            return mVisible;
        }

        set
        {
            if(mVisible != value)
            {
                _SetVisible(value);
            }
        }
    }

    public abstract void MoveTo(Transform pTransform);

    public abstract void MoveTo(Vector3 pPosition, Quaternion pRotation);

    protected abstract void _SetAction(int pActionIndex);

    protected abstract void _SetVisible(bool pVisible);
}
