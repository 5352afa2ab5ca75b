/*
 * Shows text on the attached GUIText. A delay of zero or less stores a static message. A positive
 * delay shows the static message, then "...", then the temporary text, and Update restores the
 * static message when the delay runs out. Hide blanks the text and deactivates the object.
 */
using UnityEngine;
using System.Text;

public class MessageGUITextScript : MonoBehaviour {
	const int cGUITextCapacity = 64;

	GUIText mGUIText = null;

	StringBuilder mGUITextStringBuilder = new StringBuilder();

	string mStaticMessage = string.Empty;

	float mShowTimer = 0.0f;

	bool mHide = false;

	void Start() {
		mGUIText = GetComponent<GUIText>();
		if (mGUIText == null)
			Debug.LogError(gameObject.name + " does not have component<mGUIText>");
	}
	
	void Update() {
		// The timer counts down only while positive. Reaching zero or below restores the static
		// message or blanks the text, and then pins the timer at zero.
		if (mShowTimer > 0.0f) {
			mShowTimer -= Time.deltaTime;
			if (mShowTimer <= 0.0f) {
				if (mGUIText != null) {
					if (mStaticMessage.Length > 0) {
						mGUITextStringBuilder.Length = 0;
						mGUITextStringBuilder.Append(mStaticMessage);
						mGUIText.text = mGUITextStringBuilder.ToString();
					}
					else
						mGUIText.text = string.Empty;
				}
				mShowTimer = 0.0f;
			}
		}
	}


	public void ShowMessage(string pMessage, float pDelay) {
		// While hidden, the message is dropped rather than saved for later.
		if (mHide)
			return;

		// For example, ShowMessage("Ready", 0) stores "Ready". A later ShowMessage("Saved", 2)
		// shows "Ready...Saved" for about two seconds, then "Ready" again.
		if (pDelay <= 0.0f)
			mStaticMessage = pMessage;

		if (mGUIText != null) {
			mGUITextStringBuilder.Length = 0;
			mGUITextStringBuilder.Append(mStaticMessage);
			if (pDelay > 0.0f) {
				mGUITextStringBuilder.Append("...");
				mGUITextStringBuilder.Append(pMessage);
			}
			mGUIText.text = mGUITextStringBuilder.ToString();
		}
		
		mShowTimer = pDelay;
	}

	public void Hide(bool pHide) {
		mHide = pHide;

		// Showing again brings back the static message that hiding cleared.
		if (mGUIText != null)
			mGUIText.text = pHide ? string.Empty : mStaticMessage;

		gameObject.SetActive(!pHide);
	}
}
