/*
 * Button handler that signs in or out through the shared GooglePlayObject's Login toggle.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GooglePlayLogin : MonoBehaviour {
    /// <summary>Handles the button click.</summary>
    private void OnClick() {
        PlayData.sInstance.aGooglePlayObject.Login();
    }
}
