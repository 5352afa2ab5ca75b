/*
 * Drives the Upgrade, purchase and Option screens and checks what each change spends, shows and
 * saves. Saves are prepared with a set mejoo count, and purchases stay unpaid unless
 * GoogleIAB.PayNextPurchase is called first. Option changes are checked after leaving the screen,
 * and the music setting again after a full restart on the same save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J13 upgrade a stat, J14 buy mejoo, J15 coupon, J16-J19 Option.
	public class UpgradeOptionTests
	{
		[Fact]
		public void UpgradeSpendsMejooRaisesTheLevelAndSavesIt()
		{
			PlayerRun lRun = new PlayerRun("Upgrade", PlayerRun.PrepareSave(pUserData => pUserData.SetMejooCount(10)));
			lRun.Run("wait 2", "click StartingSizeButton", "wait 1", "click LevelUpYesButton", "wait 1");
			// Going from level 0 to 1 costs the table's first entry.
			int lCost = PlayData.sConfig.mStartingSizeMejooCountTable[0];
			Assert.Equal(10 - lCost, PlayData.sInstance.aUserData.mejooCount);
			// The first gauge switches to the on sprite for level 1.
			Assert.Equal(LevelUpButton.cGaugeOnSprite, PlayerRun.Sprite("Gauges", "Gauge 1"));
			lRun.Run("click UpgradeBackButton", "wait 5");
			Assert.Equal("Title", Host.aSceneName);
			UserData lSaved = lRun.Saved();
			Assert.Equal(1, lSaved.mStartingSizeLevel);
			Assert.Equal(10 - lCost, lSaved.mejooCount);
			// the new level's scale is what play uses
			Assert.Equal(PlayData.sConfig.mStartingSizeCorrectionTable[1], PlayData.aStartingSizeScale);
		}

		[Fact]
		public void TooLittleMejooLeavesTheStatButtonDisabled()
		{
			PlayerRun lRun = new PlayerRun("Upgrade", PlayerRun.PrepareSave(pUserData => pUserData.SetMejooCount(1)));
			lRun.Run("wait 2", "click StartingSizeButton", "wait 1");
			// With 1 mejoo no confirm button appears and nothing is spent.
			Assert.Null(GameObject.Find("LevelUpYesButton"));
			Assert.Equal(1, PlayData.sInstance.aUserData.mejooCount);
		}

		[Fact]
		public void BuyingIsAnsweredUnpaidAndCreditsNothing()
		{
			PlayerRun lRun = new PlayerRun("Upgrade", PlayerRun.PrepareSave(pUserData => pUserData.SetMejooCount(3)));
			lRun.Run("wait 2", "click BuyMejooButton", "wait 1");
			Assert.Contains("30", GameObject.Find("Sku 1 Count").GetComponent<UILabel>().text);
			Assert.Contains("1,000", GameObject.Find("Sku 0 Price").GetComponent<UILabel>().text);
			lRun.Run("click SkuButton 1", "wait 1");
			// Without a paid answer the purchase is logged as not paid, nothing is credited and
			// the button stays.
			Assert.True(lRun.Logged("not paid"));
			Assert.Equal(3, PlayData.sInstance.aUserData.mejooCount);
			Assert.NotNull(GameObject.Find("SkuButton 1"));
		}

		[Fact]
		public void APaidPurchaseWithTheCouponCreditsAndUsesTheCoupon()
		{
			PlayerRun lRun = new PlayerRun("Upgrade", PlayerRun.PrepareSave(pUserData => pUserData.SetMejooCount(3)));
			lRun.Run("wait 2", "click BuyMejooButton", "wait 1", "click CouponButton", "wait 1");
			SkuButton lSku = GameObject.Find("SkuButton 1").GetComponent<SkuButton>();
			// The coupon switches the button to its discount sku.
			Assert.Equal(lSku.vSkuDcId, lSku.aCurrentSkuId);
			GoogleIAB.PayNextPurchase();
			lRun.Run("click SkuButton 1", "wait 1");
			GoogleIABObject lIAB = PlayData.sInstance.aGoogleIABObject;
			// Credit is the discount sku's count plus the base sku's count times the bonus rate,
			// cut to an int; for example 20 and 30 at a rate of 0.25 give 20 + 7 = 27.
			int lCount = lIAB.vSkuCounts[lSku.vSkuDcId] + (int)(lIAB.vSkuCounts[lSku.vSkuId] * lIAB.aSkuCountBonusRate);
			Assert.Equal(3 + lCount, PlayData.sInstance.aUserData.mejooCount);
			Assert.True(lRun.Saved().aIsCouponUsed);
		}

		[Fact]
		public void MusicOffIsSavedAndMutesTheMusicAtTheNextStart()
		{
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 2", "click OptionButton", "wait 5", "click MusicButton", "wait 1");
			Assert.Equal("Music Off", PlayerRun.Sprite("MusicButton", "Music Sprite"));
			// the kept music object alone: Option's own went away when it handed on its clip
			Assert.Equal(0f, Host.GetSceneObjects().Single(pObject => pObject.name == "BGM").GetComponent<AudioSource>().volume);
			lRun.Run("click OptionBackButton", "wait 5");
			Assert.False(lRun.Saved().enableMusic);

			// A full start from Logo on the same save must reach Title with the music still at
			// volume 0.
			new PlayerRun("Logo", lRun.mSaveDir).Run("wait 5");
			Assert.Equal("Title", Host.aSceneName);
			Assert.Equal(0f, GameObject.Find("BGM").GetComponent<AudioSource>().volume);
		}

		[Fact]
		public void MusicThatAFadeStoppedPlaysAgainWhenAskedFor()
		{
			PlayerRun lRun = new PlayerRun("Title");
			lRun.Run("wait 2");
			// a fade to silence stops the title's music, as quitting a game does; then it is asked for again
			BGMScript.FadeOut(0f, 0f);
			lRun.Run("wait 1");
			// Asking for the theme again must restart the stopped source at a volume above zero.
			GameObject.Find("Slope").GetComponent<SlopeScript>().PlayBGM(SlopeScript.BGM.Thema);
			AudioSource lMusic = GameObject.Find("BGM").GetComponent<AudioSource>();
			Assert.True(lMusic.isPlaying);
			Assert.True(lMusic.volume > 0f);
		}

		[Fact]
		public void LanguageSwitchesReloadsOptionAndIsSaved()
		{
			PlayerRun lRun = new PlayerRun("Option");
			lRun.Run("wait 2");
			string lBefore = PlayerRun.Sprite("LanguageButton", "Language Sprite");
			lRun.Run("click LanguageButton", "wait 2");
			Assert.Equal("Option", Host.aSceneName);
			string lAfter = PlayerRun.Sprite("LanguageButton", "Language Sprite");
			Assert.NotEqual(lBefore, lAfter);
			lRun.Run("click OptionBackButton", "wait 5");
			// The sprite name shown equals the saved language's enum name.
			Assert.Equal(lAfter, lRun.Saved().aLanguage.ToString());
		}

		[Fact]
		public void TiltOnIsShownAndSaved()
		{
			PlayerRun lRun = new PlayerRun("Option");
			lRun.Run("wait 2", "click TiltButton", "wait 1");
			Assert.Equal("Tilt On", PlayerRun.Sprite("TiltButton", "Tilt Sprite"));
			// Escape leaves Option for Title and the tilt setting is saved on the way.
			lRun.Run("key Escape", "wait 5");
			Assert.Equal("Title", Host.aSceneName);
			Assert.True(lRun.Saved().enableTilt);
		}

		[Fact]
		public void ResetAsksThenClearsThePlayRecord()
		{
			PlayerRun lRun = new PlayerRun("Option", PlayerRun.PrepareSave(pUserData =>
			{
				pUserData.SetDayRank(1, 3);
				pUserData.SetLastPlay(2, 1, 1);
			}));
			// No closes the dialog and leaves the saved rank at 3; Yes clears the ranks and the
			// resume point.
			lRun.Run("wait 2", "click ResetPlayButton", "wait 1", "click ResetPlayNoButton", "wait 1");
			Assert.Null(GameObject.Find("ResetPlayYesButton"));
			Assert.Equal(3, lRun.Saved().dayRanks[1]);
			lRun.Run("click ResetPlayButton", "wait 1", "click ResetPlayYesButton", "wait 1");
			UserData lSaved = lRun.Saved();
			Assert.True(lSaved.dayRanks[1] < 0);
			Assert.Equal(-1, lSaved.aLastPlayDay);
		}
	}
}
