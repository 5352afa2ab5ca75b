/*
 * Holds game-wide play data that other code reaches through the static sInstance.
 * PlayDataScript.LoadPlayData fills the wave tables, the combo settings and the unit spawn note
 * directory after construction. It also creates sConfig before calling UpdatePlayStats. Five
 * static scales come from the sConfig correction tables, indexed either by the user's saved levels
 * or by one temporary level for all five. Lookup helpers turn a day, a combo count or a sub wave
 * path into an index, and the constructor fills fixed leader board and achievement id tables.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plain holder for one event's offset, time and skip flag; the constructor sets nothing, so every
/// field starts at its default.
/// </summary>
public class PlayEventInfo {
	public PlayEventOffset mOffset;
	public float mTime;
	public bool mIsSkippable;
	
	public PlayEventInfo () {
	}
}

public class PlayData {
	public static bool showStageSelectionTutorial = true;
	public static bool showRollDungTutorial = true;
	/// <summary>
	/// Must equal the number of Achievement members; _InitGooglePlayIds logs an error when they
	/// differ and sizes mAchievementIds by this constant.
	/// </summary>
	public const int cAchievementCount = 20;
	/// <summary>
	/// Sets the length of mLeaderBoardIds, one id per stage index from 0 to 61.
	/// </summary>
	public const int cStageCount = 62;
	public const int cBombUpCount = 10;
	public static PlayData sInstance;
	public static Config sConfig;
	/// <summary>
	/// Scales read through the static getters below; they start at 1 and change only through
	/// UpdatePlayStats or SetTemporaryPlayStats.
	/// </summary>
	private static float sStartingSizeScale = 1f;
	private static float sMaxSizeScale = 1f;
	private static float sStickingSizeScale = 1f;
	private static float sStickingSpeedScale = 1f;
	private static float sBombRangeScale = 1f;
	private string mUnitSpawnNoteDirectory;
	private Hashtable mUnitSpawnNoteHashTable = new Hashtable();
	private PlayWave[] mPlayWaveTable;
	private PlayWave[] mSubWaveTable;
	private int[] mBonusItemComboCountTable;
	/// <summary>
	/// Default only; LoadPlayData replaces it with the script's paramComboDelay.
	/// </summary>
	private float mComboDelay = 0.5f;
	private UserData mUserData;
	private int mStartDay;
	private FacebookObject mFacebookObject;
	private IFacebookObject mIFacebookObject;
	private GooglePlayObject mGooglePlayObject;
	private GooglePlayUgs mGooglePlayUgs;
	private GoogleIABObject mGoogleIABObject;
	private string[] mLeaderBoardIds;
	private string[] mAchievementIds;
	/// <summary>
	/// Members take the default values 0 to 19, matching the 20 slots of mAchievementIds.
	/// </summary>
	public enum Achievement {
		BigerIsBetter,
		Bomberman,
		VeteranDungBeetle,
		GuardianOfGoldenDung,
		HappyEnding,
		ComboExpert,
		ComboMaster,
		ComboGrandMaster,
		BounceExpert,
		BounceMaster,
		BounceGrandMaster,
		StickerExpert,
		StickerMaster,
		StickerGrandMaster,
		DemolitionExpert,
		DemolitionMaster,
		DemolitionGrandMaster,
		FlyBall,
		GoodGamer,
		SmartGamer,
	}

	// constructor
	public PlayData(bool pTestAllDays, int pTestMejooCount,
	                int pTestStartingSizeLevel, int pTestMaxSizeLevel, int pTestStickingSizeLevel,
	                int pTestStickingSpeedLevel, int pTestBombRangeLevel) {
		// Set first so that UpdatePlayStats, which reads sInstance, uses this object's user data;
		// constructing a later PlayData replaces it.
		sInstance = this;
		mUserData = new UserData();
		// The test arguments come from PlayDataScript's inspector fields and are passed to
		// UserData.Load unchanged.
		mUserData.Load(pTestAllDays, pTestMejooCount, pTestStartingSizeLevel, pTestMaxSizeLevel,
		               pTestStickingSizeLevel, pTestStickingSpeedLevel, pTestBombRangeLevel);
		
		_InitGooglePlayIds ();
	}

	// property
	public Hashtable aUnitSpawnNoteHashTable {
		get {
			return mUnitSpawnNoteHashTable;
		} }

	public string aUnitSpawnNoteDirectory {
		get {
			return mUnitSpawnNoteDirectory;
		}
		set {
			mUnitSpawnNoteDirectory = value;
		} }

	public PlayWave[] aPlayWaveTable {
		get {
			return mPlayWaveTable;
		}
		set {
			mPlayWaveTable = value;
		} }

	public PlayWave[] aSubWaveTable {
		get {
			return mSubWaveTable;
		}
		set {
			mSubWaveTable = value;
		} }

	public int[] aBonusItemComboCountTable {
		get {
			return mBonusItemComboCountTable;
		}
		set {
			mBonusItemComboCountTable = value;
		} }

	public float aComboDelay {
		get {
			return mComboDelay;
		}
		set {
			mComboDelay = value;
		} }

	public UserData aUserData {
		get {
			return mUserData;
		} }

	public int aStartDay {
		get {
			return mStartDay;
		}
		set {
			mStartDay = value;
		} }

	public static float aStartingSizeScale {
		get {
			return sStartingSizeScale;
		} }

	public static float aMaxSizeScale {
		get {
			return sMaxSizeScale;
		} }

	public static float aStickingSizeScale {
		get {
			return sStickingSizeScale;
		} }

	public static float aStickingSpeedScale {
		get {
			return sStickingSpeedScale;
		} }

	public static float aBombRangeScale {
		get {
			return sBombRangeScale;
		} }

	public FacebookObject aFacebookObject {
		get {
			return mFacebookObject;
		}
		set {
			mFacebookObject = value;
		} }

	public IFacebookObject aIFacebookObject {
		get {
			return mIFacebookObject;
		}
		set {
			mIFacebookObject = value;
		} }

	public GooglePlayObject aGooglePlayObject {
		get {
			return mGooglePlayObject;
		}
		set {
			mGooglePlayObject = value;
		} }

	public GooglePlayUgs aGooglePlayUgs {
		get {
			return mGooglePlayUgs;
		}
		set {
			mGooglePlayUgs = value;
		} }
	
	public GoogleIABObject aGoogleIABObject {
		get {
			return mGoogleIABObject;
		}
		set {
			mGoogleIABObject = value;
		} }

	public string[] aLeaderBoardIds {
		get {
			return mLeaderBoardIds;
		} }

	public string[] aAchievementIds {
		get {
			return mAchievementIds;
		} }

	/// <summary>
	/// Scans the wave table in order and returns the 1-based position of the first wave whose aDay
	/// equals pDay, or 0 when none matches; a match at index 4 returns 5. LoadPlayData must have
	/// filled mPlayWaveTable first.
	/// </summary>
	public int FindDayStartLevel(int pDay) {
		for (int wave = 0; wave < mPlayWaveTable.Length; wave++) {
			if (mPlayWaveTable[wave].aDay == pDay) {
				return wave + 1;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Scans the thresholds from the last entry down and returns the 1-based index of the first one
	/// that pComboCount reaches, or 0 when it reaches none. With {5, 10, 20}, a combo of 12 fails
	/// 20, passes 10 and returns 2; a combo of 3 returns 0.
	/// </summary>
	public int FindBonusItemGrade (int pComboCount) {
		for (int i = mBonusItemComboCountTable.Length - 1; i >= 0; i--) {
			if (pComboCount >= mBonusItemComboCountTable[i]) {
				return i + 1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the 0-based index of the sub wave whose path matches exactly, or -1 when none does.
	/// The table follows the order of PlayDataScript's paramSubWavePathTable.
	/// </summary>
	public int FindSubWave (string pSubWavePath) {
		for (int i = 0; i < mSubWaveTable.Length; i++) {
			if (mSubWaveTable[i].aPlayWavePath == pSubWavePath) {
				return i;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Requires sConfig and sInstance to be set, and LoadPlayData sets both before calling. Each
	/// saved level indexes its own correction table, so a level outside that table's range throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static void UpdatePlayStats() {
		sStartingSizeScale = sConfig.mStartingSizeCorrectionTable[sInstance.mUserData.mStartingSizeLevel];
		sMaxSizeScale = sConfig.mMaxSizeCorrectionTable[sInstance.mUserData.mMaxSizeLevel];
		sStickingSizeScale = sConfig.mStickingSizeCorrectionTable[sInstance.mUserData.mStickingSizeLevel];
		sStickingSpeedScale = sConfig.mStickingSpeedCorrectionTable[sInstance.mUserData.mStickingSpeedLevel];
		sBombRangeScale = sConfig.mBombRangeCorrectionTable[sInstance.mUserData.mBombRangeLevel];
	}
	
	/// <summary>
	/// Uses one level as the index into all five tables and overrides the user's own levels until
	/// UpdatePlayStats runs again. For level 2, every scale becomes element 2 of its table.
	/// </summary>
	public static void SetTemporaryPlayStats (int pUserLevel) {
		sStartingSizeScale = sConfig.mStartingSizeCorrectionTable[pUserLevel];
		sMaxSizeScale = sConfig.mMaxSizeCorrectionTable[pUserLevel];
		sStickingSizeScale = sConfig.mStickingSizeCorrectionTable[pUserLevel];
		sStickingSpeedScale = sConfig.mStickingSpeedCorrectionTable[pUserLevel];
		sBombRangeScale = sConfig.mBombRangeCorrectionTable[pUserLevel];
	}

	/// <summary>
	/// Called once from the constructor; the enum count check only logs, and the tables are filled
	/// regardless.
	/// </summary>
	private void _InitGooglePlayIds() {
		// leader board
		if (System.Enum.GetValues (typeof(Achievement)).Length != cAchievementCount) {
			Debug.LogError("cAchievementCount length mismatch = " + this);
		}
		mLeaderBoardIds = new string[cStageCount];
		// Gives every slot a value first; the assignments below overwrite indices 1 to 61, so
		// index 0 keeps the value from this loop.
		for (int i = 0; i < cStageCount; i++) {
			mLeaderBoardIds [i] = "YOUR_LEADERBOARD_ID_00";
		}
		mLeaderBoardIds [1] = "YOUR_LEADERBOARD_ID_01";
		mLeaderBoardIds [2] = "YOUR_LEADERBOARD_ID_02";
		mLeaderBoardIds [3] = "YOUR_LEADERBOARD_ID_03";
		mLeaderBoardIds [4] = "YOUR_LEADERBOARD_ID_04";
		mLeaderBoardIds [5] = "YOUR_LEADERBOARD_ID_05";
		mLeaderBoardIds [6] = "YOUR_LEADERBOARD_ID_06";
		mLeaderBoardIds [7] = "YOUR_LEADERBOARD_ID_07";
		mLeaderBoardIds [8] = "YOUR_LEADERBOARD_ID_08";
		mLeaderBoardIds [9] = "YOUR_LEADERBOARD_ID_09";
		mLeaderBoardIds [10] = "YOUR_LEADERBOARD_ID_10";
		mLeaderBoardIds [11] = "YOUR_LEADERBOARD_ID_11";
		mLeaderBoardIds [12] = "YOUR_LEADERBOARD_ID_12";
		mLeaderBoardIds [13] = "YOUR_LEADERBOARD_ID_13";
		mLeaderBoardIds [14] = "YOUR_LEADERBOARD_ID_14";
		mLeaderBoardIds [15] = "YOUR_LEADERBOARD_ID_15";
		mLeaderBoardIds [16] = "YOUR_LEADERBOARD_ID_16";
		mLeaderBoardIds [17] = "YOUR_LEADERBOARD_ID_17";
		mLeaderBoardIds [18] = "YOUR_LEADERBOARD_ID_18";
		mLeaderBoardIds [19] = "YOUR_LEADERBOARD_ID_19";
		mLeaderBoardIds [20] = "YOUR_LEADERBOARD_ID_20";
		mLeaderBoardIds [21] = "YOUR_LEADERBOARD_ID_21";
		mLeaderBoardIds [22] = "YOUR_LEADERBOARD_ID_22";
		mLeaderBoardIds [23] = "YOUR_LEADERBOARD_ID_23";
		mLeaderBoardIds [24] = "YOUR_LEADERBOARD_ID_24";
		mLeaderBoardIds [25] = "YOUR_LEADERBOARD_ID_25";
		mLeaderBoardIds [26] = "YOUR_LEADERBOARD_ID_26";
		mLeaderBoardIds [27] = "YOUR_LEADERBOARD_ID_27";
		mLeaderBoardIds [28] = "YOUR_LEADERBOARD_ID_28";
		mLeaderBoardIds [29] = "YOUR_LEADERBOARD_ID_29";
		mLeaderBoardIds [30] = "YOUR_LEADERBOARD_ID_30";
		mLeaderBoardIds [31] = "YOUR_LEADERBOARD_ID_31";
		mLeaderBoardIds [32] = "YOUR_LEADERBOARD_ID_32";
		mLeaderBoardIds [33] = "YOUR_LEADERBOARD_ID_33";
		mLeaderBoardIds [34] = "YOUR_LEADERBOARD_ID_34";
		mLeaderBoardIds [35] = "YOUR_LEADERBOARD_ID_35";
		mLeaderBoardIds [36] = "YOUR_LEADERBOARD_ID_36";
		mLeaderBoardIds [37] = "YOUR_LEADERBOARD_ID_37";
		mLeaderBoardIds [38] = "YOUR_LEADERBOARD_ID_38";
		mLeaderBoardIds [39] = "YOUR_LEADERBOARD_ID_39";
		mLeaderBoardIds [40] = "YOUR_LEADERBOARD_ID_40";
		mLeaderBoardIds [41] = "YOUR_LEADERBOARD_ID_41";
		mLeaderBoardIds [42] = "YOUR_LEADERBOARD_ID_42";
		mLeaderBoardIds [43] = "YOUR_LEADERBOARD_ID_43";
		mLeaderBoardIds [44] = "YOUR_LEADERBOARD_ID_44";
		mLeaderBoardIds [45] = "YOUR_LEADERBOARD_ID_45";
		mLeaderBoardIds [46] = "YOUR_LEADERBOARD_ID_46";
		mLeaderBoardIds [47] = "YOUR_LEADERBOARD_ID_47";
		mLeaderBoardIds [48] = "YOUR_LEADERBOARD_ID_48";
		mLeaderBoardIds [49] = "YOUR_LEADERBOARD_ID_49";
		mLeaderBoardIds [50] = "YOUR_LEADERBOARD_ID_50";
		mLeaderBoardIds [51] = "YOUR_LEADERBOARD_ID_51";
		mLeaderBoardIds [52] = "YOUR_LEADERBOARD_ID_52";
		mLeaderBoardIds [53] = "YOUR_LEADERBOARD_ID_53";
		mLeaderBoardIds [54] = "YOUR_LEADERBOARD_ID_54";
		mLeaderBoardIds [55] = "YOUR_LEADERBOARD_ID_55";
		mLeaderBoardIds [56] = "YOUR_LEADERBOARD_ID_56";
		mLeaderBoardIds [57] = "YOUR_LEADERBOARD_ID_57";
		mLeaderBoardIds [58] = "YOUR_LEADERBOARD_ID_58";
		mLeaderBoardIds [59] = "YOUR_LEADERBOARD_ID_59";
		mLeaderBoardIds [60] = "YOUR_LEADERBOARD_ID_60";
		mLeaderBoardIds [61] = "YOUR_LEADERBOARD_ID_61";
		
		// achievement
		mAchievementIds = new string[cAchievementCount];
		mAchievementIds [0] = "YOUR_ACHIEVEMENT_ID_00";
		mAchievementIds [1] = "YOUR_ACHIEVEMENT_ID_01";
		mAchievementIds [2] = "YOUR_ACHIEVEMENT_ID_02";
		mAchievementIds [3] = "YOUR_ACHIEVEMENT_ID_03";
		mAchievementIds [4] = "YOUR_ACHIEVEMENT_ID_04";
		mAchievementIds [5] = "YOUR_ACHIEVEMENT_ID_05";
		mAchievementIds [6] = "YOUR_ACHIEVEMENT_ID_06";
		mAchievementIds [7] = "YOUR_ACHIEVEMENT_ID_07";
		mAchievementIds [8] = "YOUR_ACHIEVEMENT_ID_08";
		mAchievementIds [9] = "YOUR_ACHIEVEMENT_ID_09";
		mAchievementIds [10] = "YOUR_ACHIEVEMENT_ID_10";
		mAchievementIds [11] = "YOUR_ACHIEVEMENT_ID_11";
		mAchievementIds [12] = "YOUR_ACHIEVEMENT_ID_12";
		mAchievementIds [13] = "YOUR_ACHIEVEMENT_ID_13";
		mAchievementIds [14] = "YOUR_ACHIEVEMENT_ID_14";
		mAchievementIds [15] = "YOUR_ACHIEVEMENT_ID_15";
		mAchievementIds [16] = "YOUR_ACHIEVEMENT_ID_16";
		mAchievementIds [17] = "YOUR_ACHIEVEMENT_ID_17";
		mAchievementIds [18] = "YOUR_ACHIEVEMENT_ID_18";
		mAchievementIds [19] = "YOUR_ACHIEVEMENT_ID_19";
	}
}
