/*
 * Runs the upgrade scene, where the player spends the mejoo count to raise five stat levels.
 * DialogLevelUp records which stat was chosen and shows the confirmation dialog. LevelUp then
 * applies the purchase for that recorded stat, and CancelLevelUp clears it. A purchase first
 * checks the level cap, then the price from the config table indexed by the current level. It
 * deducts the price and raises the level. It then saves the user data, refreshes the labels and
 * buttons and calls PlayData.UpdatePlayStats. User data and config come from the PlayData statics,
 * captured in Start.
 */
using UnityEngine;

public class UpgradeControlScript : MonoBehaviour
{
	public PlayDataScript paramPlayDataScript;

	public LevelUpButton paramStartingSizeLevelUpButton;
	public LevelUpButton paramMaxSizeLevelUpButton;
	public LevelUpButton paramStickingSizeLevelUpButton;
	public LevelUpButton paramStickingSpeedLevelUpButton;
	public LevelUpButton paramBombRangeLevelUpButton;
	
	public GameObject paramDialogObject;
	public UILabel[] mejooCountLabels;
	
	public AudioClip paramUpgradeSound;
	
	/// <summary>
	/// Holds the stat chosen in the dialog until LevelUp or CancelLevelUp runs. With None, LevelUp
	/// matches no case but still saves, refreshes, updates stats and plays the sound.
	/// </summary>
	private LevelUpStat mLevelUpStat;
	
	public enum LevelUpStat 
	{
		None, 
		StartingSize, 
		MaxSize, 
		StickingSize, 
		StickingSpeed, 
		BombRange, 
	}; 
	
	/// <summary>
	/// Both are captured in Start, so LevelUp, AddMejoo and UpdateMejooCountState can only run
	/// after Start.
	/// </summary>
	UserData mUserData;
	Config mConfig;

	// Use this for initialization
	void Start ()
	{
		if (paramPlayDataScript == null)
		{
			Debug.LogError("paramPlayDataScript is null' - "+gameObject);
		}
		
		if (paramStartingSizeLevelUpButton == null)
		{
			Debug.LogError("paramStartingSizeLevelUpButton is null' - "+gameObject);
		}
		if (paramMaxSizeLevelUpButton == null)
		{
			Debug.LogError("paramMaxSizeLevelUpButton is null' - "+gameObject);
		}
		if (paramStickingSizeLevelUpButton == null)
		{
			Debug.LogError("paramStickingSizeLevelUpButton is null' - "+gameObject);
		}
		if (paramStickingSpeedLevelUpButton == null)
		{
			Debug.LogError("paramStickingSpeedLevelUpButton is null' - "+gameObject);
		}
		if (paramBombRangeLevelUpButton == null)
		{
			Debug.LogError("paramBombRangeLevelUpButton is null' - "+gameObject);
		}
		
		if (paramDialogObject == null)
		{
			Debug.LogError("paramDialogObject is null' - "+gameObject);
		}
		if (mejooCountLabels.Length == 0)
		{
			Debug.LogError("mejooCountLabels is empty - "+gameObject);
		}
		// audio is this object's AudioSource shortcut; LevelUp plays the upgrade sound through it.
		if (audio == null)
		{
			Debug.LogError("no audio - "+gameObject);
		}
		if (paramUpgradeSound == null)
		{
			Debug.LogError("paramUpgradeSound is empty - "+gameObject);
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// The dialog stays hidden until DialogLevelUp opens it.
		paramDialogObject.SetActive(false);
		
		mUserData = PlayData.sInstance.aUserData;
		mConfig = PlayData.sConfig;
		
		for (int i=0; i<mejooCountLabels.Length; ++i)
		{
			mejooCountLabels[i].text = mUserData.mejooCount.ToString();
		}
	}
	
	/// <summary>
	/// Rewrites every count label and has each of the five buttons refresh against the new count.
	/// </summary>
	public void UpdateMejooCountState()
	{
		for (int i=0; i<mejooCountLabels.Length; ++i)
		{
			mejooCountLabels[i].text = mUserData.mejooCount.ToString();
		}
		
		paramStartingSizeLevelUpButton.UpdateMejooCountState();
		paramMaxSizeLevelUpButton.UpdateMejooCountState();
		paramStickingSizeLevelUpButton.UpdateMejooCountState();
		paramStickingSpeedLevelUpButton.UpdateMejooCountState();
		paramBombRangeLevelUpButton.UpdateMejooCountState();
	}
	
	public void DialogLevelUp(LevelUpStat pLevelUpStat)
	{
		mLevelUpStat = pLevelUpStat;
		paramDialogObject.SetActive(true);
		// The dialog's own AudioSource plays its assigned clip as it opens.
		AudioSource lAudioSource = paramDialogObject.GetComponent<AudioSource>();
		lAudioSource.PlayOneShot(lAudioSource.clip);
	}
	
	public void LevelUp()
	{
		switch (mLevelUpStat)
		{
		case LevelUpStat.StartingSize:
			// Each case follows the same steps. At the cap it returns early, skipping the save and
			// the sound and keeping the stat pending. The price is the table entry at the current
			// level. For example, at level 2 with table[2]=300 and 500 mejoo, 200 remain and the
			// level becomes 3. If the count is short, it also returns without any change.
			if (mUserData.mStartingSizeLevel >= Config.cMaxLevel) return;
			int lMejooCountAfterStartingSize = mUserData.mejooCount - mConfig.mStartingSizeMejooCountTable[mUserData.mStartingSizeLevel];
			if (lMejooCountAfterStartingSize < 0 ) return;
			
			mUserData.SetMejooCount(lMejooCountAfterStartingSize);
			mUserData.SetStartingSizeLevel(mUserData.mStartingSizeLevel + 1);
			paramStartingSizeLevelUpButton.buttonLevel = mUserData.mStartingSizeLevel;
			// Only the StartingSize and MaxSize purchases submit this achievement, and they do so
			// on every purchase.
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.BigerIsBetter); // ボーナス実績 [おおきさは　しょうぼう]
			break;
		case LevelUpStat.MaxSize:
			if (mUserData.mMaxSizeLevel >= Config.cMaxLevel) return;
			int lMejooCountAfterMaxSize = mUserData.mejooCount - mConfig.mMaxSizeMejooCountTable[mUserData.mMaxSizeLevel];
			if (lMejooCountAfterMaxSize < 0 ) return;
			
			mUserData.SetMejooCount(lMejooCountAfterMaxSize);
			mUserData.SetMaxSizeLevel(mUserData.mMaxSizeLevel + 1);
			paramMaxSizeLevelUpButton.buttonLevel = mUserData.mMaxSizeLevel;
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.BigerIsBetter); // ボーナス実績 [おおきさは　しょうぼう]
			break;
		case LevelUpStat.StickingSize:
			if (mUserData.mStickingSizeLevel >= Config.cMaxLevel) return;
			int lMejooCountAfterStickingSize = mUserData.mejooCount - mConfig.mStickingSizeMejooCountTable[mUserData.mStickingSizeLevel];
			if (lMejooCountAfterStickingSize < 0 ) return;
			
			mUserData.SetMejooCount(lMejooCountAfterStickingSize);
			mUserData.SetStickingSizeLevel(mUserData.mStickingSizeLevel + 1);
			paramStickingSizeLevelUpButton.buttonLevel = mUserData.mStickingSizeLevel;
			break;
		case LevelUpStat.StickingSpeed:
			if (mUserData.mStickingSpeedLevel >= Config.cMaxLevel) return;
			int lMejooCountAfterStickingSpeed = mUserData.mejooCount - mConfig.mStickingSpeedMejooCountTable[mUserData.mStickingSpeedLevel];
			if (lMejooCountAfterStickingSpeed < 0 ) return;
			
			mUserData.SetMejooCount(lMejooCountAfterStickingSpeed);
			mUserData.SetStickingSpeedLevel(mUserData.mStickingSpeedLevel + 1);
			paramStickingSpeedLevelUpButton.buttonLevel = mUserData.mStickingSpeedLevel;
			break;
		case LevelUpStat.BombRange:
			if (mUserData.mBombRangeLevel >= Config.cMaxLevel) return;
			int lMejooCountAfterBombRange = mUserData.mejooCount - mConfig.mBombRangeMejooCountTable[mUserData.mBombRangeLevel];
			if (lMejooCountAfterBombRange < 0 ) return;
			
			mUserData.SetMejooCount(lMejooCountAfterBombRange);
			mUserData.SetBombRangeLevel(mUserData.mBombRangeLevel + 1);
			paramBombRangeLevelUpButton.buttonLevel = mUserData.mBombRangeLevel;
			break;
		}
		
		// This runs only when no case returned early: save, then refresh the labels and buttons,
		// then update the play stats.
		mUserData.Save();
		UpdateMejooCountState();
		PlayData.UpdatePlayStats();
		
		audio.PlayOneShot(paramUpgradeSound);
				
		// After this reset, a repeated LevelUp call buys nothing until DialogLevelUp chooses a
		// stat again.
		mLevelUpStat = LevelUpStat.None;
	}
	
	public void CancelLevelUp()
	{
		mLevelUpStat = LevelUpStat.None;
	}
	
	public void GoToTitle()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Title");
	}
	
	public void AddMejoo(int pAddCount)
	{
		// pAddCount is added as given, with no bound check, and the labels and buttons are then
		// refreshed.
		mUserData.SetMejooCount(mUserData.mejooCount + pAddCount);
		UpdateMejooCountState();
	}
}
