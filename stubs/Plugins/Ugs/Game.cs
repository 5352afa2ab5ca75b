// Stand-in for the game service SDK's games API (Ugs.Game and its leaderboard types): scores and achievements of the local player kept by GameServiceStore; loads answer on a later frame; "show" screens are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ugs
{
	public class Game
	{
		static readonly Dictionary<string, Leaderboard> sLeaderboards = new Dictionary<string, Leaderboard>();

		public static event Action OnLeaderboardsLoaded;
		public static event Action OnLeaderboardsLoadingFailed;
		public static event Action<Leaderboard> OnLeaderboardScoresLoaded;
		public static event Action OnLeaderboardScoresLoadingFailed;

		// the boards that have a score
		public static IEnumerable<Leaderboard> Leaderboards
		{
			get
			{
				List<Leaderboard> lBoards = new List<Leaderboard>();
				foreach (string lId in GameServiceStore.LoadScores().Keys) lBoards.Add(GetLeaderboard(lId));
				return lBoards;
			}
		}

		// one OnLeaderboardScoresLoaded (or ...LoadingFailed when signed out) on a later frame; the local
		// player is the only one, so the list is his best score at rank 1, or empty
		public static void LoadScores(string pLeaderboardId, LeaderboardSpan pSpan, LeaderboardCollection pCollection, LeaderboardSeed pSeed, int pMaxResults = 25)
		{
			bool lIsConnected = Client.IsConnected;
			ServiceRunner.Later(delegate
			{
				if (!lIsConnected)
				{
					if (OnLeaderboardScoresLoadingFailed != null) OnLeaderboardScoresLoadingFailed();
					return;
				}
				List<LeaderboardScore> lScores = new List<LeaderboardScore>();
				long lScore;
				if (GameServiceStore.LoadScores().TryGetValue(pLeaderboardId, out lScore))
				{
					lScores.Add(new LeaderboardScore(Player.sLocal, 1, lScore));
				}
				Leaderboard lBoard = GetLeaderboard(pLeaderboardId);
				lBoard.Data = new LeaderboardData(pSpan, pCollection, lScores);
				if (OnLeaderboardScoresLoaded != null) OnLeaderboardScoresLoaded(lBoard);
			});
		}

		public static void SubmitScore(string pLeaderboardId, long pScore)
		{
			if (!Client.IsConnected) return;
			GameServiceStore.SubmitScore(pLeaderboardId, pScore);
		}

		// the native unlock pop-up is a log line
		public static void UnlockAchievement(string pId)
		{
			if (!Client.IsConnected) return;
			if (GameServiceStore.UnlockAchievement(pId)) Debug.Log("[Ugs] Achievement unlocked: " + pId);
		}

		public static void ShowAchievements()
		{
			if (!Client.IsConnected)
			{
				Debug.Log("[Ugs] Achievements screen: not signed in");
				return;
			}
			List<string> lIds = GameServiceStore.LoadAchievements();
			Debug.Log("[Ugs] Achievements screen: " + lIds.Count + " unlocked");
			foreach (string lId in lIds) Debug.Log("[Ugs]   " + lId);
		}

		public static void ShowLeaderboards()
		{
			if (!Client.IsConnected)
			{
				Debug.Log("[Ugs] Leaderboards screen: not signed in");
				return;
			}
			Dictionary<string, long> lScores = GameServiceStore.LoadScores();
			Debug.Log("[Ugs] Leaderboards screen: " + lScores.Count + " with scores");
			foreach (KeyValuePair<string, long> lScore in lScores) Debug.Log("[Ugs]   " + lScore.Key + ": " + lScore.Value);
		}

		public static void ShowLeaderboard(string pLeaderboardId)
		{
			if (!Client.IsConnected)
			{
				Debug.Log("[Ugs] Leaderboard screen " + pLeaderboardId + ": not signed in");
				return;
			}
			long lScore;
			bool lHasScore = GameServiceStore.LoadScores().TryGetValue(pLeaderboardId, out lScore);
			Debug.Log("[Ugs] Leaderboard screen " + pLeaderboardId + ": " + (lHasScore ? "1. " + Player.sLocal.DisplayName + " - " + lScore : "no scores"));
		}

		static Leaderboard GetLeaderboard(string pId)
		{
			Leaderboard lBoard;
			if (!sLeaderboards.TryGetValue(pId, out lBoard))
			{
				lBoard = new Leaderboard(pId);
				sLeaderboards[pId] = lBoard;
			}
			return lBoard;
		}

		internal static void Reset()
		{
			sLeaderboards.Clear();
			OnLeaderboardsLoaded = null;
			OnLeaderboardsLoadingFailed = null;
			OnLeaderboardScoresLoaded = null;
			OnLeaderboardScoresLoadingFailed = null;
		}
	}

	public class Leaderboard
	{
		public string Id { get; private set; }
		public string DisplayName { get; private set; }
		// the last scores loaded
		public LeaderboardData Data { get; internal set; }

		internal Leaderboard(string pId)
		{
			Id = pId;
			DisplayName = pId;
		}

		public override string ToString() { return "Leaderboard(" + Id + ")"; }
	}

	public class LeaderboardData
	{
		public LeaderboardSpan Span { get; private set; }
		public LeaderboardCollection Collection { get; private set; }
		public IList<LeaderboardScore> Scores { get; private set; }

		internal LeaderboardData(LeaderboardSpan pSpan, LeaderboardCollection pCollection, IList<LeaderboardScore> pScores)
		{
			Span = pSpan;
			Collection = pCollection;
			Scores = pScores;
		}
	}

	public class LeaderboardScore
	{
		public Player ScoreHolder { get; private set; }
		public string ScoreHolderName { get { return ScoreHolder.DisplayName; } }
		public string ScoreHolderIconImageUri { get { return ScoreHolder.IconImageUri; } }
		public long Rank { get; private set; }
		public long Score { get; private set; }

		internal LeaderboardScore(Player pScoreHolder, long pRank, long pScore)
		{
			ScoreHolder = pScoreHolder;
			Rank = pRank;
			Score = pScore;
		}
	}

	public class Player
	{
		// the signed-in player of this device, the only one there is
		internal static readonly Player sLocal = new Player("local", "Local Player", "content://ugs.local/players/local/icon.png");

		public string PlayerId { get; private set; }
		public string DisplayName { get; private set; }
		public string IconImageUri { get; private set; }

		Player(string pPlayerId, string pDisplayName, string pIconImageUri)
		{
			PlayerId = pPlayerId;
			DisplayName = pDisplayName;
			IconImageUri = pIconImageUri;
		}

		public override string ToString() { return "Player(" + PlayerId + ", " + DisplayName + ")"; }
	}
}
