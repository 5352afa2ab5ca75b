/*
 * Button handler that opens the leaderboard UI, which GooglePlayObject shows only when signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GooglePlayShowLeaderBoard : MonoBehaviour {
    /// <summary>Handles the button click.</summary>
    private void OnClick() {
        PlayData.sInstance.aGooglePlayObject.ShowLeaderboard();
    }
}
