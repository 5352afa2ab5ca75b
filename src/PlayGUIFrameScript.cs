/*
 * Concrete frame with empty init and update hooks; its AdjustFrame override only defers to the
 * base scaling.
 */
using UnityEngine;

public class PlayGUIFrameScript : GUIFrameScript
{
    protected override void OnInit()
    {
    }

    protected override void OnUpdate()
    {
    }
   
    public override void AdjustFrame(float pAdjustmentWidth, float pAdjustmentHeight)
    {
        base.AdjustFrame(pAdjustmentWidth, pAdjustmentHeight);
    }
}
