// Stand-in for the Play Games plug-in's Social platform: the local user authenticates on a later frame; scores and achievements are kept by GameServiceStore and returned by loads; "show" screens are printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		readonly LocalUser mLocalUser = new LocalUser();

		public static bool DebugLogEnabled { get; set; }

		public ILocalUser localUser { get { return mLocalUser; } }

		// makes the platform Social.Active (a new session unless it is active already)
		public static PlayGamesPlatform Activate()
		{
			if (!(Social.Active is PlayGamesPlatform)) Social.Active = new PlayGamesPlatform();
			return (PlayGamesPlatform)Social.Active;
		}

		public void SignOut()
		{
			mLocalUser.mAuthenticated = false;
			Log("signed out");
		}

		// progress 100 unlocks; nothing else is kept
		public void ReportProgress(string pAchievementId, double pProgress, Action<bool> pCallback)
		{
			if (pProgress >= 100.0 && GameServiceStore.UnlockAchievement(pAchievementId))
			{
				Debug.Log("[Play Games] Achievement unlocked: " + pAchievementId);
			}
			Answer(pCallback);
		}

		public void ReportScore(long pScore, string pBoard, Action<bool> pCallback)
		{
			GameServiceStore.SubmitScore(pBoard, pScore);
			Answer(pCallback);
		}

		public void LoadScores(string pLeaderboardId, Action<IScore[]> pCallback)
		{
			List<IScore> lScores = new List<IScore>();
			long lScore;
			if (GameServiceStore.LoadScores().TryGetValue(pLeaderboardId, out lScore))
			{
				lScores.Add(new Score(lScore));
			}
			ServiceRunner.Later(delegate { pCallback(lScores.ToArray()); });
		}

		public void LoadAchievements(Action<IAchievement[]> pCallback)
		{
			List<Achievement> lAchievements = LoadUnlocked();
			ServiceRunner.Later(delegate { pCallback(lAchievements.ToArray()); });
		}

		// only the unlocked achievements are known here
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> pCallback)
		{
			List<Achievement> lAchievements = LoadUnlocked();
			ServiceRunner.Later(delegate { pCallback(lAchievements.ToArray()); });
		}

		public void ShowAchievementsUI()
		{
			List<string> lIds = GameServiceStore.LoadAchievements();
			Debug.Log("[Play Games] Achievements screen: " + lIds.Count + " unlocked");
			foreach (string lId in lIds) Debug.Log("[Play Games]   " + lId);
		}

		public void ShowLeaderboardUI()
		{
			Dictionary<string, long> lScores = GameServiceStore.LoadScores();
			Debug.Log("[Play Games] Leaderboards screen: " + lScores.Count + " with scores");
			foreach (KeyValuePair<string, long> lScore in lScores) Debug.Log("[Play Games]   " + lScore.Key + ": " + lScore.Value);
		}

		List<Achievement> LoadUnlocked()
		{
			List<Achievement> lAchievements = new List<Achievement>();
			foreach (string lId in GameServiceStore.LoadAchievements()) lAchievements.Add(new Achievement(lId));
			return lAchievements;
		}

		/// <summary>
		/// Every report is answered true on a later frame, whether or not the user is signed in,
		/// while the real plug-in answers false when the user is not authenticated.
		/// </summary>
		static void Answer(Action<bool> pCallback)
		{
			ServiceRunner.Later(delegate { pCallback(true); });
		}

		internal static void Log(string pText)
		{
			if (DebugLogEnabled) Debug.Log("[Play Games] " + pText);
		}

		// the one player of this device
		class LocalUser : ILocalUser
		{
			internal bool mAuthenticated;

			public bool authenticated { get { return mAuthenticated; } }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }

			/// <summary>
			/// Sign-in always succeeds on a later frame and no sign-in screen is shown, whereas the
			/// real plug-in can pass false to the callback when sign-in fails or is cancelled.
			/// </summary>
			public void Authenticate(Action<bool> pCallback)
			{
				ServiceRunner.Later(delegate
				{
					mAuthenticated = true;
					Log("signed in as " + this);
					pCallback(true);
				});
			}

			public void LoadFriends(Action<bool> pCallback)
			{
				ServiceRunner.Later(delegate { pCallback(true); });
			}

			public override string ToString() { return "Local Player (local)"; }
		}

		class Score : IScore
		{
			readonly long mValue;

			public Score(long pValue) { mValue = pValue; }

			public string userID { get { return "local"; } }
			public string formattedValue { get { return mValue.ToString(); } }
			public int rank { get { return 1; } }
		}

		class Achievement : IAchievement, IAchievementDescription
		{
			readonly string mId;

			public Achievement(string pId) { mId = pId; }

			public override string ToString() { return mId + " (unlocked)"; }
		}
	}
}
