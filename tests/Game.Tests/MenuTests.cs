/*
 * Drives the game's menu scenes through scripted player input and checks where each script leaves
 * the game. Each test builds a PlayerRun from a starting scene name and, optionally, a save folder
 * made by PlayerRun.PrepareSave from a callback that edits UserData. Run then plays its commands
 * in order: waits, clicks on objects by name and the Escape key. Results are read afterwards from
 * Host.aSceneName, PlayData.sInstance, sprite names looked up with PlayerRun.Sprite, objects found
 * in the scene and the save read back with Saved.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J3 play from Title, J4 Opening, J5 stage select, J12 continue, J28 Ready, J26 Ending.
	public class MenuTests
	{
		[Fact]
		public void PlayGoesToOpeningFirstThenToStageSelect()
		{
			PlayerRun lFirst = new PlayerRun("Title");
			lFirst.Run("wait 2", "click PlayButton", "wait 5");
			Assert.Equal("Opening", Host.aSceneName);

			// The only difference from the first run is a save with day 1 ranked 0, and that alone
			// sends PlayButton to StageSelect instead of Opening.
			PlayerRun lLater = new PlayerRun("Title", PlayerRun.PrepareSave(pUserData => pUserData.SetDayRank(1, 0)));
			lLater.Run("wait 2", "click PlayButton", "wait 5");
			Assert.Equal("StageSelect", Host.aSceneName);
		}

		[Fact]
		public void OpeningPagesThroughThenUnlocksDayOneAndStartsPlay()
		{
			PlayerRun lRun = new PlayerRun("Opening", PlayerRun.PrepareSave(pUserData => pUserData.ShowStartGuide(false)));
			lRun.Run("wait 1");
			// Four clicks on the label keep the scene in Opening; SkipButton leaves it for Play on
			// day 1.
			for (int i = 0; i < 4; i++)
			{
				lRun.Run("click OpeningLabel", "wait 1");
				Assert.Equal("Opening", Host.aSceneName);
			}
			lRun.Run("click SkipButton", "wait 5");
			Assert.Equal("Play", Host.aSceneName);
			Assert.Equal(1, PlayData.sInstance.aStartDay);
			UserData lSaved = lRun.Saved();
			// Finishing the opening saves rank 0 for day 1 and turns showStartGuide back on,
			// though the prepared save had switched it off.
			Assert.Equal(0, lSaved.dayRanks[1]);
			Assert.True(PlayData.sInstance.aUserData.showStartGuide);
		}

		[Fact]
		public void StageSelectShowsSavedDaysAndStartsTheChosenOne()
		{
			string lSave = PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.SetDayRank(1, 2);
				pUserData.SetDayRank(2, 0);
				pUserData.ShowStartGuide(false);
			});
			PlayerRun lRun = new PlayerRun("StageSelect", lSave);
			lRun.Run("wait 2");
			// Rank 2 for day 1 lights Star 2 but not Star 3, and day 3, which has no rank, shows
			// the locked background.
			Assert.Equal("Star On", PlayerRun.Sprite("Day 1", "Star 2"));
			Assert.Equal("Star Off", PlayerRun.Sprite("Day 1", "Star 3"));
			Assert.Equal("Day Button - locked", PlayerRun.Sprite("Day 3", "Background"));
			lRun.Run("click Day 3", "wait 1");
			// A locked day brings up no StartPlayButton, so the next step must choose an unlocked
			// day.
			Assert.Null(GameObject.Find("StartPlayButton"));

			lRun.Run("click Day 2", "wait 1", "click StartPlayButton", "wait 5");
			Assert.Equal("Play", Host.aSceneName);
			Assert.Equal(2, PlayData.sInstance.aStartDay);
		}

		[Fact]
		public void StageSelectBackAndQuestionMark()
		{
			PlayerRun lRun = new PlayerRun("StageSelect", PlayerRun.PrepareSave(pUserData => pUserData.SetDayRank(1, 0)));
			lRun.Run("wait 2", "click Day ?", "wait 5");
			Assert.Equal("Opening", Host.aSceneName);

			// This run reuses the first run's save folder, mSaveDir, instead of preparing a new
			// one.
			lRun = new PlayerRun("StageSelect", lRun.mSaveDir);
			// Escape with a day chosen stays in StageSelect; only a second Escape leaves for
			// Title.
			lRun.Run("wait 2", "click Day 1", "wait 1", "key Escape", "wait 1");
			Assert.Equal("StageSelect", Host.aSceneName);
			lRun.Run("key Escape", "wait 5");
			Assert.Equal("Title", Host.aSceneName);
		}

		[Fact]
		public void ContinuingTheResumeDayRestoresBombsAndMejoo()
		{
			string lSave = PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.SetDayRank(1, 1);
				pUserData.SetDayRank(2, 0);
				// The last play recorded here makes day 2 show as continue, and the counts checked
				// below, 7 bombs and 2 for aMejooCount, come back from it.
				pUserData.SetLastPlay(2, 2, 7);
				pUserData.ShowStartGuide(false);
			});
			PlayerRun lRun = new PlayerRun("StageSelect", lSave);
			lRun.Run("wait 2");
			Assert.Equal("Day Button - continue", PlayerRun.Sprite("Day 2", "Background"));
			lRun.Run("click Day 2", "wait 1", "click StartPlayButton", "wait 12");
			Assert.Equal("Play", Host.aSceneName);
			PlayControlScript lPlay = GameObject.Find("Play Control").GetComponent<PlayControlScript>();
			Assert.Equal(7, lPlay.aBombCount);
			Assert.Equal(2, lPlay.paramSlopeScript.aMejooCount);
		}

		[Fact]
		public void ReadyRunsItsStepsThenStageSelect()
		{
			PlayerRun lRun = new PlayerRun("Ready");
			lRun.Run("wait 4");
			Assert.Equal("Ready", Host.aSceneName);
			// Ready keeps the screen awake while it runs and moves on to StageSelect only after
			// the longer wait.
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			lRun.Run("wait 10");
			Assert.Equal("StageSelect", Host.aSceneName);
		}

		[Fact]
		public void EndingPagesThroughThenTitle()
		{
			PlayerRun lRun = new PlayerRun("Ending");
			lRun.Run("wait 1", "click EndingButton", "wait 1", "click EndingLabel", "wait 1");
			Assert.Equal("Ending", Host.aSceneName);
			lRun.Run("click EndingButton", "wait 5");
			Assert.Equal("Title", Host.aSceneName);

			// Escape on the first page also returns to Title, without paging through.
			lRun = new PlayerRun("Ending");
			lRun.Run("wait 1", "key Escape", "wait 5");
			Assert.Equal("Title", Host.aSceneName);
		}
	}
}
