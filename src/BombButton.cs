/*
 * Uses a bomb when the button is pressed down. It needs bombs left, play running and no pause, and
 * the count drops only when ExplodeDung returns true.
 */
using UnityEngine;

public class BombButton : MonoBehaviour {

	// 参照オブジェクト
	public PlayControlScript paramPlayControlScript;

	// Use this for initialization
	public void Start() {
		if (paramPlayControlScript == null)		Debug.LogError("paramPlayControlScript is empty - " + gameObject);
	}
	
	public void OnPress(bool pIsPress) {
		if (pIsPress) {
			if (paramPlayControlScript.aBombCount > 0 && paramPlayControlScript.aIsPlaying && !paramPlayControlScript.aIsPausePlayEvent && !paramPlayControlScript.paramSlopeScript.aGamePaused) {
				if (paramPlayControlScript.paramSlopeScript.ExplodeDung()) {
					paramPlayControlScript.aBombCount--;
				}
			}
		}
	}
}
