// Stand-in for the editor's scene building: small helpers the scene builders use to place objects, widgets and prefabs.
using UnityEngine;

namespace Player
{
	public static class SceneKit
	{
		// the plug-in wrapper prefabs, made once and shared by every scene's PlayDataScript
		private static IFacebookObject sFacebookPrefab;
		private static GooglePlayUgs sUgsPrefab;
		private static GoogleIABObject sIABPrefab;
		private static GooglePlayObject sPlayGamesPrefab;

		public const string cPlayWavePathTable = "PlayWave/PlayWaveTable";

		// a scene object, under pParent when given (at the parent's origin, as the editor adds a child)
		public static GameObject Make(string pName, GameObject pParent = null)
		{
			GameObject lObject = new GameObject(pName);
			if (pParent != null)
			{
				lObject.transform.parent = pParent.transform;
				lObject.transform.localPosition = Vector3.zero;
				lObject.transform.localRotation = Quaternion.identity;
			}
			return lObject;
		}

		// a scene object at a position (world position when it has no parent)
		public static GameObject Make(string pName, GameObject pParent, Vector3 pPosition)
		{
			GameObject lObject = Make(pName, pParent);
			lObject.transform.localPosition = pPosition;
			return lObject;
		}

		// the NGUI root: NGUI draws it with its own camera, so it is set far from the slope where its
		// button colliders never meet the balls nor the main camera's touch rays
		public static GameObject MakeUIRoot()
		{
			return Make("UI Root", null, new Vector3(0f, 1000f, 0f));
		}

		// an asset object outside the scene; Instantiate copies it
		public static GameObject Prefab(string pName)
		{
			return Host.CreatePrefab(pName);
		}

		public static UILabel MakeLabel(string pName, GameObject pParent, string pText)
		{
			UILabel lLabel = Make(pName, pParent).AddComponent<UILabel>();
			lLabel.text = pText;
			return lLabel;
		}

		public static UISprite MakeSprite(string pName, GameObject pParent, string pSpriteName)
		{
			UISprite lSprite = Make(pName, pParent).AddComponent<UISprite>();
			lSprite.spriteName = pSpriteName;
			return lSprite;
		}

		// an NGUI button: the script T on an object with a BoxCollider and a UIButton
		public static T MakeButton<T>(string pName, GameObject pParent) where T : Component
		{
			GameObject lObject = Make(pName, pParent);
			lObject.AddComponent<BoxCollider>();
			lObject.AddComponent<UIButton>();
			return lObject.AddComponent<T>();
		}

		// the loading overlay: UIPanel, "Background Sprite" child, loading sprite
		public static FadingPanel MakeFadingPanel(GameObject pParent)
		{
			GameObject lObject = Make("FadingPanel", pParent);
			lObject.AddComponent<UIPanel>();
			MakeSprite("Background Sprite", lObject, "Background");
			UISprite lLoadingSprite = MakeSprite("Loading Sprite", lObject, "Loading");
			FadingPanel lFadingPanel = lObject.AddComponent<FadingPanel>();
			lFadingPanel.loadingSprite = lLoadingSprite;
			lFadingPanel.tooltipObjects = new GameObject[0];
			return lFadingPanel;
		}

		// the PlayDataScript every scene holds; the first one builds the kept "PlayData(Loaded)"
		public static PlayDataScript MakePlayDataScript()
		{
			if (sFacebookPrefab == null)
			{
				sFacebookPrefab = Prefab("FacebookObjectEx").AddComponent<FacebookObjectEx>();
			}
			if (sUgsPrefab == null)
			{
				sUgsPrefab = Prefab("GooglePlayUgs").AddComponent<GooglePlayUgs>();
			}
			if (sIABPrefab == null)
			{
				sIABPrefab = Prefab("GoogleIABObject").AddComponent<GoogleIABObject>();
				// mejoo per SKU and its price in KRW
				sIABPrefab.vSkuCounts = new int[] { 10, 30, 60, 130, 300, 30, 60, 130, 300 };
				sIABPrefab.vSkuPrices = new int[] { 1000, 3000, 5000, 10000, 20000, 2000, 4000, 8000, 16000 };
			}
			if (sPlayGamesPrefab == null)
			{
				// its own log panel, set in the inspector: its callbacks log through it
				GameObject lPrefab = Prefab("GooglePlayObject");
				sPlayGamesPrefab = lPrefab.AddComponent<GooglePlayObject>();
				sPlayGamesPrefab.vLogPanel = lPrefab.AddComponent<LogPanel>();
			}
			PlayDataScript lScript = Make("PlayData").AddComponent<PlayDataScript>();
			lScript.paramIFacebookObjectPrefab = sFacebookPrefab;
			lScript.paramGooglePlayUgsPrefab = sUgsPrefab;
			lScript.paramGoogleIABObjectPrefab = sIABPrefab;
			lScript.paramGooglePlayObjectPrefab = sPlayGamesPrefab;
			lScript.paramPlayWavePathTable = cPlayWavePathTable;
			lScript.paramSubWavePathTable = new string[] { "PlayWave/SubWave" };
			lScript.paramBonusItemComboCountTable = new int[] { 3, 6 };
			return lScript;
		}

		public static AudioClip Clip(string pName)
		{
			AudioClip lClip = new AudioClip();
			lClip.name = pName;
			return lClip;
		}

		// the scene's music: BGMScript with an AudioSource that plays its clip on awake (null: no clip of its own)
		public static BGMScript MakeBGM(string pClipName)
		{
			GameObject lObject = Make("BGM");
			AudioSource lSource = lObject.AddComponent<AudioSource>();
			if (pClipName != null)
			{
				lSource.clip = Clip(pClipName);
				lSource.playOnAwake = true;
				lSource.loop = true;
			}
			else
			{
				lSource.playOnAwake = false;
			}
			return lObject.AddComponent<BGMScript>();
		}

		// a dialog: an inactive object with an AudioSource and its clip
		public static GameObject MakeDialog(string pName, GameObject pParent)
		{
			GameObject lObject = Make(pName, pParent);
			lObject.AddComponent<AudioSource>().clip = Clip(pName + " Sound");
			lObject.SetActive(false);
			return lObject;
		}

		// a renderer with its own blank material
		public static Renderer AddRenderer(GameObject pObject)
		{
			Renderer lRenderer = pObject.AddComponent<Renderer>();
			lRenderer.sharedMaterial = new Material();
			return lRenderer;
		}

		// the Google+ sign-in button with its sign-in and sign-out sprites and its result label
		public static GooglePlusButton MakeGooglePlusButton(GameObject pParent)
		{
			GooglePlusButton lButton = MakeButton<GooglePlusButton>("GooglePlusButton", pParent);
			lButton.vSignInSprite = MakeSprite("Sign In Sprite", lButton.gameObject, "Google+ Sign In");
			lButton.vSignOutSprite = MakeSprite("Sign Out Sprite", lButton.gameObject, "Google+ Sign Out");
			lButton.vResultLabel = MakeLabel("Result Label", lButton.gameObject, "");
			return lButton;
		}

		// a day's face as DayResult reads it: "Background", "Star 1..3" and the label of its day number
		public static UILabel MakeDayFace(GameObject pObject, string pLabelName, string pDayText)
		{
			MakeSprite("Background", pObject, DayResult.cDayButtonName);
			for (int i = 0; i < DayResult.cStarSlotCount; i++)
			{
				MakeSprite(DayResult.sStarSlotNames[i], pObject, DayResult.cStarOffSpriteName);
			}
			return MakeLabel(pLabelName, pObject, pDayText);
		}

		// the day's board: four friend slots, the sign-in button when signed out, the native-board button when signed in
		public static LeaderBoard MakeLeaderBoard(GameObject pParent, Collider[] pDisableColliders)
		{
			GameObject lObject = Make("LeaderBoard", pParent);
			LeaderBoard lBoard = lObject.AddComponent<LeaderBoard>();
			lBoard.vRealTimeObject = lObject.AddComponent<RealTimeObject>();
			lBoard.vDisalbeColliders = pDisableColliders;
			int lCount = GooglePlayUgs.cFriendLeaderBoardCount;
			lBoard.vFriendRankLabels = new UILabel[lCount];
			lBoard.vFriendIconSprites = new UISprite[lCount];
			lBoard.vFriendFrameSprites = new UISprite[lCount];
			lBoard.vFriendPictureRenderers = new Renderer[lCount];
			lBoard.vFriendNameLabels = new UILabel[lCount];
			lBoard.vFriendScoreLabels = new UILabel[lCount];
			for (int i = 0; i < lCount; i++)
			{
				// slot 0 is the weekly top and keeps this rank text
				GameObject lSlot = Make("Friend " + (i + 1), lObject);
				lBoard.vFriendRankLabels[i] = MakeLabel("Rank " + (i + 1), lSlot, (i == 0) ? "Weekly\nTop" : "");
				lBoard.vFriendIconSprites[i] = MakeSprite("Icon " + (i + 1), lSlot, "Friend Icon");
				lBoard.vFriendFrameSprites[i] = MakeSprite("Frame " + (i + 1), lSlot, "Picture Frame");
				lBoard.vFriendPictureRenderers[i] = AddRenderer(Make("Picture " + (i + 1), lSlot));
				lBoard.vFriendNameLabels[i] = MakeLabel("Name " + (i + 1), lSlot, "");
				lBoard.vFriendScoreLabels[i] = MakeLabel("Score " + (i + 1), lSlot, "");
			}
			lBoard.vWaitingSprite = MakeSprite("Waiting Sprite", lObject, "Waiting");

			// sign-in only: it hides itself once signed in
			GooglePlusButton lGooglePlus = MakeGooglePlusButton(lObject);
			lGooglePlus.vIsShowSignOut = false;
			lGooglePlus.vSignOutSprite.gameObject.SetActive(false);
			lBoard.vGooglePlusButton = lGooglePlus;

			GooglePlayUgsShowLeaderBoard lShow = MakeButton<GooglePlayUgsShowLeaderBoard>("GooglePlayUgsShowLeaderBoard", lObject);
			lShow.vLeaderBoard = lBoard;
			MakeLabel("Leaderboard Label", lShow.gameObject, "Leaderboard");
			lBoard.vGooglePlayUgsShowLeaderBoard = lShow;
			return lBoard;
		}
	}
}
