/*
 * Wraps the Google Play Games social platform for the rest of the game: Awake activates it as
 * Social.Active, Login toggles sign-in and sign-out, and the report, load and show methods pass
 * requests on to Social only while the local user is authenticated. Every asynchronous result
 * comes back through a private _On callback that writes a line to the LogPanel in vLogPanel, so
 * that panel must be assigned before any request completes. A successful login also starts loading
 * friends, achievements and achievement descriptions.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GooglePlayObject : MonoBehaviour {
    public LogPanel vLogPanel;

    /// <summary>
    /// Property form of vLogPanel; reading or writing it uses the same public field.
    /// </summary>
    public LogPanel aLogPanel {
        set {
            vLogPanel = value;
        }
        get {
            return vLogPanel;
        }
    }
    
    /// <summary>
    /// Runs on Awake so the platform is active before any button calls Login; SignOut and
    /// ShowLeaderboardUI cast Social.Active to PlayGamesPlatform and rely on this.
    /// </summary>
    private void Awake() {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }
    
    ///<summary>Logins to GooglePlayServices</summary>
    public void Login() {
        // Acts as a toggle: an unauthenticated user is asked to sign in, while an authenticated
        // one is signed out.
        if (!Social.localUser.authenticated) {
            Social.localUser.Authenticate(_OnLogin);
        } else {
            // logout
            ((PlayGamesPlatform)Social.Active).SignOut();
        }
    }
    
    ///<summary>Reports the achievement progress.</summary>
    public void ReportProgress(string achievementId, System.Double progress) {
        // When not signed in, the request is dropped without a log entry, since no callback runs.
        if (Social.localUser.authenticated) {
            Social.ReportProgress(achievementId, progress, _OnReportProgress);
        }
    }
    
    ///<summary>Opens achievements UI</summary>
    public void ShowAchievements() {
        if (Social.localUser.authenticated) {
            Social.ShowAchievementsUI();
        }
    }
    
    ///<summary>Report the score</summary>
    public void ReportScore(string leaderboardId, System.Int64 score) {
        if (Social.localUser.authenticated) {
            // Social.ReportScore takes the score first and the leaderboard id second, the reverse
            // of this method's parameters.
            Social.ReportScore(score, leaderboardId, _OnReportScore);
        }
    }

    public void LoadScores(string leaderboardId) {
        if (Social.localUser.authenticated) {
            Social.LoadScores(leaderboardId, _OnLoadScores);
        }
    }

    ///<summary>Shows a leaderboard</summary>
    public void ShowLeaderboard() {
        if (Social.localUser.authenticated) {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
        }
    }

    ///<summary>Callback when login returns</summary>
    private void _OnLogin(bool success) {
        vLogPanel.AddLog("*** _OnLogin: success = " + success);
        
        if (success) {
            Social.localUser.LoadFriends(_OnLoadFriends);
            Social.LoadAchievements(_OnLoadAchievements);
            Social.LoadAchievementDescriptions(_OnLoadAchievementDescriptions);
        }
    }
    
    private void _OnLoadFriends(bool success) {
        vLogPanel.AddLog("*** _OnLoadFriends: success = " + success);
        foreach (IUserProfile profile in Social.localUser.friends)
            vLogPanel.AddLog("*   friend = " + profile);
    }
    
    ///<summary>Callback when achievements loaded</summary>
    private void _OnLoadAchievements(IAchievement[] achievements) {
        vLogPanel.AddLog("*** _OnLoadAchievements");
        foreach (IAchievement ach in achievements)
            vLogPanel.AddLog("*   achievement = " + ach);
    }

    ///<summary>Callback when achievement descriptions are loaded.</summary>
    private void _OnLoadAchievementDescriptions(IAchievementDescription[] achievementDescriptions) {
        vLogPanel.AddLog("*** _OnLoadAchievementDescriptions");
        foreach (IAchievementDescription ach in achievementDescriptions)
            vLogPanel.AddLog("*   achievementDescription = " + ach);
    }
    
    private void _OnReportProgress(bool success) {
        vLogPanel.AddLog("*** _OnReportProgress: success = " + success);
    }
    
    private void _OnReportScore(bool success) {
        vLogPanel.AddLog("*** _OnReportScore: success = " + success);
    }
    
    private void _OnLoadScores(IScore[] scores) {
        vLogPanel.AddLog("*** _OnLoadScores: scores.Length = " + scores.Length);

        foreach (IScore s in scores) {
            vLogPanel.AddLog("*   value= " + s.formattedValue +
                            " rank=" + s.rank + " userID=" + s.userID);
        }
    }
}
