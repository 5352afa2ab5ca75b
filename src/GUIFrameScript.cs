/*
 * Base class for a GUI laid out against a fixed design frame (600×1024 by default) that tracks how
 * far the real screen is scaled from it. Each frame, Update() calls AdjustFrame to recompute the
 * scale whenever the screen size differs from the one last used. It then calls the subclass's
 * OnUpdate(), so OnUpdate always sees the current scale.
 */
using UnityEngine;

public abstract class GUIFrameScript : MonoBehaviour
{
	public Vector2 paramFrameSize = new Vector2(600f, 1024f);
    public bool paramAdjustHorizontal;
    public bool paramAdjustVertical = true;

    public Vector2 aFrameSize { get { return paramFrameSize; } }
    public Vector2 aAdjustmentScale { get { return mAdjustmentScale; } }
    protected Vector2 mAdjustmentSize = Vector2.zero;
    protected Vector2 mAdjustmentScale;

    // Initialize here.
    protected abstract void OnInit();

    // Update this GUI.
    protected abstract void OnUpdate();

    // Start is called just before any of the Update methods is called the first time.
    private void Start()
	{
        // OnInit() runs before the first Update(), so aAdjustmentScale is still zero here.
        OnInit();

    }

    // Update is called once per frame.
    private void Update()
	{
		if (mAdjustmentSize.x != Screen.width || mAdjustmentSize.y != Screen.height)
		{
			AdjustFrame(Screen.width, Screen.height);
		}
        OnUpdate();
	}

    // Adjust frame Size.
    public virtual void AdjustFrame(float pAdjustmentWidth, float pAdjustmentHeight)
    {
        mAdjustmentSize.x = pAdjustmentWidth;
        mAdjustmentSize.y = pAdjustmentHeight;
        if (paramAdjustHorizontal && paramAdjustVertical)
        {
            mAdjustmentScale = new Vector2(pAdjustmentWidth / paramFrameSize.x, pAdjustmentHeight / paramFrameSize.y);
        }
        else if (paramAdjustHorizontal)
        {
            mAdjustmentScale = new Vector2(pAdjustmentWidth / paramFrameSize.x, pAdjustmentWidth / paramFrameSize.x);
        }
        else if (paramAdjustVertical)
        {
            // Vertical-only scaling keeps the aspect ratio: a 1920-pixel-high screen against a
            // 1024 frame gives 1.875 on both axes.
            mAdjustmentScale = new Vector2(pAdjustmentHeight / paramFrameSize.y, pAdjustmentHeight / paramFrameSize.y);
        }
        else
        {
            mAdjustmentScale = new Vector2(1f, 1f);
        }
    }
}
