// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms: every call goes to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform sActive;

		// set by the platform's Activate; null until then
		public static ISocialPlatform Active { get { return sActive; } set { sActive = value; } }

		/// <summary>
		/// With no platform set, every member here fails on the null sActive, unlike Unity, whose
		/// Active falls back to a default platform.
		/// </summary>
		public static ILocalUser localUser { get { return sActive.localUser; } }

		public static void ReportProgress(string pAchievementId, double pProgress, Action<bool> pCallback)
		{
			sActive.ReportProgress(pAchievementId, pProgress, pCallback);
		}

		public static void ReportScore(long pScore, string pBoard, Action<bool> pCallback)
		{
			sActive.ReportScore(pScore, pBoard, pCallback);
		}

		public static void LoadScores(string pLeaderboardId, Action<IScore[]> pCallback)
		{
			sActive.LoadScores(pLeaderboardId, pCallback);
		}

		public static void LoadAchievements(Action<IAchievement[]> pCallback) { sActive.LoadAchievements(pCallback); }

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> pCallback)
		{
			sActive.LoadAchievementDescriptions(pCallback);
		}

		public static void ShowAchievementsUI() { sActive.ShowAchievementsUI(); }

		internal static void Reset() { sActive = null; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string pAchievementId, double pProgress, Action<bool> pCallback);
		void ReportScore(long pScore, string pBoard, Action<bool> pCallback);
		void LoadScores(string pLeaderboardId, Action<IScore[]> pCallback);
		void LoadAchievements(Action<IAchievement[]> pCallback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> pCallback);
		void ShowAchievementsUI();
	}

	// the callers only print these (ToString)
	public interface IUserProfile { }
	/// <summary>
	/// These interfaces are empty, unlike Unity's, which declare members such as id.
	/// </summary>
	public interface IAchievement { }
	public interface IAchievementDescription { }

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> pCallback);
		void LoadFriends(Action<bool> pCallback);
	}

	public interface IScore
	{
		string userID { get; }
		string formattedValue { get; }
		int rank { get; }
	}
}
