// Stand-in for the editor's saved Opening, StageSelect, Ready, Option, Upgrade and Ending scenes, built in code.
using System.Xml;
using UnityEngine;

namespace Player
{
	public static class MenuScenes
	{
		public const int cOpeningPageCount = 5;
		public const int cEndingPageCount = 3;
		// SKU ids 0..4 are the regular packs; SceneKit's billing prefab lists the discounted packs of 1..4 after them
		public const int cSkuCount = 5;
		public static readonly string[] sCouponStateSpriteNames = new string[] { "Coupon UnChecked", "Coupon Checked", "Coupon Used" };

		public static void BuildOpening()
		{
			PlayDataScript lPlayData = SceneKit.MakePlayDataScript();
			GameObject lUIRoot = SceneKit.MakeUIRoot();

			OpeningControlScript lControl = SceneKit.Make("Opening Control").AddComponent<OpeningControlScript>();
			lControl.paramPlayDataScript = lPlayData;
			lControl.paramBGM = SceneKit.Clip("Opening");
			lControl.openingPanels = _MakePages("Opening", lUIRoot, cOpeningPageCount);

			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);

			// a tap on the page turns it; Skip does the same
			OpeningLabel lLabel = SceneKit.MakeButton<OpeningLabel>("OpeningLabel", lUIRoot);
			lLabel.paramOpeningControlScript = lControl;
			lLabel.paramFadingPanel = lFadingPanel;
			lLabel.gameObject.AddComponent<UILabel>().text = "Touch";

			SkipButton lSkip = SceneKit.MakeButton<SkipButton>("SkipButton", lUIRoot);
			lSkip.paramOpeningControlScript = lControl;
			lSkip.paramFadingPanel = lFadingPanel;
			SceneKit.MakeLabel("Skip Label", lSkip.gameObject, "Skip");
		}

		public static void BuildStageSelect()
		{
			PlayDataScript lPlayData = SceneKit.MakePlayDataScript();
			GameObject lUIRoot = SceneKit.MakeUIRoot();
			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);

			StageSelectControlScript lControl = SceneKit.Make("StageSelect Control").AddComponent<StageSelectControlScript>();
			lControl.paramPlayDataScript = lPlayData;

			// made before the start panel so its back key runs first: one Escape closes one layer
			StageSelectBackButton lBack = SceneKit.MakeButton<StageSelectBackButton>("StageSelectBackButton", lUIRoot);
			lBack.paramStageSelectControlScript = lControl;
			lBack.paramFadingPanel = lFadingPanel;
			SceneKit.MakeLabel("Back Label", lBack.gameObject, "Back");

			// "Day ?" replays the opening; then one button per day of the wave table
			GameObject lGrid = SceneKit.Make("Day Grid", lUIRoot);
			int lDayCount = _CountDays();
			Collider[] lDayColliders = new Collider[lDayCount + 1];
			for (int lDay = 0; lDay <= lDayCount; lDay++)
			{
				string lText = (lDay == 0) ? "?" : lDay.ToString();
				DayButton lDayButton = _MakeDayButton("Day " + lText, lGrid, lText, lControl, lFadingPanel);
				lDayColliders[lDay] = lDayButton.GetComponent<BoxCollider>();
			}

			// the start panel: the chosen day (its button starts play), its leaderboard, back
			GameObject lStartPanel = SceneKit.Make("Start Play Panel", lUIRoot);
			lStartPanel.AddComponent<UIPanel>();
			DayButton lStart = _MakeDayButton("StartPlayButton", lStartPanel, "1", lControl, lFadingPanel);
			lStart.vIsStartPlay = true;
			lControl.vStartPlayObject = lStartPanel;
			lControl.vDayButton = lStart;
			lControl.vLeaderBoard = SceneKit.MakeLeaderBoard(lStartPanel, lDayColliders);

			StartPlayBackButton lStartBack = SceneKit.MakeButton<StartPlayBackButton>("StartPlayBackButton", lStartPanel);
			lStartBack.vDisableObject = lStartPanel;
			SceneKit.MakeLabel("Start Back Label", lStartBack.gameObject, "Back");
			lBack.vStartPlayBackButton = lStartBack;
			lStartPanel.SetActive(false);
		}

		// the legacy Ready banner over a slope (its GUIScript sizes its frame from the SlopeScript)
		public static void BuildReady()
		{
			ReadyControlScript lControl = SceneKit.Make("Ready Control").AddComponent<ReadyControlScript>();
			GameObject lBanner = SceneKit.Make("Ready Banner", null, new Vector3(0f, 1.5f, 2f));
			lBanner.AddComponent<AudioSource>();
			ReadyGUIScript lGUI = lBanner.AddComponent<ReadyGUIScript>();
			lGUI.paramReadyControlScript = lControl;
			lGUI.paramReadySound = SceneKit.Clip("Ready");
			SceneKit.MakeSprite("Ready Sprite", lBanner, "Ready");
			SlopeWorld.Build(lGUI);
		}

		public static void BuildOption()
		{
			PlayDataScript lPlayData = SceneKit.MakePlayDataScript();
			SceneKit.MakeBGM(null);
			GameObject lUIRoot = SceneKit.MakeUIRoot();
			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);

			OptionControlScript lControl = SceneKit.Make("Option Control").AddComponent<OptionControlScript>();
			lControl.paramPlayDataScript = lPlayData;

			// the reset dialog; the back key closes it before leaving
			GameObject lDialog = SceneKit.MakeDialog("Reset Play Dialog", lUIRoot);
			SceneKit.MakeLabel("Reset Dialog Label", lDialog, "Reset the play record?");
			ResetPlayYesButton lYes = SceneKit.MakeButton<ResetPlayYesButton>("ResetPlayYesButton", lDialog);
			lYes.dialogObject = lDialog;
			SceneKit.MakeLabel("Yes Label", lYes.gameObject, "Yes");
			ResetPlayNoButton lNo = SceneKit.MakeButton<ResetPlayNoButton>("ResetPlayNoButton", lDialog);
			lNo.dialogObject = lDialog;
			SceneKit.MakeLabel("No Label", lNo.gameObject, "No");

			OptionBackButton lBack = SceneKit.MakeButton<OptionBackButton>("OptionBackButton", lUIRoot);
			lBack.paramOptionControlScript = lControl;
			lBack.paramFadingPanel = lFadingPanel;
			lBack.dialogObject = lDialog;
			SceneKit.MakeLabel("Back Label", lBack.gameObject, "Back");

			MusicButton lMusic = SceneKit.MakeButton<MusicButton>("MusicButton", lUIRoot);
			SceneKit.MakeSprite("Music Sprite", lMusic.gameObject, "Music On");
			lMusic.vMusicOnLabel = SceneKit.MakeLabel("Music On Label", lMusic.gameObject, "ON");
			lMusic.vMusicOffLabel = SceneKit.MakeLabel("Music Off Label", lMusic.gameObject, "OFF");

			LanguageButton lLanguage = SceneKit.MakeButton<LanguageButton>("LanguageButton", lUIRoot);
			SceneKit.MakeSprite("Language Sprite", lLanguage.gameObject, "English");
			lLanguage.buttonLabel = SceneKit.MakeLabel("Language Label", lLanguage.gameObject, "");

			TiltButton lTilt = SceneKit.MakeButton<TiltButton>("TiltButton", lUIRoot);
			SceneKit.MakeSprite("Tilt Sprite", lTilt.gameObject, "Tilt Off");
			lTilt.vTiltOnLabel = SceneKit.MakeLabel("Tilt On Label", lTilt.gameObject, "ON");
			lTilt.vTiltOffLabel = SceneKit.MakeLabel("Tilt Off Label", lTilt.gameObject, "OFF");

			ResetPlayButton lReset = SceneKit.MakeButton<ResetPlayButton>("ResetPlayButton", lUIRoot);
			lReset.dialogObject = lDialog;
			SceneKit.MakeLabel("Reset Label", lReset.gameObject, "Reset");
		}

		public static void BuildUpgrade()
		{
			PlayDataScript lPlayData = SceneKit.MakePlayDataScript();
			GameObject lUIRoot = SceneKit.MakeUIRoot();
			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);
			UpgradeControlScript lControl;
			UpgradeBackButton lBack;
			BuildUpgradePanel(lUIRoot, lPlayData, lFadingPanel, null, out lControl, out lBack);
		}

		// the upgrade overlay: stat buttons with gauges and costs, the level-up dialog, the mejoo shop.
		// Title mode (Upgrade scene): pFadingPanel set, back fades to Title. Play mode: pFadingPanel null,
		// back hides the panel (made inactive here) and resumes pPlayControlScript.
		// The UpgradeControlScript sits on "Upgrade Control" beside the panel, so its Start runs while the panel is hidden.
		public static GameObject BuildUpgradePanel(GameObject pParent, PlayDataScript pPlayDataScript, FadingPanel pFadingPanel,
			PlayControlScript pPlayControlScript, out UpgradeControlScript pUpgradeControlScript, out UpgradeBackButton pUpgradeBackButton)
		{
			GameObject lControlObject = SceneKit.Make("Upgrade Control", pParent);
			lControlObject.AddComponent<AudioSource>();
			UpgradeControlScript lControl = lControlObject.AddComponent<UpgradeControlScript>();
			lControl.paramPlayDataScript = pPlayDataScript;
			lControl.paramUpgradeSound = SceneKit.Clip("Upgrade");

			// the panel plays its clip when Play opens it
			GameObject lPanel = SceneKit.Make("Upgrade Panel", pParent);
			lPanel.AddComponent<UIPanel>();
			lPanel.AddComponent<AudioSource>().clip = SceneKit.Clip("Upgrade Panel Sound");
			lControl.mejooCountLabels = new UILabel[] { SceneKit.MakeLabel("Mejoo Count", lPanel, "0") };

			// made before the shop so its back key runs first: one Escape closes one layer
			UpgradeBackButton lBack = SceneKit.MakeButton<UpgradeBackButton>("UpgradeBackButton", lPanel);
			lBack.paramUpgradeControlScript = lControl;
			lBack.paramPlayControlScript = pPlayControlScript;
			lBack.paramFadingPanel = pFadingPanel;
			lBack.paramUpgradePanel = (pFadingPanel == null) ? lPanel.GetComponent<UIPanel>() : null;
			SceneKit.MakeLabel("Back Label", lBack.gameObject, "Back");

			lControl.paramStartingSizeLevelUpButton = _MakeLevelUpButton<StartingSizeButton>("Starting Size", "StartingSizeButton", lPanel, lControl);
			lControl.paramMaxSizeLevelUpButton = _MakeLevelUpButton<MaxSizeButton>("Max Size", "MaxSizeButton", lPanel, lControl);
			lControl.paramStickingSizeLevelUpButton = _MakeLevelUpButton<StickingSizeButton>("Sticking Size", "StickingSizeButton", lPanel, lControl);
			lControl.paramStickingSpeedLevelUpButton = _MakeLevelUpButton<StickingSpeedButton>("Sticking Speed", "StickingSpeedButton", lPanel, lControl);
			lControl.paramBombRangeLevelUpButton = _MakeLevelUpButton<BombRangeButton>("Bomb Range", "BombRangeButton", lPanel, lControl);

			GameObject lDialog = SceneKit.MakeDialog("Level Up Dialog", lPanel);
			SceneKit.MakeLabel("Level Up Dialog Label", lDialog, "Level up?");
			LevelUpYesButton lYes = SceneKit.MakeButton<LevelUpYesButton>("LevelUpYesButton", lDialog);
			lYes.upgradeControlScript = lControl;
			lYes.dialogObject = lDialog;
			SceneKit.MakeLabel("Yes Label", lYes.gameObject, "Yes");
			LevelUpNoButton lNo = SceneKit.MakeButton<LevelUpNoButton>("LevelUpNoButton", lDialog);
			lNo.upgradeControlScript = lControl;
			lNo.dialogObject = lDialog;
			SceneKit.MakeLabel("No Label", lNo.gameObject, "No");
			lControl.paramDialogObject = lDialog;
			lBack.dialogObject = lDialog;

			// the shop: one button per regular SKU, the coupon, back
			GameObject lShop = SceneKit.Make("Buy Mejoo Panel", lPanel);
			lShop.AddComponent<UIPanel>();
			BuyMejooButton lBuy = SceneKit.MakeButton<BuyMejooButton>("BuyMejooButton", lPanel);
			lBuy.vIABPanelObject = lShop;
			SceneKit.MakeLabel("Buy Mejoo Label", lBuy.gameObject, "Buy Mejoo");
			lBack.vIABPanelObject = lShop;

			BuyMejooBackButton lShopBack = SceneKit.MakeButton<BuyMejooBackButton>("BuyMejooBackButton", lShop);
			lShopBack.vBuyMejooPanelObject = lShop;
			SceneKit.MakeLabel("Shop Back Label", lShopBack.gameObject, "Back");

			SkuButton[] lSkuButtons = new SkuButton[cSkuCount];
			for (int lSkuId = 0; lSkuId < cSkuCount; lSkuId++)
			{
				SkuButton lSku = SceneKit.MakeButton<SkuButton>("SkuButton " + lSkuId, lShop);
				lSku.vUpgradeControlScript = lControl;
				lSku.vSkuId = lSkuId;
				lSku.vSkuDcId = (lSkuId == 0) ? -1 : cSkuCount + lSkuId - 1;
				lSku.vCountLabel = SceneKit.MakeLabel("Sku " + lSkuId + " Count", lSku.gameObject, "");
				lSku.vCashLabel = SceneKit.MakeLabel("Sku " + lSkuId + " Price", lSku.gameObject, "");
				lSku.vCouponObject = SceneKit.MakeSprite("Sku " + lSkuId + " Coupon Mark", lSku.gameObject, "Coupon").gameObject;
				lSku.vBuyMejooBackButton = lShopBack;
				lSkuButtons[lSkuId] = lSku;
			}

			CouponButton lCoupon = SceneKit.MakeButton<CouponButton>("CouponButton", lShop);
			lCoupon.vSkuButtons = lSkuButtons;
			lCoupon.vBackgroundSprite = SceneKit.MakeSprite("Coupon Background", lCoupon.gameObject, sCouponStateSpriteNames[0]);
			lCoupon.vCouponStateSpriteNames = sCouponStateSpriteNames;
			lCoupon.vCouponLabel = SceneKit.MakeLabel("Coupon Label", lCoupon.gameObject, "Coupon");
			lShop.SetActive(false);

			if (pFadingPanel == null)
			{
				lPanel.SetActive(false);
			}
			pUpgradeControlScript = lControl;
			pUpgradeBackButton = lBack;
			return lPanel;
		}

		public static void BuildEnding()
		{
			PlayDataScript lPlayData = SceneKit.MakePlayDataScript();
			SceneKit.MakeBGM(null);
			GameObject lUIRoot = SceneKit.MakeUIRoot();

			EndingControlScript lControl = SceneKit.Make("Ending Control").AddComponent<EndingControlScript>();
			lControl.paramPlayDataScript = lPlayData;
			lControl.paramBGM = SceneKit.Clip("Ending");
			lControl.openingPanels = _MakePages("Ending", lUIRoot, cEndingPageCount);

			// the white-out carried over from Play's last frame, faded away
			GameObject lOverlap = SceneKit.Make("Overlap Panel", lUIRoot);
			lControl.paramOverlapPanel = lOverlap.AddComponent<UIPanel>();
			SceneKit.MakeSprite("Overlap Sprite", lOverlap, "White");

			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);

			EndingLabel lLabel = SceneKit.MakeButton<EndingLabel>("EndingLabel", lUIRoot);
			lLabel.paramEndingControlScript = lControl;
			lLabel.paramFadingPanel = lFadingPanel;
			lLabel.gameObject.AddComponent<UILabel>().text = "Touch";

			// "Next" on every page but the last, which reads "The End"
			EndingButton lButton = SceneKit.MakeButton<EndingButton>("EndingButton", lUIRoot);
			lButton.paramEndingControlScript = lControl;
			lButton.paramFadingPanel = lFadingPanel;
			lControl.paramPanelNextLabel = SceneKit.MakeLabel("Next Label", lButton.gameObject, "Next");
			lControl.paramPanelLastLabel = SceneKit.MakeLabel("Last Label", lButton.gameObject, "The End");
		}

		// a stat row: the button with the "Gauges" ("Gauge 0".."Gauge 9") and "Mejoo Needed"/"Label" it finds beside it
		private static T _MakeLevelUpButton<T>(string pRowName, string pButtonName, GameObject pParent, UpgradeControlScript pControl) where T : LevelUpButton
		{
			GameObject lRow = SceneKit.Make(pRowName, pParent);
			GameObject lGauges = SceneKit.Make(LevelUpButton.cGaugeRootName, lRow);
			for (int i = 0; i < LevelUpButton.cGaugeCount; i++)
			{
				SceneKit.MakeSprite(LevelUpButton.cGaugeName + " " + i, lGauges, LevelUpButton.cGaugeOffSprite);
			}
			SceneKit.MakeLabel(LevelUpButton.cMejooNeededLabelName, SceneKit.Make(LevelUpButton.cMejooNeededRootName, lRow), "");
			T lButton = SceneKit.MakeButton<T>(pButtonName, lRow);
			lButton.upgradeControlScript = pControl;
			SceneKit.MakeLabel(pRowName + " Label", lButton.gameObject, pRowName);
			return lButton;
		}

		// story pages: a panel each, with its picture ("Opening 1"...)
		private static UIPanel[] _MakePages(string pName, GameObject pParent, int pCount)
		{
			UIPanel[] lPages = new UIPanel[pCount];
			for (int i = 0; i < pCount; i++)
			{
				GameObject lPage = SceneKit.Make(pName + " Page " + (i + 1), pParent);
				lPages[i] = lPage.AddComponent<UIPanel>();
				SceneKit.MakeSprite(pName + " Picture " + (i + 1), lPage, pName + " " + (i + 1));
			}
			return lPages;
		}

		// the days of the wave table, counted as PlayDataScript counts them: each enabled bCanLevelUp row starts param2 days
		private static int _CountDays()
		{
			TextAsset lTable = (TextAsset)Resources.Load(SceneKit.cPlayWavePathTable, typeof(TextAsset));
			XmlDocument lDocument = new XmlDocument();
			lDocument.LoadXml(lTable.text);
			int lDayCount = 0;
			foreach (XmlElement lWave in lDocument.DocumentElement.SelectNodes("//PlayWave"))
			{
				if (lWave.GetAttribute("bOn").Length > 0 && lWave.GetAttribute("szPath").Length > 0 && lWave.GetAttribute("bCanLevelUp").Length > 0)
				{
					string lRepeat = lWave.GetAttribute("param2");
					lDayCount += (lRepeat.Length > 0) ? int.Parse(lRepeat) : 1;
				}
			}
			return lDayCount;
		}

		// a day button with its day's face ("?" = day 0)
		private static DayButton _MakeDayButton(string pName, GameObject pParent, string pDayText, StageSelectControlScript pControl, FadingPanel pFadingPanel)
		{
			DayButton lButton = SceneKit.MakeButton<DayButton>(pName, pParent);
			lButton.paramStageSelectControlScript = pControl;
			lButton.paramFadingPanel = pFadingPanel;
			lButton.vDayLabel = SceneKit.MakeDayFace(lButton.gameObject, pName + " Label", pDayText);
			return lButton;
		}
	}
}
