/*
 * Max size upgrade button: Start loads its cost table and saved level, and a click opens the
 * level-up dialog.
 */
using UnityEngine;

public class MaxSizeButton : LevelUpButton
{
    void Start()
    {
        SetUp(PlayData.sConfig.mMaxSizeMejooCountTable, PlayData.sInstance.aUserData.mMaxSizeLevel);
    }

    public void OnClick()
    {
        upgradeControlScript.DialogLevelUp(UpgradeControlScript.LevelUpStat.MaxSize);        
    }
} // class
