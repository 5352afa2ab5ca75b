/*
 * Opens the Ugs screen listing all leaderboards on click.
 */
using UnityEngine;

public class LeaderboardsButton : MonoBehaviour
{

	void Start()
	{
	}

	public void OnClick()
	{
		Ugs.Game.ShowLeaderboards();
	}
}
