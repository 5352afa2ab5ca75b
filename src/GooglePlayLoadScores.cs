using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GooglePlayLoadScores : MonoBehaviour {
    /// <summary>Handles the button click.</summary>
    private void OnClick() {
    }
}
