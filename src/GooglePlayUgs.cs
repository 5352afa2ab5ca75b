/*
 * Wraps the Ugs client and game services for sign-in, sign-out, leaderboard and high-score
 * loading, score submission and achievement unlocks. Start configures Ugs and hooks the connection
 * and leaderboard events once; login, logout and the two loads report back through one stored
 * delegate per kind, called from those event handlers. A leaderboard load runs in two steps: a
 * public weekly top query fills slot 0 of mFriendLeaderboardScores, then, unless a high score was
 * asked for, a social player-centered query fills slots 1 to 3. LoadLeaderBoard and LoadHighScore
 * share mLeaderBoardId and the slot array, so a later request replaces the earlier one's id and
 * delegates.
 */
using UnityEngine;

public class GooglePlayUgs : MonoBehaviour
{
	public const int cFriendLeaderBoardCount = 4;

	public LogPanel vLogPanel;
	public Material UriMaterial;


	private OnLoginDelegate mOnLoginDelegate;
	private OnLogoutDelegate mOnLogoutDelegate;
	private OnLoadLeaderBoardDelegate mOnLoadLeaderBoardDelegate;
	private OnLoadHighScoreDelegate mOnLoadHighScoreDelegate;
	private string mConnectionLog = string.Empty;
	private string mLeaderBoardId;
	/// <summary>
	/// Slot 0 holds the top public score; slots 1 to 3 hold the social entries before, at and after
	/// the middle of the player-centered page. A null slot 0 marks the first step of a load as
	/// pending.
	/// </summary>
	private Ugs.LeaderboardScore[] mFriendLeaderboardScores;
	/// <summary>
	/// One flag per achievement, indexed by the PlayData.Achievement value, so each achievement is
	/// sent to Ugs at most once while this component lives.
	/// </summary>
	private bool[] mIsAchievementSubmitted;

	public delegate void OnLoginDelegate(bool pIsSuccess);
	public delegate void OnLogoutDelegate(bool pIsSuccess);
	public delegate void OnLoadLeaderBoardDelegate(bool pIsSuccess);
	public delegate void OnLoadHighScoreDelegate(int pScore);


	public LogPanel aLogPanel
	{
		get { return vLogPanel; }
		set { vLogPanel = value; }
	}

	public bool aIsLogin
	{
		get { return Ugs.Client.IsConnected; }
	}
	public Ugs.LeaderboardScore[] aFriendLeaderboardScores
	{
		get { return mFriendLeaderboardScores; }
	}


	void Awake()
	{
	}

	void Start()
	{
		AddLog("Start() - " + this);

		Ugs.Config.AppStateEnabled = false;
		Ugs.Config.GamesEnabled = true;

		mFriendLeaderboardScores = new Ugs.LeaderboardScore[cFriendLeaderBoardCount];

		mIsAchievementSubmitted = new bool[PlayData.cAchievementCount];
		for (int ai = 0; ai < PlayData.cAchievementCount; ai++)
		{
			mIsAchievementSubmitted[ai] = false;
		}

		_InitConnectionCallbacks();
	}

	void Update()
	{
		// Besides the OnConnected handler, a pending login delegate also fires once the client
		// reports connected; clearing it keeps it from running twice.
		if (mOnLoginDelegate != null  &&  Ugs.Client.IsConnected == true)
		{
			mOnLoginDelegate(true);
			mOnLoginDelegate = null;
		}
	}

	public void AddLog(string pLog)
	{
		if (vLogPanel != null)
		{
			vLogPanel.AddLog(pLog);
		}
	}

	public void Login(OnLoginDelegate pOnLoginDelegate)
	{
		AddLog("Login() pOnLoginDelegate=" + pOnLoginDelegate);

		// Being already connected is reported to the caller as false and no sign-in starts.
		if (Ugs.Client.IsConnected == true)
		{
			if (pOnLoginDelegate != null)
				pOnLoginDelegate(false);
			return;
		}

		mOnLoginDelegate = pOnLoginDelegate;

		Ugs.Client.SignIn();
	}

	public void Logout(OnLogoutDelegate pOnLogoutDelegate)
	{
		if (Ugs.Client.IsConnected == false)
		{
			if (pOnLogoutDelegate != null)
				pOnLogoutDelegate(false);
			return;
		}

		mOnLogoutDelegate = pOnLogoutDelegate;

		Ugs.Client.SignOut();
	}

	public void LoadLeaderBoard(string pLeaderBoardId, OnLoadLeaderBoardDelegate pOnLoadLeaderBoardDelegate)
	{
		if (Ugs.Client.IsConnected == false)
		{
			if (pOnLoadLeaderBoardDelegate != null)
				pOnLoadLeaderBoardDelegate(false);
			return;
		}

		mLeaderBoardId = pLeaderBoardId;
		mOnLoadLeaderBoardDelegate = pOnLoadLeaderBoardDelegate;
		// Clearing the high-score delegate makes the scores handler chain the social query after
		// the public one.
		mOnLoadHighScoreDelegate = null;
		// Every slot is cleared so slot 0 marks the first step and no social entries from an
		// earlier load remain.
		for (int i = 0; i < mFriendLeaderboardScores.Length; i++)
		{
			mFriendLeaderboardScores[i] = null;
		}

		Ugs.Game.LoadScores(pLeaderBoardId.Trim(), Ugs.LeaderboardSpan.Weekly, Ugs.LeaderboardCollection.Public, Ugs.LeaderboardSeed.Top, 25);
	}

	public void LoadHighScore(string pLeaderBoardId, OnLoadHighScoreDelegate pOnLoadHighScoreDelegate)
	{
		if (Ugs.Client.IsConnected == false)
		{
			if (pOnLoadHighScoreDelegate != null)
				pOnLoadHighScoreDelegate(-1);
			return;
		}

		mLeaderBoardId = pLeaderBoardId;
		mOnLoadLeaderBoardDelegate = null;
		mOnLoadHighScoreDelegate = pOnLoadHighScoreDelegate;
		// Only slot 0 is reset; with a high-score delegate set the handler stops after the public
		// query.
		mFriendLeaderboardScores[0] = null;

		Ugs.Game.LoadScores(pLeaderBoardId.Trim(), Ugs.LeaderboardSpan.Weekly, Ugs.LeaderboardCollection.Public, Ugs.LeaderboardSeed.Top, 25);
	}

	public void SubmitScore(string pScoreLeaderboardId, int pScore)
	{
		if (Ugs.Client.IsConnected == false)
			return;

		AddLog("Submitting score: " + pScore);

		Ugs.Game.SubmitScore(pScoreLeaderboardId.Trim(), pScore);
	}

	public void ShowLeaderBoard(string pScoreLeaderboardId)
	{
		Ugs.Game.ShowLeaderboard(pScoreLeaderboardId.Trim());
	}

	public void SubmitAchievement(PlayData.Achievement pAchievement)
	{
		// The enum value indexes both the flag array and aAchievementIds, so both must follow the
		// enum's order.
		int lIndex = (int)pAchievement;
		if (mIsAchievementSubmitted[lIndex] == true)
			return;

		Ugs.Game.UnlockAchievement(PlayData.sInstance.aAchievementIds[lIndex]);

		// The flag is set after the unlock call whatever its outcome, so the unlock is not sent
		// again.
		mIsAchievementSubmitted[lIndex] = true;
	}

	void _InitConnectionCallbacks()
	{
		// Handlers are attached once from Start; the login and logout delegates are cleared after
		// firing so each runs once, while the load delegates stay set.
		Ugs.Client.OnConnected += delegate
		{
			AddLog("Connected to Google Play Games, mOnLoginDelegate=" + mOnLoginDelegate);
			if (mOnLoginDelegate != null)
			{
				mOnLoginDelegate(true);
				mOnLoginDelegate = null;
			}
		};

		Ugs.Client.OnConnectionFailed += delegate
		{
			Ugs.ConnectionResult result = Ugs.Client.ConnectionResult;
			mConnectionLog = string.Empty + result + " (" + result.ErrorCode() + ")";
			mConnectionLog += "\n" + Ugs.Client.ConnectionResult.Details();

			AddLog("Failed to connect to Google Play Games: " + mConnectionLog);

			if (mOnLoginDelegate != null)
			{
				mOnLoginDelegate(false);
				mOnLoginDelegate = null;
			}
		};

		Ugs.Client.OnDisconnected += delegate
		{
			AddLog("Disconnected from Google Play Games");
			if (mOnLogoutDelegate != null)
			{
				mOnLogoutDelegate(true);
				mOnLogoutDelegate = null;
			}
		};

		Ugs.Game.OnLeaderboardsLoaded += delegate()
		{
			AddLog("Leaderboards loaded:");
			foreach (Ugs.Leaderboard leaderboard in Ugs.Game.Leaderboards)
				AddLog("  " + leaderboard);
		};

		Ugs.Game.OnLeaderboardsLoadingFailed += delegate()
		{
			AddLog("[Warning] Leaderboards loading failed");
		};

		Ugs.Game.OnLeaderboardScoresLoaded += delegate(Ugs.Leaderboard leaderboard)
		{
			AddLog("Leaderboard Scores loaded for " + leaderboard.DisplayName + " [" + leaderboard.Data.Span + ", " + leaderboard.Data.Collection + "]");
			foreach (Ugs.LeaderboardScore score in leaderboard.Data.Scores)
				AddLog("  [" + score.Rank + "] " + score.ScoreHolderName + " - " + score.Score);

			// A null slot 0 means these scores answer the public top query.
			if (mFriendLeaderboardScores[0] == null)
			{
				if (leaderboard.Data.Scores.Count > 0)
				{
					mFriendLeaderboardScores[0] = leaderboard.Data.Scores[0];
					AddLog("mFriendLeaderboardScores[0].ScoreHolder=" + mFriendLeaderboardScores[0].ScoreHolder);
					AddLog("mFriendLeaderboardScores[0].ScoreHolderName=" + mFriendLeaderboardScores[0].ScoreHolderName);

					if (mOnLoadHighScoreDelegate != null)
					{
						mOnLoadHighScoreDelegate((int)mFriendLeaderboardScores[0].Score);
					}
					else
					{
						// Second step: the social page arrives in this same handler with slot 0
						// now set, so it takes the else branch.
						Ugs.Game.LoadScores(mLeaderBoardId.Trim(), Ugs.LeaderboardSpan.Weekly, Ugs.LeaderboardCollection.Social, Ugs.LeaderboardSeed.PlayerCentered, 25);
					}
				}
				else if (mOnLoadLeaderBoardDelegate != null)
				{
					// An empty public board ends a leaderboard load with success and all slots
					// null.
					mOnLoadLeaderBoardDelegate(true);
				}
				else if (mOnLoadHighScoreDelegate != null)
				{
					// An empty board gives a high score of -1, the same value used when not
					// connected or on failure.
					mOnLoadHighScoreDelegate(-1);
				}
			}
			else
			{
				// The middle entry is taken as the player; e.g. 5 social scores give index 2,
				// filling slots 1, 2 and 3 from entries 1, 2 and 3; with 1 score only slot 2 is
				// set, and with 0 none are.
				int lPlayerIndex = leaderboard.Data.Scores.Count / 2;
				AddLog("iPlayerIndex=" + lPlayerIndex);

				if (lPlayerIndex > 0)
				{
					mFriendLeaderboardScores[1] = leaderboard.Data.Scores[lPlayerIndex - 1];
				}

				if (lPlayerIndex < leaderboard.Data.Scores.Count)
				{
					mFriendLeaderboardScores[2] = leaderboard.Data.Scores[lPlayerIndex];
				}

				if (lPlayerIndex < leaderboard.Data.Scores.Count - 1)
				{
					mFriendLeaderboardScores[3] = leaderboard.Data.Scores[lPlayerIndex + 1];
				}

				if (mOnLoadLeaderBoardDelegate != null)
				{
					mOnLoadLeaderBoardDelegate(true);
				}
			}
		};

		Ugs.Game.OnLeaderboardScoresLoadingFailed += delegate
		{
			AddLog("[Warning] Leaderboard scores loading failed");
			// Each load method sets one of these delegates and clears the other.
			if (mOnLoadLeaderBoardDelegate != null)
			{
				mOnLoadLeaderBoardDelegate(false);
			}
			if (mOnLoadHighScoreDelegate != null)
			{
				mOnLoadHighScoreDelegate(-1);
			}
		};
	}
}
