/*
 * Animates the boss entrance while its object is active. UpdateScroll eases the sprite from the
 * start to the end position and scale and types out the label text, and UpdateSpeech then shows
 * the full text. The input panel is hidden for as long as this object is enabled.
 */
using UnityEngine;

public class BossAppearScene : MonoBehaviour {
	
	public UISprite vBossAppearSprite;
	public UILabel vBossAppearLabel;
	public UIPanel vInputPanel;
	public Vector3 vStartPosition = new Vector3(0f, 180.4f, -1f);
	public Vector3 vStartScale = new Vector3(678f, 1356f, 1f);
	public Vector3 vEndPosition = new Vector3(-52.6f, -194.6f, -1f);
	public Vector3 vEndScale = new Vector3(830f, 1660f, 1f);
	public float vLabelShowFrame = 0.5f;
	
	private Transform mSpriteTransform;
	private string mLabelString;

	// Use this for initialization
	void Awake () {
		if (vBossAppearSprite == null)		Debug.LogError("vBossAppearSprite is empty - " + gameObject);
		if (vBossAppearLabel == null)		Debug.LogError("vBossAppearLabel is empty - " + gameObject);
		if (vInputPanel == null)			Debug.LogError("vInputPanel is empty - " + gameObject);
		
		mSpriteTransform = vBossAppearSprite.transform;
		vBossAppearLabel.gameObject.SetActive(false);
	}

	void OnEnable() {
		vInputPanel.gameObject.SetActive(false);
	}

	void OnDisable() {
		vInputPanel.gameObject.SetActive(true);
	}

	public void UpdateScroll(float pFrameFactor) {
		// Ease-out curve 1-(f-1)^2: f=0 gives 0, f=0.5 gives 0.75 and f=1 gives 1, so the motion
		// slows toward the end.
		float lCurveInput = pFrameFactor - 1f;
		float lCurveFactor = -((lCurveInput) * (lCurveInput)) + 1f;
		
		Vector3 lPosition = Vector3.Lerp(vStartPosition, vEndPosition, lCurveFactor);
		Vector3 lScale = Vector3.Lerp(vStartScale, vEndScale, lCurveFactor);
		mSpriteTransform.localPosition = lPosition;
		mSpriteTransform.localScale = lScale;
		
		if (pFrameFactor > vLabelShowFrame) {
			// The full text is saved the first time the label is shown, before any truncation, so
			// later frames and UpdateSpeech start from the whole string.
			if (!vBossAppearLabel.gameObject.activeInHierarchy) {
				mLabelString = vBossAppearLabel.text;
				vBossAppearLabel.gameObject.SetActive(true);
			}
			
			// Maps f from vLabelShowFrame..1 onto 0..length characters, so with 0.5 and f=0.75
			// half the text shows. f must stay at or below 1 for the index to stay within the
			// string.
			int lRemoveIndex = (int)((1f - (1f - pFrameFactor) / (1f - vLabelShowFrame)) * mLabelString.Length);
			System.Text.StringBuilder lStringBuilder = new System.Text.StringBuilder(mLabelString);
			lStringBuilder.Remove(lRemoveIndex, mLabelString.Length - lRemoveIndex);
			vBossAppearLabel.text = lStringBuilder.ToString();
		}
	}

	public void UpdateSpeech(float pFrameFactor) {
		vBossAppearLabel.text = mLabelString;
	}
}
