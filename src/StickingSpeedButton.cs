using UnityEngine;

public class StickingSpeedButton : LevelUpButton
{
    void Start()
    {
        // The button is set up from the saved level and the config cost table.
        SetUp(PlayData.sConfig.mStickingSpeedMejooCountTable, PlayData.sInstance.aUserData.mStickingSpeedLevel);
    }

    public void OnClick()
    {
        // Opens the confirmation dialog for this stat.
        upgradeControlScript.DialogLevelUp(UpgradeControlScript.LevelUpStat.StickingSpeed);
    }
} // class
