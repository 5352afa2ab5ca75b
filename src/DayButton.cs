/*
 * Day entry on the stage select screen. SetUp, building on DayResult's SetUp, reads the day's
 * rank, disables the button for locked days and shows the continue sprite with an empty label for
 * the last played day. Clicking a playable day runs GoToPlay: day 0 fades and opens the opening, a
 * start-play button fades and starts the day, and any other button only asks the control script to
 * show its start-play view.
 */
using UnityEngine;
using System.Collections;

public class DayButton : DayResult
{
	public const string cDayButtonContinueName = "Day Button - continue";

	public StageSelectControlScript paramStageSelectControlScript;
	public FadingPanel paramFadingPanel;
	public int paramStartDay = -1;
	public bool vIsStartPlay;

	private UIButton mButton;
	private bool mIsSetUp;


	void Start()
	{
		// Start uses paramStartDay only when no caller has already run SetUp with its own day.
		if (mIsSetUp == false)
		{
			SetUp(paramStartDay);
		}
	}

	public void OnClick()
	{
		switch (aState)
		{
			case State.Playable:
				StartCoroutine(GoToPlay(aDay));
				break;
			case State.Share:
				break;
			case State.Store:
				break;
		}
	}

	public override void SetUp(int pDay)
	{
		base.SetUp(pDay);

		mButton = GetComponent<UIButton>();

		aDayRank = PlayData.sInstance.aUserData.dayRanks[aDay];

		mButton.isEnabled = aState != State.Locked;

		if (PlayData.sInstance.aUserData.aLastPlayDay == aDay)
		{
			aDayBackground.spriteName = cDayButtonContinueName;
			aDayLabel.text = string.Empty;
		}
		else if (vIsStartPlay == true)
		{
			aDayBackground.spriteName = cDayButtonName;
			aDayLabel.text = pDay.ToString();
		}

		mIsSetUp = true;
	}

	public IEnumerator GoToPlay(int pDay)
	{
		if (pDay == 0)
		{
			yield return StartCoroutine(paramFadingPanel.FadeIn(false));

			yield return new WaitForSeconds(3.0f);

			paramStageSelectControlScript.GoToOpening();
		}
		else if (vIsStartPlay == true)
		{
			yield return StartCoroutine(paramFadingPanel.FadeIn(true));

			yield return new WaitForSeconds(3.0f);

			paramStageSelectControlScript.StartPlay(pDay);
		}
		else
		{
			paramStageSelectControlScript.ShowStartPlay(pDay);
		}
	}
}
