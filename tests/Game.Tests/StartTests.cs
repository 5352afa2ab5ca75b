/*
 * Starts the game at Logo or Title and checks the load that keeps PlayData, the title demo, number
 * parsing under another culture, ball reuse and quitting. The demo tests only let time pass and
 * read back what the scene reports.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J1 start, J2 title demo, J27 quit the app.
	public class StartTests
	{
		[Fact]
		public void StartReachesTitleWithPlayDataAndWrappersKept()
		{
			// With no arguments the run starts at Logo.
			PlayerRun lRun = new PlayerRun();
			lRun.Run("wait 5");
			Assert.Equal("Title", Host.aSceneName);
			GameObject lPlayData = GameObject.Find("PlayData(Loaded)");
			Assert.NotNull(lPlayData);
			Assert.NotNull(GameObject.Find("Loaded Resource"));
			Assert.NotNull(PlayData.sConfig);
			Assert.True(PlayData.sConfig.mStartingSizeMejooCountTable[1] > 0);
			Assert.NotNull(PlayData.sInstance.aIFacebookObject);
			Assert.NotNull(PlayData.sInstance.aGooglePlayUgs);
			Assert.NotNull(PlayData.sInstance.aGoogleIABObject);
			// one PlayData, made in Loading and kept, adopted by Title's own PlayDataScript
			Assert.Single(Host.GetSceneObjects().FindAll(pObject => pObject.name == "PlayData(Loaded)"));
		}

		[Fact]
		public void TitleDemoSpawnsEnemiesAndRollsBallsAtThem()
		{
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 30");
			// The tally line comes from `show`; each of the three counts must be above zero.
			Match lTally = Regex.Match(lRun.Show(), @"(\d+) enemies spawned, (\d+) balls rolled, (\d+) enemies hit");
			Assert.True(lTally.Success);
			Assert.True(int.Parse(lTally.Groups[1].Value) > 0);
			Assert.True(int.Parse(lTally.Groups[2].Value) > 0);
			Assert.True(int.Parse(lTally.Groups[3].Value) > 0);
		}

		[Fact]
		public void TheDemoWaveReadsItsDecimalsOnACommaDevice()
		{
			CultureInfo lCulture = CultureInfo.CurrentCulture;
			// German culture writes decimals with a comma; finally restores the culture so later
			// tests parse as before.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				PlayerRun lRun = new PlayerRun("Title");
				lRun.Run("wait 17");
				// the day's second group climbs at fSpeed="1.2"
				Assert.Equal(1.2f, Host.GetSceneObjects().Where(pObject => pObject.activeInHierarchy && pObject.GetComponent<EnemyGuriUnitScript>() != null)
					.Select(pObject => pObject.GetComponent<EnemyGuriUnitScript>()).Where(pUnit => pUnit.aState == UnitState.Spawn).Max(pUnit => pUnit.aSpeed), 3);
			}
			finally
			{
				CultureInfo.CurrentCulture = lCulture;
			}
		}

		[Fact]
		public void ReusedBallsKeepTheirBaseMass()
		{
			PlayerRun lRun = new PlayerRun("Title");
			// After 240 seconds of demo every player ball, active or not, must have a mass below
			// 5.
			lRun.Run("wait 240");
			foreach (GameObject lObject in Host.GetSceneObjects().FindAll(pObject => pObject.GetComponent<PlayerDungUnitScript>() != null))
			{
				Assert.True(lObject.GetComponent<Rigidbody>().mass < 5f);
			}
		}

		[Fact]
		public void EscapeOpensTheQuitDialogNoClosesItYesQuits()
		{
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 2", "key Escape");
			Assert.NotNull(GameObject.Find("Quit Dialog"));
			lRun.Run("click ApplicationQuitNoButton", "wait 1");
			Assert.Null(GameObject.Find("Quit Dialog"));
			Assert.False(Host.aIsQuitRequested);
			// Run returns false once the game has quit, and Host records the request.
			Assert.False(lRun.Run("key Escape", "click ApplicationQuitYesButton", "wait 1"));
			Assert.True(Host.aIsQuitRequested);
		}

		[Fact]
		public void ExitButtonQuits()
		{
			PlayerRun lRun = new PlayerRun("Title");
			Assert.False(lRun.Run("wait 2", "click ExitButton", "wait 1"));
		}
	}
}
