/*
 * Plays an end-of-day tally in which each of four values starts as a question mark and then counts
 * up in turn on its label, with a short scale pop and a tick sound. ShowDayReport sets the order
 * and delays, _IncreaseLabelCount times each count against frame time, and _ScaleLabel does the
 * pop. A click sets mIsSkip, which jumps the current count to its end value. Pause holds the
 * sequence at each _Pause checkpoint. The last count also adds to the stored mejoo count one step
 * at a time, and a click cannot skip it.
 */
using UnityEngine;
using System.Collections;

public class DayReportWidget : MonoBehaviour
{

	public float				countStartDelay = 1f;
	public float				dayReportStartDelay = 1f;
	public float				dayReportEndDelay = 1f;
	public float				vLabelScalingDelay = .2f;
	public float				vLabelScalingSize = .5f;

	public const float 			cMaxComboCountDelay = 0.075f;
	public const float 			cMaxBounceCountDelay = 0.075f;
	public const float 			cMaxBombItemCountDelay = 0.015000001f;
	public const float 			cMejooCountItemCountDelay = 0.5f;
	public const float 			cCountInterval = .5f;
	public const float 			cSoundInterval = .1f;

	public const string			cQuestion = "?";
	public const string			cZero = "0";

	public PlayControlScript	playControlScript;

	public UILabel				paramMaxComboPointLabel;
	public UILabel				paramMaxBouncePointLabel;
	public UILabel				paramMaxBombItemPointLabel;
	public UILabel				paramMejooCountPointLabel;

	public UpgradeButton 		paramUpgradeButton;
	public ShareScreenshotButton paramShareScreenshotButton;

	public AudioClip			reportSound;
	public AudioClip			countUpSound;

	private bool				mIsPause;
	private bool				mIsSkip;

	/// <summary>
	/// Each new pop increments this, so any older _ScaleLabel still running stops and restores its
	/// base scale.
	/// </summary>
	private int					mLabelScalingId;

	public void Start()
	{
		if (playControlScript == null) {
			Debug.LogError("playControlScript is empty - " + gameObject);
		}

		if (paramMaxComboPointLabel == null) {
			Debug.LogError("paramMaxComboPointLabel is empty - " + gameObject);
		}
		if (paramMaxBouncePointLabel == null) {
			Debug.LogError("paramMaxBouncePointLabel is empty - " + gameObject);
		}
		if (paramMaxBombItemPointLabel == null) {
			Debug.LogError("paramMaxBombItemPointLabel is empty - " + gameObject);
		}
		if (paramMejooCountPointLabel == null) {
			Debug.LogError("paramMejooCountPointLabel is empty - " + gameObject);
		}
		if (paramUpgradeButton == null) {
			Debug.LogError("paramUpgradeButton is empty - " + gameObject);
		}
		if (paramShareScreenshotButton == null) {
			Debug.LogError("paramShareScreenshotButton is empty - " + gameObject);
		}

		if (reportSound == null) {
			Debug.LogError("reportSound is empty - " + gameObject);
		}
		if (countUpSound == null) {
			Debug.LogError("countUpSound is empty - " + gameObject);
		}

		mLabelScalingId = 0;
	}

	public void OnClick()
	{
		mIsSkip = true;
	}

	public IEnumerator ShowDayReport(int pMaxCombo, int pMaxBounce, int pMaxBombItem, int pMejooCount)
	{
		yield return null;

		mIsSkip = false;

		audio.PlayOneShot(reportSound);
		paramMaxComboPointLabel.text = cQuestion;
		paramMaxBouncePointLabel.text = cQuestion;
		paramMaxBombItemPointLabel.text = cQuestion;
		paramMejooCountPointLabel.text = cQuestion;

		yield return StartCoroutine(_Pause());

		yield return new WaitForSeconds(dayReportStartDelay);

		yield return StartCoroutine(_Pause());

		yield return new WaitForSeconds(countStartDelay);

		// A zero or negative value gets no count and just shows 0.
		if(pMaxCombo > 0) {
			yield return StartCoroutine(_IncreaseLabelCount(paramMaxComboPointLabel, 0, pMaxCombo, cMaxComboCountDelay));
		} else {
			paramMaxComboPointLabel.text = cZero;
		}

		yield return StartCoroutine(_Pause());

		yield return new WaitForSeconds(cCountInterval);

		if(pMaxBounce > 0) {
			yield return StartCoroutine(_IncreaseLabelCount(paramMaxBouncePointLabel, 0, pMaxBounce, cMaxBounceCountDelay));
		} else {
			paramMaxBouncePointLabel.text = cZero;
		}

		yield return StartCoroutine(_Pause());

		yield return new WaitForSeconds(cCountInterval);

		if(pMaxBombItem > 0) {
			yield return StartCoroutine(_IncreaseLabelCount(paramMaxBombItemPointLabel, 0, pMaxBombItem, cMaxBombItemCountDelay));
		} else {
			paramMaxBombItemPointLabel.text = cZero;
		}

		yield return StartCoroutine(_Pause());

		yield return new WaitForSeconds(cCountInterval);

		if(pMejooCount > 0) {
			// Passing the upgrade button makes each step add one to the stored mejoo count and
			// refresh the button, and it stops a click from skipping this count.
			yield return StartCoroutine(_IncreaseLabelCount(paramMejooCountPointLabel, 0, pMejooCount, cMejooCountItemCountDelay, paramUpgradeButton));
		} else {
			paramMejooCountPointLabel.text = cZero;
		}

		yield return StartCoroutine(_Pause());

		yield return new WaitForSeconds(dayReportEndDelay);
	}

	public void Pause(bool pIsPause)
	{
		mIsPause = pIsPause;
	}

	/// <summary>
	/// This is only a checkpoint: pausing does not stop a WaitForSeconds or a count step already
	/// under way, and the sequence waits here at the next call.
	/// </summary>
	private IEnumerator _Pause()
	{
		while(mIsPause) {
			yield return null;
		}
	}

	private IEnumerator _IncreaseLabelCount(UILabel pLabel, int pStartCount, int pEndCount, float pCountDelay, UpgradeButton pUpgradeButton = null)
	{
		int lCount = pStartCount;
		float lCountTimer = 0f;
		// A tap skips only the count it falls in.
		mIsSkip = false;

		// Ticks play once per this many steps, so they come no closer than about cSoundInterval. A
		// delay of 0.075 gives ceil(1.33)=2, so ticks sound on counts 1, 3 and 5; a delay of 0.5
		// gives 1, a tick on every step.
		int lSoundInterval = Mathf.CeilToInt(cSoundInterval / pCountDelay);

		Transform lLabelTransform = pLabel.transform;
		Vector3 lLabelScale = lLabelTransform.localScale;

		while(lCount < pEndCount) {
			lCount++;
			if(pUpgradeButton != null) {
				PlayData.sInstance.aUserData.SetMejooCount(PlayData.sInstance.aUserData.mejooCount + 1);
			}
			pLabel.text = lCount.ToString();
			StartCoroutine(_ScaleLabel(lLabelTransform, lLabelScale));
			if((lCount-1) % lSoundInterval == 0) {
				audio.PlayOneShot(countUpSound);
			}
			if(pUpgradeButton != null) {
				pUpgradeButton.UpdateMejooCount(true);
			}

			while(lCountTimer < pCountDelay) {
				if(mIsSkip && pUpgradeButton == null) {
					break;
				}
				lCountTimer += Time.deltaTime;
				yield return null;
			}
			// Leftover time carries into the next step instead of being dropped.
			lCountTimer -= pCountDelay;

			if(mIsSkip && pUpgradeButton == null) {
				pLabel.text = pEndCount.ToString();
				StartCoroutine(_ScaleLabel(lLabelTransform, lLabelScale));
				break;

			} else {
				// When one frame held several delays, the count catches up at once. With a delay
				// of 0.015 and a 0.05 s frame, 0.035 is left, so two more steps are taken and
				// 0.005 carries over. The count keeps pace with time, not with frame rate.
				if(	lCountTimer >= pCountDelay &&
					lCount < pEndCount) {

					while(lCountTimer >= pCountDelay) {
						lCount++;
						if(pUpgradeButton != null) {
							PlayData.sInstance.aUserData.SetMejooCount(PlayData.sInstance.aUserData.mejooCount + 1);
						}
						lCountTimer -= pCountDelay;
						if(lCount >= pEndCount) {
							break;
						}
					}
					pLabel.text = lCount.ToString();
					StartCoroutine(_ScaleLabel(lLabelTransform, lLabelScale));
					// After a catch-up, the tick plays only if the count it lands on falls on the
					// interval.
					if((lCount-1) % lSoundInterval == 0) {
						audio.PlayOneShot(countUpSound);
					}
					if(pUpgradeButton != null) {
						pUpgradeButton.UpdateMejooCount(true);
					}
				}
			}

			yield return StartCoroutine(_Pause());
		}
	}

	private IEnumerator _ScaleLabel(Transform pLabelTransform, Vector3 pLabelScale)
	{
		// Taking a fresh id lets a newer pop cut this one short.
		int lThisLabelScalingId = ++mLabelScalingId;

		float lLabelScalingTimer = Time.deltaTime;
		while(lLabelScalingTimer < vLabelScalingDelay) {
			float lLerpFactor = lLabelScalingTimer / vLabelScalingDelay;
			// Scale eases from 1 + vLabelScalingSize down to 1 along 1 - t². With a size of 0.5 it
			// is 1.5 at the start, 1.375 halfway and 1 at the end.
			float lFactorY = -lLerpFactor * lLerpFactor + 1f;
			pLabelTransform.localScale = pLabelScale * (1f + vLabelScalingSize * lFactorY);

			if(lThisLabelScalingId != mLabelScalingId) {
				break;
			}

			lLabelScalingTimer += Time.deltaTime;
			yield return null;
		}
		// The base scale was captured before any pop and passed in, so restoring it never locks in
		// an enlarged size.
		pLabelTransform.localScale = pLabelScale;
	}
}
