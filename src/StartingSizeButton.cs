using UnityEngine;

public class StartingSizeButton : LevelUpButton
{
    void Start()
    {
        // The level and cost table are read from saved data when the button starts.
        SetUp(PlayData.sConfig.mStartingSizeMejooCountTable, PlayData.sInstance.aUserData.mStartingSizeLevel);
    }

    public void OnClick()
    {       
        // Opens the confirmation dialog for this stat.
        upgradeControlScript.DialogLevelUp(UpgradeControlScript.LevelUpStat.StartingSize);
    }
} // class
