// Stand-in for the editor's saved Logo, Loading and Title scenes, built in code.
using UnityEngine;

namespace Player
{
	public static class TitleScenes
	{
		// build index 0: only the timer that loads Loading
		public static void BuildLogo()
		{
			SceneKit.Make("Logo").AddComponent<LoadLoading>();
		}

		// the loading screen; it also holds the first PlayDataScript, ObjectResourceScript and BGM, which are kept
		public static void BuildLoading()
		{
			SceneKit.Make("Loading Control").AddComponent<LoadingControlScript>();
			SceneKit.MakePlayDataScript();
			SlopeWorld.MakeObjectResourceScript();
			SceneKit.MakeBGM(null);

			GameObject lUIRoot = SceneKit.MakeUIRoot();
			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);
			// shown at once; LoadTitle then fades it in with a tip
			lFadingPanel.fadeOnStart = false;
			lFadingPanel.fadingState = FadingPanel.FadingState.FadeIn;
			SceneKit.Make("Load Title").AddComponent<LoadTitle>().paramFadingPanel = lFadingPanel;
		}

		public static void BuildTitle()
		{
			// first, so that when Title is the first scene its music is there for the Starts below
			SceneKit.MakeBGM(null);
			GameObject lGUIObject = SceneKit.Make("Title GUI");
			lGUIObject.AddComponent<AudioSource>();
			TitleGUIScript lGUI = lGUIObject.AddComponent<TitleGUIScript>();
			SlopeScript lSlope = SlopeWorld.Build(lGUI);

			TitleControlScript lControl = SceneKit.Make("Title Control").AddComponent<TitleControlScript>();
			lControl.paramSlopeScript = lSlope;
			lControl.paramPlayerDungUnitId = 0;
			lGUI.paramTitleControlScript = lControl;

			GameObject lUIRoot = SceneKit.MakeUIRoot();
			FadingPanel lFadingPanel = SceneKit.MakeFadingPanel(lUIRoot);
			lSlope.paramViewControlScript.paramFadingPanel = lFadingPanel;

			PlayButton lPlay = SceneKit.MakeButton<PlayButton>("PlayButton", lUIRoot);
			lPlay.paramTitleControlScript = lControl;
			lPlay.paramFadingPanel = lFadingPanel;
			SceneKit.MakeLabel("Play Label", lPlay.gameObject, "Play");

			OptionButton lOption = SceneKit.MakeButton<OptionButton>("OptionButton", lUIRoot);
			lOption.paramTitleControlScript = lControl;
			lOption.paramFadingPanel = lFadingPanel;
			SceneKit.MakeLabel("Option Label", lOption.gameObject, "Option");

			UpgradeButton lUpgrade = SceneKit.MakeButton<UpgradeButton>("UpgradeButton", lUIRoot);
			lUpgrade.gameObject.AddComponent<Animation>();
			lUpgrade.paramTitleControlScript = lControl;
			lUpgrade.paramFadingPanel = lFadingPanel;
			lUpgrade.paramMejooCountLabel = SceneKit.MakeLabel("Mejoo Count Label", lUpgrade.gameObject, "");

			// the quit dialog Escape toggles
			GameObject lDialog = SceneKit.MakeDialog("Quit Dialog", lUIRoot);
			SceneKit.MakeLabel("Quit Dialog Label", lDialog, "Quit the game?");
			SceneKit.MakeButton<ApplicationQuitYesButton>("ApplicationQuitYesButton", lDialog).dialogObject = lDialog;
			SceneKit.MakeButton<ApplicationQuitNoButton>("ApplicationQuitNoButton", lDialog).dialogObject = lDialog;
			lControl.dialogObject = lDialog;

			SceneKit.MakeButton<ExitButton>("ExitButton", lUIRoot);
			GameObject lVersion = SceneKit.Make("VersionLabel", lUIRoot);
			lVersion.AddComponent<VersionLabel>().vLabel = SceneKit.MakeLabel("Version Text", lVersion, "Ver 1.0");

			// the fold-out Google Play menu: sign-in toggle, then achievements and leaderboards
			GooglePlayButton lGooglePlay = SceneKit.MakeButton<GooglePlayButton>("GooglePlayButton", lUIRoot);
			lGooglePlay.vAchievementsButtonTransform = SceneKit.MakeButton<AchievementsButton>("AchievementsButton", lGooglePlay.gameObject).transform;
			lGooglePlay.vLeaderboardsButtonTransform = SceneKit.MakeButton<LeaderboardsButton>("LeaderboardsButton", lGooglePlay.gameObject).transform;
			// each button's icon
			lGooglePlay.gameObject.AddComponent<UISprite>().spriteName = "Google Play";
			lGooglePlay.vAchievementsButtonTransform.gameObject.AddComponent<UISprite>().spriteName = "Achievements";
			lGooglePlay.vLeaderboardsButtonTransform.gameObject.AddComponent<UISprite>().spriteName = "Leaderboards";
			lGooglePlay.vAchievementsButtonTransform.localPosition = new Vector3(0f, 80f, 0f);
			lGooglePlay.vLeaderboardsButtonTransform.localPosition = new Vector3(0f, 160f, 0f);

			SceneKit.MakeGooglePlusButton(lUIRoot).vGooglePlayButton = lGooglePlay;

			// the Play Games test buttons (through PlayData's GooglePlayObject): sign in/out, report a score, show the boards
			SceneKit.MakeLabel("Login Label", SceneKit.MakeButton<GooglePlayLogin>("GooglePlayLogin", lUIRoot).gameObject, "Play Games Login");
			SceneKit.MakeLabel("Save Score Label", SceneKit.MakeButton<GooglePlaySaveScore>("GooglePlaySaveScore", lUIRoot).gameObject, "Play Games Save Score");
			SceneKit.MakeLabel("Show LeaderBoard Label", SceneKit.MakeButton<GooglePlayShowLeaderBoard>("GooglePlayShowLeaderBoard", lUIRoot).gameObject, "Play Games Leaderboard");
		}
	}
}
