/*
 * Bomb range upgrade button: Start loads its cost table and saved level, and a click opens the
 * level-up dialog.
 */
using UnityEngine;

public class BombRangeButton : LevelUpButton
{
    void Start()
    {
        SetUp(PlayData.sConfig.mBombRangeMejooCountTable, PlayData.sInstance.aUserData.mBombRangeLevel);
    }

    public void OnClick()
    {
        upgradeControlScript.DialogLevelUp(UpgradeControlScript.LevelUpStat.BombRange);
    }
} // class
