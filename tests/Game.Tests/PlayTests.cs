/*
 * Drives the Play scene through PlayerRun with typed drags, touches, tilts, presses and keys, then
 * checks live components, the text `show` prints and what a fresh load reads from the save. Most
 * tests start from _Play, which prepares a save folder with the start guide off and opens Play on
 * it. The tutorial and boss tests build their own start. _Control and _Units search the running
 * scene when called, so they only work after the commands have loaded Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J6 roll and score, J7 tilt, J8 bomb, J9 game over, J10 day end, J11 pause and quit, J24 tutorial, J25 boss.
	public class PlayTests
	{
		/// <summary>
		/// A drag of 150 units along y at x 252; cSlowRoll covers only 20 units of the same line.
		/// </summary>
		private const string cRoll = "drag 252 500 252 350";
		private const string cSlowRoll = "drag 252 500 252 480";

		/// <summary>
		/// pChange runs after the guide is switched off, so it can turn the guide back on or set
		/// other saved values before Play starts.
		/// </summary>
		private static PlayerRun _Play(System.Action<UserData> pChange = null)
		{
			return new PlayerRun("Play", PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.ShowStartGuide(false);
				if (pChange != null)
				{
					pChange(pUserData);
				}
			}));
		}

		private static PlayControlScript _Control()
		{
			return GameObject.Find("Play Control").GetComponent<PlayControlScript>();
		}

		/// <summary>
		/// Filters on T but returns the UnitScript base type, so callers read the shared aState and
		/// transform; inactive objects are skipped.
		/// </summary>
		private static UnitScript[] _Units<T>() where T : UnitScript
		{
			return Host.GetSceneObjects().Where(pObject => pObject.activeInHierarchy && pObject.GetComponent<T>() != null)
				.Select(pObject => (UnitScript)pObject.GetComponent<T>()).ToArray();
		}

		[Fact]
		public void RollingHitsEnemiesForComboScoreAndTheBonusItemIsCollected()
		{
			PlayerRun lRun = _Play();
			lRun.Run("wait 10", cRoll, "wait 3");
			// The values are compared as text, exactly as `show` prints them after one roll.
			Assert.Equal("40", lRun.Shown("Total Score Panel"));
			Assert.Equal("2", lRun.Shown("Combo Count Panel"));
			// The second roll starts 30 units to the side; the bonus item's world position is
			// turned into screen coordinates so the touch command lands on it.
			lRun.Run("drag 252 500 222 350", "wait 5");
			int lScore = _Control().aTotalScore;
			UnitScript lBonus = _Units<BonusItemUnitScript>().Single();
			Vector3 lScreen = Camera.main.WorldToScreenPoint(lBonus.transform.position);
			lRun.Run("touch " + (int)lScreen.x + " " + (int)lScreen.y, "wait 1");
			Assert.True(_Control().aTotalScore > lScore);
			Assert.Empty(_Units<BonusItemUnitScript>());
		}

		[Fact]
		public void ABallKnockedWhileSlidingInHoldsTheNextForItsRemainingSlide()
		{
			PlayerRun lRun = _Play();
			lRun.Run("wait 10", cRoll, "wait 0.75");
			SlopeScript lSlope = _Control().paramSlopeScript;
			DungUnitScript lBall = lSlope.aReadyToRollDungUnitScript;
			Assert.Equal(UnitState.Spawn, lBall.aState);
			float lZ = lBall.aPosition.z;
			// as an enemy dung knocks it
			lSlope.RollDungUnit(lBall, lBall.aPosition, new Vector3(0f, 0f, -1.1f), false, true);
			// Expected timer is the delay plus the slide still left over the slide speed, to 3
			// decimals; for example a delay of 0.5, 2 units left and a speed of 4 give 1.0.
			Assert.Equal(lSlope.paramReadyToRollDelay + (lZ - lSlope.aReadyLineZ) / lSlope.paramReadyToRollSpeed, lSlope.aReadyToRollTimer, 3);
		}

		[Fact]
		public void TiltMovesTheRollingBallSideways()
		{
			PlayerRun lRun = _Play(pUserData => pUserData.EnableTilt(true));
			lRun.Run("wait 10", "tilt 1", cRoll, "wait 1.5");
			UnitScript lBall = _Units<PlayerDungUnitScript>().Single(pUnit => pUnit.aState == UnitState.Physics);
			Assert.True(lBall.transform.position.x < -0.3f);
			// past the dead zone a part tilt pushes less than a full one
			lRun.Run("tilt 0.8", "wait 0.1");
			// The range excludes both zero and a full -1, and keeps the negative sign that tilt 1
			// produced above.
			Assert.InRange(_Control().paramSlopeScript.aInputAccelerometer.x, -0.9f, -0.5f);
		}

		[Fact]
		public void TheBombBlowsEnemiesAwayForScoreAndCostsOneBomb()
		{
			PlayerRun lRun = _Play();
			lRun.Run("wait 10", cSlowRoll, "wait 3");
			// Score is read before the bomb so the rise checked below is measured from it.
			int lScore = _Control().aTotalScore;
			Assert.Equal(3, _Control().aBombCount);
			lRun.Run("press BombButton", "release BombButton", "wait 0.5");
			Assert.Equal(2, _Control().aBombCount);
			Assert.True(_Control().aTotalScore > lScore);
			Assert.Contains(_Units<EnemyGuriUnitScript>(), pUnit => pUnit.aState == UnitState.Blow);
		}

		[Fact]
		public void EnemiesCarryTheMejooAwayAndTheGameIsOver()
		{
			PlayerRun lRun = _Play();
			// With no input for 80 seconds the game ends; ten seconds later it is at Title and the
			// save holds -1, no resume point.
			lRun.Run("wait 80");
			Assert.Equal("GAME OVER", lRun.Shown("Game Over Label"));
			lRun.Run("wait 10");
			Assert.Equal("Title", Host.aSceneName);
			Assert.Equal(-1, lRun.Saved().aLastPlayDay);
		}

		[Fact]
		public void ClearingTheDayRanksItUnlocksTheNextAndSavesTheResumePoint()
		{
			PlayerRun lRun = _Play();
			// the day result's label reads "?" until it is shown
			_Control().paramDayResultWidget.vDayLabel.text = "?";
			// Each pair is a sideways drag along y 460 followed by a roll from the x it moved to,
			// first left of 252 and then right of it.
			lRun.Run("wait 46", "drag 252 460 190 460", "drag 197 500 197 350", "wait 3.5", "drag 252 460 320 460", "drag 314 500 314 350", "wait 24");
			Assert.Equal("Star On", PlayerRun.Sprite("DayResultWidget", "Star 1"));
			Assert.True(GameObject.Find("DayResultWidget").transform.Find("Star 1").gameObject.activeSelf);
			Assert.Equal("0", lRun.Shown("Max Bomb Item Label"));
			lRun.Run("wait 10");
			UserData lSaved = lRun.Saved();
			// A negative rank means locked, so rank 0 on day 2 means it is unlocked but not yet
			// ranked.
			Assert.True(lSaved.dayRanks[1] >= 1);
			Assert.Equal(0, lSaved.dayRanks[2]);
			Assert.True(lSaved.highScores[1] > 0);
			Assert.Equal(2, lSaved.aLastPlayDay);
			Assert.True(lSaved.mejooCount > 0);
		}

		[Fact]
		public void TheUpgradeButtonReturnsToItsSizeAfterOverlappingShakes()
		{
			PlayerRun lRun = _Play();
			lRun.Run("wait 1");
			// shown as at the day report, whose mejoo count shakes it on every gain
			UpgradeButton lUpgrade = _Control().paramUpgradeButton;
			lUpgrade.gameObject.SetActive(true);
			Vector3 lScale = lUpgrade.transform.localScale;
			// the second gain comes while the first one's shake still runs
			lUpgrade.UpdateMejooCount(true);
			lRun.Run("wait 0.2");
			lUpgrade.UpdateMejooCount(true);
			lRun.Run("wait 1");
			Assert.Equal(lScale, lUpgrade.transform.localScale);
		}

		[Fact]
		public void PauseStopsTimeAndQuittingSavesTheResumePoint()
		{
			PlayerRun lRun = _Play();
			lRun.Run("wait 10", "click PauseButton", "wait 1");
			Assert.Equal(0f, Time.timeScale);
			lRun.Run("click PauseButton", "wait 1");
			Assert.True(Time.timeScale > 0f);
			// Escape opens the quit dialog, which also stops time; No closes it and time runs
			// again, while Yes leads to Title and saves day 1.
			lRun.Run("key Escape", "wait 1");
			Assert.Equal(0f, Time.timeScale);
			lRun.Run("click GameQuitNoButton", "wait 1");
			Assert.Null(GameObject.Find("GameQuitNoButton"));
			Assert.True(Time.timeScale > 0f);
			lRun.Run("key Escape", "wait 1", "click GameQuitYesButton", "wait 6");
			Assert.Equal("Title", Host.aSceneName);
			Assert.Equal(1, lRun.Saved().aLastPlayDay);
		}

		[Fact]
		public void TheTutorialRunsOnceThenIsSaved()
		{
			// first launch: Title, Play, the Opening skipped, then Play
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 2", "click PlayButton", "wait 5", "key Escape");
			// Polls in 0.1 second steps, at most 100 times or about 10 seconds, until Play is
			// loaded.
			for (int i = 0; i < 100 && Host.aSceneName != "Play"; i++)
			{
				lRun.Run("wait 0.1");
			}
			lRun.Run("wait 10");
			Assert.NotNull(lRun.Shown("Mejoo Guide Label"));
			lRun.Run("wait 18", cRoll, "wait 20", "drag 252 460 190 460", "drag 197 500 197 350", "wait 22", cSlowRoll, "wait 14");
			Assert.False(lRun.Saved().showStartGuide);

			lRun = new PlayerRun("Play", lRun.mSaveDir);
			lRun.Run("wait 10");
			Assert.Null(lRun.Shown("Mejoo Guide Label"));
		}

		[Fact]
		public void BombsKillTheBossAndTheEndingFollows()
		{
			string lSave = PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.ShowStartGuide(false);
				pUserData.SetDayRank(20, 0);
				pUserData.EnableLogin(true);
			});
			PlayerRun lRun = new PlayerRun("StageSelect", lSave);
			lRun.Run("wait 1", "click Day 20", "wait 1", "click StartPlayButton", "wait 35");
			BossHPBar lBar = GameObject.Find("BossHPBar").GetComponent<BossHPBar>();
			Assert.Equal(lBar.vMaxHP, lBar.vCurHP);
			// Each roll is followed 1.7 seconds later by a bomb; the first must take HP off the
			// boss, the second must end it and lead into Ending.
			lRun.Run(cRoll, "wait 1.7", "press BombButton", "release BombButton", "wait 4");
			Assert.True(lBar.vCurHP < lBar.vMaxHP);
			lRun.Run(cRoll, "wait 1.7", "press BombButton", "release BombButton", "wait 12");
			Assert.Equal("Ending", Host.aSceneName);
			Assert.True(lRun.Logged("Achievement unlocked"));
			lRun.Run("key Escape", "wait 5");
			Assert.Equal("Title", Host.aSceneName);
		}
	}
}
