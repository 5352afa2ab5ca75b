/*
 * On click, opens the Ugs leaderboard for vLeaderBoard's day when signed in; otherwise signs in
 * and, on success, reloads vLeaderBoard for that day rather than opening the Ugs screen.
 */
using UnityEngine;

public class GooglePlayUgsShowLeaderBoard : MonoBehaviour
{
	public LeaderBoard vLeaderBoard;


	void Start()
	{
		if (vLeaderBoard == null)
		{
			Debug.LogError("vLeaderBoard is empty - " + this);
			return;
		}
	}

	void OnClick()
	{
		if (Ugs.Client.IsConnected == true)
		{
			PlayData.sInstance.aGooglePlayUgs.ShowLeaderBoard(PlayData.sInstance.aLeaderBoardIds[vLeaderBoard.aDay]);
		}
		else
		{
			PlayData.sInstance.aGooglePlayUgs.Login(_OnLogin);
		}
	}
	void _OnLogin(bool pIsSuccess)
	{
		if (pIsSuccess == true)
		{
			vLeaderBoard.Load(vLeaderBoard.aDay);
		}
	}
}
