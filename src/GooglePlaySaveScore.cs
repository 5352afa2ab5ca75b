/*
 * Button handler that reports a score growing by 10 on each click.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GooglePlaySaveScore : MonoBehaviour {
    private int mScore = 100;

    /// <summary>Handles the button click.</summary>
    private void OnClick() {
        // The first click reports 110.
        mScore += 10;
        PlayData.sInstance.aGooglePlayObject.ReportScore("LEADERBOARD_ID_PLACEHOLDER", mScore);
    }
}
