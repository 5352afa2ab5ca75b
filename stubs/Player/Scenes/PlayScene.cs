// Stand-in for the editor's saved Play scene, built in code: the slope, the HUD, the play control and its widgets, buttons, dialogs and overlays.
using UnityEngine;

namespace Player
{
	public static class PlayScene
	{
		// HUD templates the panels copy: one letter, one two-frame sprite
		private static UILetterScript sLetterPrefab;
		private static UISpriteScript sSpritePrefab;

		// guide messages in GuideScript.Guide order, tutorial hints in GuideScript.Tutorial order
		private static readonly string[] sGuideTexts = new string[]
		{
			"Protect the golden dung!",
			"Drag the dung ball down the slope to roll it.",
			"Drag the ball sideways, then roll it.",
			"Ready? Here they come!",
			"Press the bomb switch to blow up your rolling ball.",
			"Bombs left. Score to earn more.",
			"Spend golden dung on upgrades.",
			"Pick a stat to upgrade.",
			"Roll slowly: bugs stick to a slow ball.",
		};

		public static void Build()
		{
			GameObject lUIRoot = SceneKit.MakeUIRoot();
			lUIRoot.AddComponent<UIRoot>();
			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);
			// before the slope, whose Start already plays the day's music
			SceneKit.MakeBGM(null);

			// the HUD's GUIScript, then the slope (its Start runs before the scripts below)
			GameObject lGUIObject = SceneKit.Make("Play GUI");
			lGUIObject.AddComponent<AudioSource>();
			PlayGUIScript lGUI = lGUIObject.AddComponent<PlayGUIScript>();
			SlopeScript lSlope = SlopeWorld.Build(lGUI);
			ViewControlScript lView = lSlope.paramViewControlScript;
			// the camera flies in once and stops, so the first day can start
			lView.paramApproachViewSwing = false;
			lView.paramFadingPanel = lFadingPanel;
			// the scene opens at night (the inspector default): the first day's ChangeDaytime then shows the day and plays its music
			lSlope.paramStartTimeZone = SlopeScript.TimeZone.Night;

			_MakeHUD(lGUI);

			PlayControlScript lControl = SceneKit.Make("Play Control").AddComponent<PlayControlScript>();
			lControl.paramSlopeScript = lSlope;
			lControl.paramPlayGUIScript = lGUI;
			lControl.paramViewControlScript = lView;
			lControl.paramPlayerDungUnitId = 0;
			lControl.paramFadingPanel = lFadingPanel;
			lControl.paramMejooAddSound = SceneKit.Clip("Mejoo Add");
			lControl.paramLogPanel = SceneKit.Make("LogPanel").AddComponent<LogPanel>();
			lSlope.paramPlayControlScript = lControl;
			lGUI.paramPlayControlScript = lControl;

			TouchControlScript lTouch = SceneKit.Make("Touch Control").AddComponent<TouchControlScript>();
			lTouch.paramSlopeScript = lSlope;
			lTouch.paramViewControlScript = lView;

			// buttons the boss intro hides while it plays
			GameObject lInputPanel = SceneKit.Make("Input Panel", lUIRoot);
			lInputPanel.AddComponent<UIPanel>();

			PauseButton lPause = SceneKit.MakeButton<PauseButton>("PauseButton", lInputPanel);
			lPause.playControlScript = lControl;
			lPause.paramBoxCollider = lPause.GetComponent<BoxCollider>();
			lPause.backgrounSprite = SceneKit.MakeSprite("Pause Sprite", lPause.gameObject, PauseButton.cPauseButtonSpriteName);
			lPause.backgrounConverSprite = SceneKit.MakeSprite("Pause Cover", lUIRoot, "Pause Cover");
			lPause.backgrounConverSprite.gameObject.SetActive(false);
			lControl.paramPauseButton = lPause;

			BombButton lBomb = SceneKit.MakeButton<BombButton>("BombButton", lInputPanel);
			lBomb.paramPlayControlScript = lControl;
			SceneKit.MakeSprite("Bomb Sprite", lBomb.gameObject, "Bomb Button");

			UpgradeButton lUpgrade = SceneKit.MakeButton<UpgradeButton>("UpgradeButton", lUIRoot);
			lUpgrade.gameObject.AddComponent<Animation>();
			lUpgrade.paramPlayControlScript = lControl;
			lUpgrade.paramFadingPanel = lFadingPanel;
			lUpgrade.paramShakeScaleRoot = lUpgrade.transform;
			lUpgrade.paramMejooCountLabel = SceneKit.MakeLabel("Mejoo Count Label", lUpgrade.gameObject, "");
			lPause.paramUpgradeButton = lUpgrade;
			lControl.paramUpgradeButton = lUpgrade;

			// the in-play upgrade overlay (hidden), closed by its back button
			UpgradeControlScript lUpgradeControl;
			UpgradeBackButton lUpgradeBack;
			GameObject lUpgradePanel = MenuScenes.BuildUpgradePanel(lUIRoot, lSlope.paramPlayDataScript, null, lControl, out lUpgradeControl, out lUpgradeBack);
			lControl.paramUpgradePanel = lUpgradePanel.GetComponent<UIPanel>();
			lControl.paramUpgradeControlScript = lUpgradeControl;

			ShareScreenshotButton lShare = _MakeShare(lUIRoot, lControl, lPause, lUpgrade);
			lPause.paramShareScreenshotButton = lShare;

			DayReportWidget lReport = _MakeDayReport(lUIRoot, lControl, lUpgrade, lShare);
			lPause.paramDayReportWidget = lReport;
			lUpgradeBack.paramDayReportWidget = lReport;

			DayResultWidget lResult = _MakeDayResult(lUIRoot, lControl);
			lUpgradeBack.paramDayResultWidget = lResult;

			GameOverWidget lGameOver = SceneKit.MakeButton<GameOverWidget>("GameOverWidget", lUIRoot);
			lGameOver.gameObject.AddComponent<Animation>();
			lGameOver.playControlScript = lControl;
			lGameOver.playGUIScript = lGUI;
			lGameOver.fadingPanel = lFadingPanel;
			SceneKit.MakeLabel("Game Over Label", lGameOver.gameObject, "GAME OVER");
			lGameOver.gameObject.SetActive(false);
			lControl.paramGameOverWidget = lGameOver;

			// the quit dialog Escape opens
			GameObject lQuitDialog = SceneKit.MakeDialog("GameQuitDialog", lUIRoot);
			SceneKit.MakeLabel("Game Quit Dialog Label", lQuitDialog, "Quit this game?");
			GameQuitYesButton lQuitYes = SceneKit.MakeButton<GameQuitYesButton>("GameQuitYesButton", lQuitDialog);
			lQuitYes.paramPlayControlScript = lControl;
			lQuitYes.paramFadingPanel = lFadingPanel;
			SceneKit.MakeButton<GameQuitNoButton>("GameQuitNoButton", lQuitDialog).dialogObject = lQuitDialog;
			lControl.paramGameQuitDialogObject = lQuitDialog;

			lControl.paramBossHPBar = _MakeBossHPBar(lUIRoot, lControl, lInputPanel.GetComponent<UIPanel>());
			lControl.paramGuideScript = _MakeGuide(lUIRoot, lSlope);

			// the run's end: the white-out before the Ending, the full-version pop-up at the last playable day
			GameObject lOverlap = SceneKit.Make("Overlap Panel", lUIRoot);
			lControl.paramOverlapPanel = lOverlap.AddComponent<UIPanel>();
			SceneKit.MakeSprite("Overlap Sprite", lOverlap, "White");
			lOverlap.SetActive(false);

			GameObject lDemo = SceneKit.Make("Demo PopUp Panel", lUIRoot);
			lControl.paramDemoPopUpPanel = lDemo.AddComponent<UIPanel>();
			SceneKit.MakeLabel("Demo Label", lDemo, "Thanks for playing!");
			GoToLevel lDemoButton = SceneKit.MakeButton<GoToLevel>("GoToLevel", lDemo);
			lDemoButton.levelName = "Title";
			lDemoButton.popUpPanel = lControl.paramDemoPopUpPanel;
			lDemo.SetActive(false);
		}

		// the HUD panels PlayGUIScript holds: letters for numbers, two-frame sprites for lamps and gauges
		private static void _MakeHUD(PlayGUIScript pGUI)
		{
			if (sLetterPrefab == null)
			{
				GameObject lLetter = SceneKit.Prefab("UI Letter");
				SceneKit.AddRenderer(lLetter);
				sLetterPrefab = lLetter.AddComponent<UILetterScript>();
				sLetterPrefab.paramFirstLetter = " ";
				sLetterPrefab.paramLetterCount = 96;
				sLetterPrefab.paramColCount = 16;

				GameObject lSprite = SceneKit.Prefab("UI Sprite");
				SceneKit.AddRenderer(lSprite);
				sSpritePrefab = lSprite.AddComponent<UISpriteScript>();
				sSpritePrefab.paramColCount = 2;
				sSpritePrefab.paramFrameCount = 2;
			}

			GameObject lGUI = pGUI.gameObject;
			pGUI.paramTotalScorePanelScript = _MakePanel("Total Score Panel", lGUI, true, false);
			pGUI.paramHighScorePanelScript = _MakePanel("High Score Panel", lGUI, true, false);
			pGUI.paramHighScorePanelScript.paramLetterCount = 32;
			pGUI.paramPointScorePanelScript = _MakePanel("Point Score Panel", lGUI, true, false);
			pGUI.paramWaveLevelPanelScript = _MakePanel("Wave Level Panel", lGUI, true, true);
			pGUI.paramLevelGaugePanelScript = _MakePanel("Level Gauge Panel", lGUI, false, true);
			pGUI.paramComboCountPanelScript = _MakePanel("Combo Count Panel", lGUI, true, false);
			pGUI.paramCushionCountPanelScript = _MakePanel("Cushion Count Panel", lGUI, true, false);
			pGUI.paramBombCountPanelScript = _MakePanel("Bomb Count Panel", lGUI, true, false);
			for (int i = 0; i < PlayGUIScript.cTotalBombLampCount; i++)
			{
				pGUI.paramBombLampPanelScripts[i] = _MakePanel("Bomb Lamp Panel " + (i + 1), lGUI, false, true);
				pGUI.paramBombLampFlashPanelScripts[i] = _MakePanel("Bomb Lamp Flash Panel " + (i + 1), lGUI, false, false);
			}
			pGUI.paramBombSwitchPanelScript = _MakePanel("Bomb Switch Panel", lGUI, false, true);
			pGUI.paramBombScorePanelScript = _MakePanel("Bomb Score Panel", lGUI, true, false);
		}

		private static UIPanelScript _MakePanel(string pName, GameObject pParent, bool pLetters, bool pSprite)
		{
			GameObject lObject = SceneKit.Make(pName, pParent);
			SceneKit.AddRenderer(lObject);
			UIPanelScript lPanel = lObject.AddComponent<UIPanelScript>();
			lPanel.paramDisplayLetters = string.Empty;
			lPanel.paramLetterScript = pLetters ? sLetterPrefab : null;
			lPanel.paramSpriteScript = pSprite ? sSpritePrefab : null;
			return lPanel;
		}

		// the share button (shown while paused and at the day report), its dialog, the preview and the four notices
		private static ShareScreenshotButton _MakeShare(GameObject pUIRoot, PlayControlScript pControl, PauseButton pPause, UpgradeButton pUpgrade)
		{
			ShareScreenshotButton lShare = SceneKit.MakeButton<ShareScreenshotButton>("ShareScreenshotButton", pUIRoot);
			lShare.paramPlayControlScript = pControl;
			lShare.paramPauseButton = pPause;
			lShare.paramCoverSprite = pPause.backgrounConverSprite;
			lShare.paramUpgradeButton = pUpgrade;
			lShare.paramSprite = SceneKit.MakeSprite("Share Sprite", lShare.gameObject, "Facebook");
			lShare.paramLabel = SceneKit.MakeLabel("Share Label", lShare.gameObject, "Share");
			lShare.paramLogPanel = pControl.paramLogPanel;
			lShare.paramScreenshotTexture = SceneKit.Make("Screenshot Texture", pUIRoot).AddComponent<UITexture>();
			lShare.paramScreenshotTexture.gameObject.SetActive(false);
			pControl.paramShareScreenshotButton = lShare;

			GameObject lDialog = SceneKit.Make("ShareScreenshotDialogPanel", pUIRoot);
			ShareScreenshotDialogPanel lDialogPanel = lDialog.AddComponent<ShareScreenshotDialogPanel>();
			lDialogPanel.paramShareScreenshotAndAddBombObject = SceneKit.MakeLabel("Share And Add Bomb", lDialog, "Share on Facebook and get 10 bombs?").gameObject;
			lDialogPanel.paramShareScreenshotOnlyObject = SceneKit.MakeLabel("Share Only", lDialog, "Share on Facebook?").gameObject;
			lShare.vGameLinkObject = SceneKit.MakeLabel("Game Link", lDialog, "Get it on Google Play").gameObject;
			ShareFacebookYesButton lYes = SceneKit.MakeButton<ShareFacebookYesButton>("ShareFacebookYesButton", lDialog);
			lYes.paramShareScreenshotButton = lShare;
			ShareFacebookNoButton lNo = SceneKit.MakeButton<ShareFacebookNoButton>("ShareFacebookNoButton", lDialog);
			lNo.paramShareScreenshotButton = lShare;
			lNo.paramPlayControlScript = pControl;
			lNo.dialogObject = lDialog;
			lDialog.SetActive(false);
			lShare.paramShareScreenshotDialogPanel = lDialogPanel;
			pControl.paramShareScreenshotDialogPanel = lDialogPanel;

			pControl.paramShareScreenshotAndAddBombLogObject = SceneKit.MakeLabel("Share And Add Bomb Log", pUIRoot, "Shared! +10 bombs").gameObject;
			pControl.paramShareScreenshotOnlyLogObject = SceneKit.MakeLabel("Share Only Log", pUIRoot, "Shared!").gameObject;
			pControl.paramShareScreenshotCanceled = SceneKit.MakeLabel("Share Canceled Log", pUIRoot, "Share canceled").gameObject;
			pControl.paramShareScreenshotFailed = SceneKit.MakeLabel("Share Failed Log", pUIRoot, "Share failed").gameObject;
			return lShare;
		}

		// the end-of-day report (a tap skips the counting) with the day's leaderboard
		private static DayReportWidget _MakeDayReport(GameObject pUIRoot, PlayControlScript pControl, UpgradeButton pUpgrade, ShareScreenshotButton pShare)
		{
			DayReportWidget lReport = SceneKit.MakeButton<DayReportWidget>("DayReportWidget", pUIRoot);
			lReport.gameObject.AddComponent<AudioSource>();
			lReport.playControlScript = pControl;
			lReport.paramUpgradeButton = pUpgrade;
			lReport.paramShareScreenshotButton = pShare;
			lReport.reportSound = SceneKit.Clip("Day Report");
			lReport.countUpSound = SceneKit.Clip("Count Up");
			lReport.paramMaxComboPointLabel = SceneKit.MakeLabel("Max Combo Label", lReport.gameObject, "?");
			lReport.paramMaxBouncePointLabel = SceneKit.MakeLabel("Max Bounce Label", lReport.gameObject, "?");
			lReport.paramMaxBombItemPointLabel = SceneKit.MakeLabel("Max Bomb Item Label", lReport.gameObject, "?");
			lReport.paramMejooCountPointLabel = SceneKit.MakeLabel("Mejoo Gain Label", lReport.gameObject, "?");
			pControl.paramLeaderBoard = SceneKit.MakeLeaderBoard(lReport.gameObject, new Collider[0]);
			lReport.gameObject.SetActive(false);
			pControl.paramDayReportWidget = lReport;
			return lReport;
		}

		// the day and its stars
		private static DayResultWidget _MakeDayResult(GameObject pUIRoot, PlayControlScript pControl)
		{
			GameObject lObject = SceneKit.Make("DayResultWidget", pUIRoot);
			lObject.AddComponent<AudioSource>();
			DayResultWidget lResult = lObject.AddComponent<DayResultWidget>();
			lResult.playControlScript = pControl;
			lResult.dayResultSound = SceneKit.Clip("Day Result");
			// a day number (the result sets the day played when it is shown)
			lResult.vDayLabel = SceneKit.MakeDayFace(lObject, "Day Label", "1");
			lObject.SetActive(false);
			pControl.paramDayResultWidget = lResult;
			return lResult;
		}

		// the boss's bar (inactive until the boss comes) with its intro scene, which hides the input panel while it plays
		private static BossHPBar _MakeBossHPBar(GameObject pUIRoot, PlayControlScript pControl, UIPanel pInputPanel)
		{
			GameObject lObject = SceneKit.Make("BossHPBar", pUIRoot);
			BossHPBar lBar = lObject.AddComponent<BossHPBar>();
			lBar.vPlayControlScript = pControl;
			lBar.vBackgrounSprite = SceneKit.MakeSprite("Boss HP Background", lObject, "Boss HP Background");
			lBar.vForegrounSprite = SceneKit.MakeSprite("Boss HP Foreground", lObject, "Boss HP");
			// two normal bomb hits (33 each) or one clean hit (100) kill it: the three bombs the day starts with are enough, with one to spare
			lBar.vMaxHP = 66f;
			lBar.vCurHP = 66f;

			GameObject lScene = SceneKit.Make("BossAppearScene", lObject);
			BossAppearScene lAppear = lScene.AddComponent<BossAppearScene>();
			lAppear.vBossAppearSprite = SceneKit.MakeSprite("Boss Sprite", lScene, "Boss");
			lAppear.vBossAppearLabel = SceneKit.MakeLabel("Boss Speech", lScene, "Who dares to roll dung on my slope?");
			lAppear.vInputPanel = pInputPanel;
			lScene.SetActive(false);
			lBar.paramBossAppearScene = lAppear;
			lObject.SetActive(false);
			return lBar;
		}

		// the guide: a message per Guide (a tap closes it), a hint per Tutorial, the pulsing wait-touch mark
		private static GuideScript _MakeGuide(GameObject pUIRoot, SlopeScript pSlope)
		{
			GuideScript lGuide = SceneKit.Make("Guide").AddComponent<GuideScript>();
			lGuide.paramSlopeScript = pSlope;
			lGuide.paramPlayerDungUnitId = 0;

			lGuide.paramGuideGuriSprite = SceneKit.MakeSprite("Guide Guri Sprite", pUIRoot, "Guide Guri");
			lGuide.paramGuideGuriSprite.gameObject.SetActive(false);

			string[] lGuideNames = System.Enum.GetNames(typeof(GuideScript.Guide));
			lGuide.paramGuideObjects = new GameObject[lGuideNames.Length];
			for (int i = 0; i < lGuideNames.Length; i++)
			{
				GuideScreen lScreen = SceneKit.MakeButton<GuideScreen>("GuideScreen " + lGuideNames[i], pUIRoot);
				lScreen.paramGuideScript = lGuide;
				SceneKit.MakeLabel(lGuideNames[i] + " Guide Label", lScreen.gameObject, sGuideTexts[i]);
				lScreen.gameObject.SetActive(false);
				lGuide.paramGuideObjects[i] = lScreen.gameObject;
			}

			// each hint plays its hand animation once, then hides
			string[] lTutorialNames = System.Enum.GetNames(typeof(GuideScript.Tutorial));
			lGuide.paramTutorialPlays = new TutorialPlay[lTutorialNames.Length];
			for (int i = 0; i < lTutorialNames.Length; i++)
			{
				GameObject lObject = SceneKit.Make("TutorialPlay " + lTutorialNames[i], pUIRoot);
				TutorialPlay lPlay = lObject.AddComponent<TutorialPlay>();
				lPlay.showAtStart = false;
				lPlay.repeatPlay = false;
				lPlay.startPlayDelay = 1f;
				GameObject lTouch = SceneKit.MakeSprite(lTutorialNames[i] + " Touch Sprite", lObject, "Touch").gameObject;
				lPlay.touchSprite = lTouch.AddComponent<TouchSprite>();
				GameObject lHand = SceneKit.MakeSprite(lTutorialNames[i] + " Hand Sprite", lObject, "Hand").gameObject;
				lHand.AddComponent<Animation>().clip = new AnimationClip(lTutorialNames[i] + " Hand", 2f);
				lHand.AddComponent<EndTutorial>();
				lObject.SetActive(false);
				lGuide.paramTutorialPlays[i] = lPlay;
			}

			GameObject lWaitTouch = SceneKit.MakeSprite("WaitTouch", pUIRoot, "Wait Touch").gameObject;
			lWaitTouch.AddComponent<WaitTouch>();
			lGuide.paramWaitTouchObject = lWaitTouch;
			return lGuide;
		}
	}
}
