/*
 * Opens the achievements screen of Ugs.Game when the button is clicked.
 */
using UnityEngine;

public class AchievementsButton : MonoBehaviour
{

	void Start()
	{
	}

	public void OnClick()
	{
		Ugs.Game.ShowAchievements();
	}
}
