/*
 * Keeps per-day ranks and high scores, the Mejoo count, upgrade levels, guide flags and settings,
 * and moves them to and from a key-value storage by string keys. Load creates that storage, so it
 * must run before Save. Load reads each key with a first-launch default and clamps every upgrade
 * level to 0..Config.cMaxLevel. Some test arguments can override days, Mejoo and levels. The
 * per-day arrays are indexed by day from 0 and sized by PlayData.cStageCount.
 */
using UnityEngine;
using System;

// saved progress and settings, read and written through an IDataStorage
// - setters change memory at once; Save() writes every value
[Serializable]
public class UserData {
	// dayRanks: < 0 locked, 0 open (no stars), 1..3 stars
	public int[] dayRanks = new int[PlayData.cStageCount];
	/// <summary>
	/// Best score per day, indexed like dayRanks.
	/// </summary>
	public int[] highScores = new int[PlayData.cStageCount];
	public int mejooCount;
	public int mStartingSizeLevel;
	public int mMaxSizeLevel;
	public int mStickingSizeLevel;
	public int mStickingSpeedLevel;
	public int mBombRangeLevel;
	public bool showStartGuide = true;
	public bool showBombGuide = true;
	public bool showUpgradeButtonGuide = true;
	public bool showUpgradeMejooGuide = true;
	public bool enableMusic = true;
	public bool enableTilt = false;
	/// <summary>
	/// -1 means no resume point; ResetLastPlay puts it back with zero counts.
	/// </summary>
	private int mLastPlayDay = -1;
	private int mLastMejooCount;
	private int mLastBombCount;
	private SystemLanguage mLanguage = SystemLanguage.English;
	private bool mIsEnableLogin = false;
	private bool mIsCouponUsed = false;
	/// <summary>
	/// MinValue until first set; persisted as a tick count.
	/// </summary>
	private DateTime mShareScreenshotDateTime = DateTime.MinValue;
	/// <summary>
	/// Set only by Load, and Save writes through it.
	/// </summary>
	private IDataStorage mDataStorage;

	// property
	public int aLastPlayDay {
		get {
			return mLastPlayDay;
		} }

	public int aLastMejooCount {
		get {
			return mLastMejooCount;
		} }

	public int aLastBombCount {
		get {
			return mLastBombCount;
		} }

	public SystemLanguage aLanguage {
		get {
			return mLanguage;
		} }

	public bool aIsEnableLogin {
		get {
			return mIsEnableLogin;
		} }

	public bool aIsCouponUsed {
		get {
			return mIsCouponUsed;
		} }

	public DateTime aShareScreenshotDateTime {
		get {
			return mShareScreenshotDateTime;
		} }

	// highest unlocked day
	public int playableDay {
		get {
			// Scans down from the last day and returns the first one that is not locked, even if
			// lower days are locked. Day 0 is never checked, so the result is 0 when all later
			// days are locked. Example: ranks {0, 2, -1} give 1.
			for (int day = dayRanks.Length - 1; day > 0; day--) {
				if (dayRanks[day] >= 0) {
					return day;
				}
			}
			return 0;
		} }

	// function
	// test overrides: -1 (false) = none
	public void Load(bool pTestAllDays, int pTestMejooCount,
	                 int pTestStartingSizeLevel, int pTestMaxSizeLevel, int pTestStickingSizeLevel,
	                 int pTestStickingSpeedLevel, int pTestBombRangeLevel) {
		mDataStorage = new FileStorage();

		for (int day = 0; day < dayRanks.Length; day++) {
			// Day 0 defaults to open and later days to locked, the same values ResetPlayRecord
			// sets.
			dayRanks[day] = mDataStorage.GetInt("dayRank" + day, (day == 0) ? 0 : -1);
			// Test mode opens only locked days, so saved star ranks stay as they are.
			if (pTestAllDays == true && dayRanks[day] < 0) {
				dayRanks[day] = 0;
			}
			highScores[day] = mDataStorage.GetInt("highScore" + day, 0);
		}
		// A negative test count means no override, so the saved count is used.
		mejooCount = (pTestMejooCount >= 0) ? pTestMejooCount : mDataStorage.GetInt("mejooCount", 0);
		mStartingSizeLevel = _LoadLevel("startingSizeLevel", pTestStartingSizeLevel);
		mMaxSizeLevel = _LoadLevel("maxSizeLevel", pTestMaxSizeLevel);
		mStickingSizeLevel = _LoadLevel("stickingSizeLevel", pTestStickingSizeLevel);
		mStickingSpeedLevel = _LoadLevel("stickingSpeedLevel", pTestStickingSpeedLevel);
		mBombRangeLevel = _LoadLevel("bombRangeLevel", pTestBombRangeLevel);

		mLastPlayDay = mDataStorage.GetInt("lastPlayDay", -1);
		mLastMejooCount = mDataStorage.GetInt("lastMejooCount", 0);
		mLastBombCount = mDataStorage.GetInt("lastBombCount", 0);

		// Flags are stored as 1 or 0, and any nonzero value reads as true.
		showStartGuide = mDataStorage.GetInt("showStartGuide", 1) != 0;
		showBombGuide = mDataStorage.GetInt("showBombGuide", 1) != 0;
		showUpgradeButtonGuide = mDataStorage.GetInt("showUpgradeButtonGuide", 1) != 0;
		showUpgradeMejooGuide = mDataStorage.GetInt("showUpgradeMejooGuide", 1) != 0;
		enableMusic = mDataStorage.GetInt("enableMusic", 1) != 0;
		// the music object takes the saved setting when it starts
		BGMScript.Mute(!enableMusic);
		enableTilt = mDataStorage.GetInt("enableTilt", 0) != 0;
		// Stored as the enum's int value; English when the key is absent.
		mLanguage = (SystemLanguage)mDataStorage.GetInt("language", (int)SystemLanguage.English);
		mIsEnableLogin = mDataStorage.GetInt("enableLogin", 0) != 0;
		mIsCouponUsed = mDataStorage.GetInt("couponUsed", 0) != 0;
		// Ticks do not fit in an int, so they are kept as a decimal string. MinValue gives "0". A
		// stored string that is not a number makes long.Parse throw.
		mShareScreenshotDateTime = new DateTime(long.Parse(mDataStorage.GetString("shareScreenshotDateTime", DateTime.MinValue.Ticks.ToString())));
	}

	public void Save() {
		// Uses the same keys as Load. Renaming a key on one side only loses that value on the next
		// load.
		for (int day = 0; day < dayRanks.Length; day++) {
			mDataStorage.SetInt("dayRank" + day, dayRanks[day]);
			mDataStorage.SetInt("highScore" + day, highScores[day]);
		}
		mDataStorage.SetInt("mejooCount", mejooCount);
		mDataStorage.SetInt("startingSizeLevel", mStartingSizeLevel);
		mDataStorage.SetInt("maxSizeLevel", mMaxSizeLevel);
		mDataStorage.SetInt("stickingSizeLevel", mStickingSizeLevel);
		mDataStorage.SetInt("stickingSpeedLevel", mStickingSpeedLevel);
		mDataStorage.SetInt("bombRangeLevel", mBombRangeLevel);

		mDataStorage.SetInt("lastPlayDay", mLastPlayDay);
		mDataStorage.SetInt("lastMejooCount", mLastMejooCount);
		mDataStorage.SetInt("lastBombCount", mLastBombCount);

		mDataStorage.SetInt("showStartGuide", showStartGuide ? 1 : 0);
		mDataStorage.SetInt("showBombGuide", showBombGuide ? 1 : 0);
		mDataStorage.SetInt("showUpgradeButtonGuide", showUpgradeButtonGuide ? 1 : 0);
		mDataStorage.SetInt("showUpgradeMejooGuide", showUpgradeMejooGuide ? 1 : 0);
		mDataStorage.SetInt("enableMusic", enableMusic ? 1 : 0);
		mDataStorage.SetInt("enableTilt", enableTilt ? 1 : 0);
		mDataStorage.SetInt("language", (int)mLanguage);
		mDataStorage.SetInt("enableLogin", mIsEnableLogin ? 1 : 0);
		mDataStorage.SetInt("couponUsed", mIsCouponUsed ? 1 : 0);
		mDataStorage.SetString("shareScreenshotDateTime", mShareScreenshotDateTime.Ticks.ToString());
		// The storage's own Save comes last, after every key has been set.
		mDataStorage.Save();
	}

	// back to first launch: day ranks, high scores, resume point (Mejoo, levels, settings stay)
	public void ResetPlayRecord() {
		// These are the same defaults a first Load gives.
		for (int day = 0; day < dayRanks.Length; day++) {
			dayRanks[day] = (day == 0) ? 0 : -1;
			highScores[day] = 0;
		}
		ResetLastPlay();
	}

	public void SetDayRank(int pDay, int pRank) {
		// There is no range check: a day outside 0..cStageCount-1 throws IndexOutOfRangeException.
		dayRanks[pDay] = pRank;
	}

	public void SetHighScore(int pDay, int pScore) {
		highScores[pDay] = pScore;
	}

	// sets the total, not a difference
	public void SetMejooCount(int pMejooCount) {
		mejooCount = pMejooCount;
	}

	public void SetStartingSizeLevel(int pLevel) {
		mStartingSizeLevel = pLevel;
	}

	public void SetMaxSizeLevel(int pLevel) {
		mMaxSizeLevel = pLevel;
	}

	public void SetStickingSizeLevel(int pLevel) {
		mStickingSizeLevel = pLevel;
	}

	public void SetStickingSpeedLevel(int pLevel) {
		mStickingSpeedLevel = pLevel;
	}

	public void SetBombRangeLevel(int pLevel) {
		mBombRangeLevel = pLevel;
	}

	// resume point: playing pDay again restores Mejoo and bombs
	public void SetLastPlay(int pDay, int pMejooCount, int pBombCount) {
		mLastPlayDay = pDay;
		mLastMejooCount = pMejooCount;
		mLastBombCount = pBombCount;
	}

	public void ResetLastPlay() {
		// A day of -1 matches no playable day, so nothing is restored.
		SetLastPlay(-1, 0, 0);
	}

	public void ShowStartGuide(bool pShow) {
		showStartGuide = pShow;
	}

	public void ShowBombGuide(bool pShow) {
		showBombGuide = pShow;
	}

	public void ShowUpgradeButtonGuide(bool pShow) {
		showUpgradeButtonGuide = pShow;
	}

	public void ShowUpgradeMejooGuide(bool pShow) {
		showUpgradeMejooGuide = pShow;
	}

	public void EnableMusic(bool pEnable) {
		enableMusic = pEnable;
	}

	public void EnableTilt(bool pEnable) {
		enableTilt = pEnable;
	}

	public void SetLanguage(SystemLanguage pLanguage) {
		mLanguage = pLanguage;
	}

	public void EnableLogin(bool pEnable) {
		mIsEnableLogin = pEnable;
	}

	public void UseCoupon(bool pUsed) {
		mIsCouponUsed = pUsed;
	}

	// the share reward waits an interval from now
	public void ResetShareScreenshotDateTime() {
		// Uses local clock time, which Save persists as ticks.
		mShareScreenshotDateTime = DateTime.Now;
	}

	private int _LoadLevel(string pKey, int pTestLevel) {
		// A negative test level means no override. The level is clamped whether it comes from a
		// test or from storage: with Config.cMaxLevel at 5, a saved 7 loads as 5.
		int level = (pTestLevel >= 0) ? pTestLevel : mDataStorage.GetInt(pKey, 0);
		return Mathf.Clamp(level, 0, Config.cMaxLevel);
	}
}
