/*
 * Returns from stage select to the title on a click or the Backspace/Escape key, running
 * paramFadingPanel.FadeIn first. Keys are ignored while vStartPlayBackButton's object is active,
 * which leaves them to that button.
 */
using UnityEngine;
using System.Collections;

public class StageSelectBackButton : MonoBehaviour {

	
	// Invokeする対象
	public StageSelectControlScript paramStageSelectControlScript;

	// Fade起動
	public FadingPanel paramFadingPanel;
	
	// 変数
	public StartPlayBackButton vStartPlayBackButton;

	// Use this for initialization
	void Start () {
		if (vStartPlayBackButton == null)		Debug.LogError("vStartPlayBackButton is empty - " + this);
	}
	
	// Update is called once per frame
	void Update () {
		if (!vStartPlayBackButton.gameObject.activeInHierarchy) {												//復帰でスタートに戻ったことがある時、Escapeキーの処理を全部させない。
			if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape)) {							// Android関係処理
				StartCoroutine(GoToTitle());
			}
		}
	}
	
	public void OnClick() {
		StartCoroutine(GoToTitle());
	}
	
	public IEnumerator GoToTitle() {
		// タイトル表示中にDay1～Day3のスプライトが一瞬見えるので、最初はフェードイン無視するのための処理
		yield return StartCoroutine(paramFadingPanel.FadeIn(false));

		// Runs only after the fade coroutine finishes, because the yield above waits for it.
		paramStageSelectControlScript.GoToTitle();
	}
}
