/*
 * Exercises sign-in, leaderboards, achievements, purchases of scores and Facebook sharing through
 * the game's own buttons and the Ugs client it talks to. Several tests start a second PlayerRun on
 * the same save folder to check what the next start reads. Outcomes are checked through scene
 * objects, `show` text, the save and the run's log lines.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J20 Facebook share, J21 leaderboards and achievements, J22 sign in, J23 Play Games buttons.
	public class ServiceTests
	{
		[Fact]
		public void SignInIsSavedAndSilentAtTheNextStartThenSignOut()
		{
			PlayerRun lRun = new PlayerRun("Title");
			// Signing in swaps the button to its Sign Out sprite, shows GooglePlayButton and saves
			// login as enabled.
			lRun.Run("wait 3", "click GooglePlusButton", "wait 1");
			Assert.NotNull(lRun.Shown("Sign Out Sprite"));
			Assert.NotNull(GameObject.Find("GooglePlayButton"));
			Assert.True(lRun.Saved().aIsEnableLogin);

			// A new start on the same save signs in on its own within 3 seconds; the next click
			// signs out and undoes each of the three effects.
			lRun = new PlayerRun("Title", lRun.mSaveDir);
			lRun.Run("wait 3");
			Assert.True(Ugs.Client.IsConnected);
			lRun.Run("click GooglePlusButton", "wait 1");
			Assert.NotNull(lRun.Shown("Sign In Sprite"));
			Assert.Null(GameObject.Find("GooglePlayButton"));
			Assert.False(lRun.Saved().aIsEnableLogin);
		}

		[Fact]
		public void SignInAndOutSubscribersAreToldTheyWorked()
		{
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 3");
			GooglePlusButton lButton = GameObject.Find("GooglePlusButton").GetComponent<GooglePlusButton>();
			// Nullable so that a callback that never runs leaves null and fails Assert.True.
			bool? lIsLogin = null;
			bool? lIsLogout = null;
			lButton.aOnLoginDelegate = pIsSuccess => lIsLogin = pIsSuccess;
			lButton.aOnLogoutDelegate = pIsSuccess => lIsLogout = pIsSuccess;
			lRun.Run("click GooglePlusButton", "wait 1", "click GooglePlusButton", "wait 1");
			Assert.True(lIsLogin);
			Assert.True(lIsLogout);
		}

		[Fact]
		public void AHighScoreLoadOfAnEmptyBoardAnswersNoScore()
		{
			PlayerRun lRun = new PlayerRun("Title", PlayerRun.PrepareSave(pUserData => pUserData.EnableLogin(true)));
			lRun.Run("wait 3");
			int lHighScore = 0;
			PlayData.sInstance.aGooglePlayUgs.LoadHighScore(PlayData.sInstance.aLeaderBoardIds[1], pScore => lHighScore = pScore);
			lRun.Run("wait 1");
			// Starting from 0, a -1 proves the callback ran and reported no score.
			Assert.Equal(-1, lHighScore);
		}

		[Fact]
		public void AnAchievementUnlockedInPlayIsListedLater()
		{
			PlayerRun lRun = new PlayerRun("Title", PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.EnableLogin(true);
				pUserData.SetMejooCount(10);
			}));
			// Spending mejoo on one level up while signed in unlocks an achievement, which the
			// next start lists.
			lRun.Run("wait 3", "click UpgradeButton", "wait 7", "click StartingSizeButton", "wait 1", "click LevelUpYesButton", "wait 1",
				"click UpgradeBackButton", "wait 7");
			lRun = new PlayerRun("Title", lRun.mSaveDir);
			lRun.Run("wait 3", "click GooglePlayButton", "wait 1", "click AchievementsButton", "click LeaderboardsButton");
			Assert.True(lRun.Logged("Achievements screen: 1 unlocked"));
			Assert.True(lRun.Logged("Leaderboards screen"));
		}

		[Fact]
		public void TheDayScoreIsSubmittedAndComesBackOnTheBoardsAndTheHUD()
		{
			string lSave = PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.ShowStartGuide(false);
				pUserData.EnableLogin(true);
				pUserData.SetDayRank(1, 0);
			});
			// a low world high score, which the day's score passes
			File.WriteAllText(Path.Combine(lSave, "ugs.txt"), "score\tYOUR_LEADERBOARD_ID_01\t10\n");
			PlayerRun lRun = new PlayerRun("StageSelect", lSave);
			lRun.Run("wait 1", "click Day 1", "wait 1", "click StartPlayButton", "wait 51", "drag 252 460 190 460", "drag 197 500 197 350",
				"wait 3.5", "drag 252 460 320 460", "drag 314 500 314 350", "wait 14");
			string lScore = _Control().aTotalScore.ToString();
			// After the day result the board shows the local player first, with this score and a
			// picture.
			Assert.Equal("Local Player", lRun.Shown("Name 1"));
			Assert.Equal(lScore, lRun.Shown("Score 1"));
			Assert.True(GameObject.Find("Picture 1").activeInHierarchy);
			lRun.Run("wait 20");
			Assert.True(lRun.Saved().highScores[1] > 10);

			// A new start on the same save must read the submitted score back on the board.
			lRun = new PlayerRun("StageSelect", lSave);
			lRun.Run("wait 1", "click Day 1", "wait 1");
			Assert.Equal(lScore, lRun.Shown("Score 1"));
			lRun.Run("click StartPlayButton", "wait 12");
			Assert.Contains("WORLD", lRun.Show());
		}

		[Fact]
		public void PlayGamesButtonsSignInReportAScoreAndShowTheBoard()
		{
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 3", "click GooglePlayLogin", "wait 1");
			Assert.True(lRun.Logged("_OnLogin: success = True"));
			lRun.Run("click GooglePlaySaveScore", "wait 1", "click GooglePlayShowLeaderBoard", "wait 1");
			Assert.True(lRun.Logged("_OnReportScore: success = True"));
			Assert.True(lRun.Logged("Leaderboards screen: 1 with scores"));
			lRun.Run("click GooglePlayLogin", "wait 1");
			Assert.True(lRun.Logged("signed out"));
		}

		[Fact]
		public void SharingPostsAPngAndAddsBombsOnlyOnceAnHour()
		{
			PlayerRun lRun = new PlayerRun("Play", PlayerRun.PrepareSave(pUserData => pUserData.ShowStartGuide(false)));
			lRun.Run("wait 10", "click PauseButton", "wait 1", "click ShareScreenshotButton", "wait 1", "click ShareFacebookYesButton", "wait 12");
			byte[] lPng = File.ReadAllBytes(Path.Combine(lRun.mSaveDir, "facebook-post-1.png"));
			// The first four bytes are the PNG file signature.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, lPng[0..4]);
			// A day starts with 3 bombs, so 13 means the share added 10.
			Assert.Equal(13, _Control().aBombCount);
			Assert.True(Time.timeScale > 0f);
			Assert.True(System.DateTime.Now - lRun.Saved().aShareScreenshotDateTime < System.TimeSpan.FromMinutes(1));

			lRun.Run("click PauseButton", "wait 1", "click ShareScreenshotButton", "wait 1", "click ShareFacebookYesButton", "wait 12");
			Assert.True(File.Exists(Path.Combine(lRun.mSaveDir, "facebook-post-2.png")));
			// A second share within the hour still posts a new file but leaves the count at 13.
			Assert.Equal(13, _Control().aBombCount);
		}

		[Fact]
		public void AFailedPostShowsItsNoticeOnceAndLaterPausesHold()
		{
			PlayerRun lRun = new PlayerRun("Play", PlayerRun.PrepareSave(pUserData => pUserData.ShowStartGuide(false)));
			lRun.Run("wait 10", "click PauseButton", "wait 1");
			// Raises the failure directly while paused; after 6 seconds the flag is cleared, and a
			// later pause must stay at timeScale 0.
			PlayData.sInstance.aIFacebookObject.OnUploadScreenshotFailure();
			lRun.Run("wait 1");
			Assert.True(GameObject.Find("Share Failed Log") != null);
			lRun.Run("wait 6");
			Assert.False(PlayData.sInstance.aIFacebookObject.aIsUploadScreenshotFailure);
			lRun.Run("click PauseButton", "wait 8");
			Assert.Equal(0f, Time.timeScale);
		}

		private static PlayControlScript _Control()
		{
			return GameObject.Find("Play Control").GetComponent<PlayControlScript>();
		}
	}
}
