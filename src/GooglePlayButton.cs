/*
 * Toggles a pair of achievements and leaderboards buttons that fly out from this button. Start
 * records each button's base scale and world position, then hides both. Each click runs Unfold
 * with the opposite state, which lerps scale from vFoldScale and position from this button's
 * position to the recorded bases over vUnfoldDelay seconds, or back again when folding.
 * mIsUnfolded is read by any coroutine still running, so a fold overtaken by a later unfold does
 * not hide the buttons when it ends.
 */
using UnityEngine;
using System.Collections;

public class GooglePlayButton : MonoBehaviour
{
	public Transform vAchievementsButtonTransform;
	public Transform vLeaderboardsButtonTransform;
	public float vUnfoldDelay = 0.2f;
	public Vector3 vFoldScale = new Vector3(0.1f, 0.1f, 0.1f);

	private bool mIsUnfolded;
	private Vector3 mAchievementsBaseScale;
	private Vector3 mAchievementsBasePosition;
	private Vector3 mLeaderboardsBaseScale;
	private Vector3 mLeaderboardsBasePosition;


	void Start()
	{
		if (vAchievementsButtonTransform == null)
		{
			Debug.LogError("vAchievementsButtonTransform is empty - " + this);
		}
		if (vLeaderboardsButtonTransform == null)
		{
			Debug.LogError("vLeaderboardsButtonTransform is empty - " + this);
		}

		// The targets are world positions captured once here, so they do not follow this button if
		// it moves later.
		mIsUnfolded = false;
		mAchievementsBaseScale = vAchievementsButtonTransform.localScale;
		mAchievementsBasePosition = vAchievementsButtonTransform.position;
		mLeaderboardsBaseScale = vLeaderboardsButtonTransform.localScale;
		mLeaderboardsBasePosition = vLeaderboardsButtonTransform.position;

		vAchievementsButtonTransform.gameObject.SetActive(mIsUnfolded);
		vLeaderboardsButtonTransform.gameObject.SetActive(mIsUnfolded);
	}

	public void OnClick()
	{
		StartCoroutine(Unfold(!mIsUnfolded));
	}

	public IEnumerator Unfold(bool pIsUnfolded)
	{
		// Set before animating so a click during the animation toggles against the new state.
		mIsUnfolded = pIsUnfolded;

		if (pIsUnfolded == true)
		{
			vAchievementsButtonTransform.gameObject.SetActive(true);
			vLeaderboardsButtonTransform.gameObject.SetActive(true);
		}

		// This button's position is read once per animation and is the origin when unfolding and
		// the target when folding.
		Vector3 lThisPosition = this.transform.position;
		// Starting at one frame's delta skips a zero factor; e.g. with vUnfoldDelay 0.2 and 0.05 s
		// frames the factors are 0.25, 0.5 and 0.75, then the timer reaches 0.2 and the loop ends.
		float lUnfoldTimer = Time.deltaTime;
		while (lUnfoldTimer < vUnfoldDelay)
		{
			float lLerpFactor = lUnfoldTimer / vUnfoldDelay;
			if (pIsUnfolded == true)
			{
				vAchievementsButtonTransform.localScale = Vector3.Lerp(vFoldScale, mAchievementsBaseScale, lLerpFactor);
				vAchievementsButtonTransform.position = Vector3.Lerp(lThisPosition, mAchievementsBasePosition, lLerpFactor);

				vLeaderboardsButtonTransform.localScale = Vector3.Lerp(vFoldScale, mLeaderboardsBaseScale, lLerpFactor);
				vLeaderboardsButtonTransform.position = Vector3.Lerp(lThisPosition, mLeaderboardsBasePosition, lLerpFactor);
			}
			else
			{
				vAchievementsButtonTransform.localScale = Vector3.Lerp(mAchievementsBaseScale, vFoldScale, lLerpFactor);
				vAchievementsButtonTransform.position = Vector3.Lerp(mAchievementsBasePosition, lThisPosition, lLerpFactor);

				vLeaderboardsButtonTransform.localScale = Vector3.Lerp(mLeaderboardsBaseScale, vFoldScale, lLerpFactor);
				vLeaderboardsButtonTransform.position = Vector3.Lerp(mLeaderboardsBasePosition, lThisPosition, lLerpFactor);
			}

			lUnfoldTimer += Time.deltaTime;

			yield return null;
		}

		// Unfolding snaps to the exact base values; folding deactivates the buttons instead of
		// restoring them, unless a later click has unfolded them again.
		if (pIsUnfolded == true)
		{
			vAchievementsButtonTransform.localScale = mAchievementsBaseScale;
			vAchievementsButtonTransform.position = mAchievementsBasePosition;

			vLeaderboardsButtonTransform.localScale = mLeaderboardsBaseScale;
			vLeaderboardsButtonTransform.position = mLeaderboardsBasePosition;
		}
		else if (mIsUnfolded == false)
		{
			vAchievementsButtonTransform.gameObject.SetActive(false);
			vLeaderboardsButtonTransform.gameObject.SetActive(false);
		}
	}
}
