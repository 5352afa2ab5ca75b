/*
 * Checks that UserData keeps its values through a save and a new load, and that a damaged file or
 * a test override changes what is loaded. Config tests read the shipped upgrade tables. Every test
 * first calls _NewSaveDir, which resets the game and points the static
 * Application.persistentDataPath at a new folder. Tests run one at a time because they all share
 * that static state.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// UserData through FileStorage (and its cipher), and Config from the shipped data.
	public class SavedDataTests
	{
		/// <summary>
		/// Resets before pointing persistentDataPath, so loads and saves in the test use the new
		/// folder.
		/// </summary>
		private static string _NewSaveDir()
		{
			string lDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(lDir);
			Player.GamePlayer.ResetGame();
			Application.persistentDataPath = lDir;
			return lDir;
		}

		private static UserData _Load()
		{
			UserData lUserData = new UserData();
			lUserData.Load(false, -1, -1, -1, -1, -1, -1);
			return lUserData;
		}

		[Fact]
		public void FirstLaunchLocksDayOneAndHasNoResumePoint()
		{
			_NewSaveDir();
			UserData lUserData = _Load();
			// Day 0 is open and day 1 is locked, since a negative rank means locked.
			Assert.Equal(0, lUserData.dayRanks[0]);
			Assert.True(lUserData.dayRanks[1] < 0);
			Assert.Equal(-1, lUserData.aLastPlayDay);
			Assert.True(lUserData.showStartGuide);
			Assert.Equal(0, lUserData.mStartingSizeLevel);
		}

		[Fact]
		public void SavedValuesComeBackInANewLoad()
		{
			_NewSaveDir();
			UserData lUserData = _Load();
			lUserData.SetDayRank(1, 2);
			lUserData.SetHighScore(1, 345);
			lUserData.SetMejooCount(17);
			lUserData.SetBombRangeLevel(3);
			// Day 2 and bomb count 5 are read back below as aLastPlayDay and aLastBombCount.
			lUserData.SetLastPlay(2, 4, 5);
			lUserData.EnableTilt(true);
			lUserData.SetLanguage(SystemLanguage.Korean);
			lUserData.ResetShareScreenshotDateTime();
			lUserData.Save();

			UserData lLoaded = _Load();
			Assert.Equal(2, lLoaded.dayRanks[1]);
			Assert.Equal(345, lLoaded.highScores[1]);
			Assert.Equal(17, lLoaded.mejooCount);
			Assert.Equal(3, lLoaded.mBombRangeLevel);
			Assert.Equal(2, lLoaded.aLastPlayDay);
			Assert.Equal(5, lLoaded.aLastBombCount);
			Assert.True(lLoaded.enableTilt);
			Assert.Equal(SystemLanguage.Korean, lLoaded.aLanguage);
			Assert.Equal(lUserData.aShareScreenshotDateTime, lLoaded.aShareScreenshotDateTime);
		}

		[Fact]
		public void ADamagedSaveFileStartsFresh()
		{
			string lDir = _NewSaveDir();
			UserData lUserData = _Load();
			lUserData.SetDayRank(1, 3);
			lUserData.Save();
			byte[] lData = File.ReadAllBytes(Path.Combine(lDir, "playLog.dat"));
			// XORs the middle byte so the file no longer reads as saved; the load must then fall
			// back to defaults, with day 1 locked again even though rank 3 was saved.
			lData[lData.Length / 2] ^= 0x5a;
			File.WriteAllBytes(Path.Combine(lDir, "playLog.dat"), lData);

			Assert.True(_Load().dayRanks[1] < 0);
		}

		[Fact]
		public void TestOverridesUnlockEveryDayAndKeepLevelsInRange()
		{
			_NewSaveDir();
			UserData lUserData = new UserData();
			// The second value, 12, comes back as Config.cMaxLevel, and 50 becomes the mejoo
			// count.
			lUserData.Load(true, 50, 12, -1, -1, -1, -1);
			Assert.All(lUserData.dayRanks, pRank => Assert.True(pRank >= 0));
			Assert.Equal(50, lUserData.mejooCount);
			Assert.Equal(Config.cMaxLevel, lUserData.mStartingSizeLevel);
		}

		[Fact]
		public void ResetPlayRecordLocksDayOneAgain()
		{
			_NewSaveDir();
			UserData lUserData = _Load();
			lUserData.SetDayRank(1, 1);
			lUserData.SetDayRank(2, 0);
			lUserData.SetLastPlay(2, 1, 1);
			lUserData.SetMejooCount(9);
			lUserData.ResetPlayRecord();
			Assert.True(lUserData.dayRanks[1] < 0);
			Assert.True(lUserData.dayRanks[2] < 0);
			Assert.Equal(-1, lUserData.aLastPlayDay);
			// Resetting the record clears ranks and the resume point but keeps the mejoo count.
			Assert.Equal(9, lUserData.mejooCount);
		}

		[Fact]
		public void ConfigLoadsTheFiveUpgradeTables()
		{
			_NewSaveDir();
			Config lConfig = new Config();
			lConfig.Load();
			foreach (int[] lCosts in new int[][] { lConfig.mStartingSizeMejooCountTable, lConfig.mMaxSizeMejooCountTable,
				lConfig.mStickingSizeMejooCountTable, lConfig.mStickingSpeedMejooCountTable, lConfig.mBombRangeMejooCountTable })
			{
				Assert.Equal(Config.cLevelCount, lCosts.Length);
				Assert.All(lCosts, pCost => Assert.True(pCost > 0));
			}
			// The bomb range correction at the top level must be larger than at level 0.
			Assert.True(lConfig.mBombRangeCorrectionTable[Config.cMaxLevel] > lConfig.mBombRangeCorrectionTable[0]);
		}
	}
}
