using UnityEngine;

public class StickingSizeButton : LevelUpButton
{
    void Start()
    {
        // The button is set up from the saved level and the config cost table.
        SetUp(PlayData.sConfig.mStickingSizeMejooCountTable, PlayData.sInstance.aUserData.mStickingSizeLevel);
    }

    public void OnClick()
    {
        // Opens the confirmation dialog for this stat.
        upgradeControlScript.DialogLevelUp(UpgradeControlScript.LevelUpStat.StickingSize);
    }
} // class
