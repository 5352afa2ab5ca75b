/*
 * Puts FacebookPlugin behind IFacebookObject. Start creates and initializes the plugin once and
 * reads whether a session already exists. Login and UploadScreenshot pass requests on to the
 * plugin, and their outcome arrives later as flags that callers poll through the a-properties. The
 * flags are set by FacebookEventManager events, which are subscribed only while the component is
 * enabled, or by the On... methods. OnUploadScreenshotReset clears the upload flags and the login
 * failure.
 */
using UnityEngine;

public class FacebookObject : IFacebookObject {
#region Variables

	public LogPanel vLogPanel = null;

	FacebookPlugin facebookPlugin;

	/// <summary>
	/// Stops Start from creating and initializing the plugin more than once.
	/// </summary>
	bool mIsStart = false;

	bool mIsLoginSuccess = false;
	bool mIsLoginFailure = false;

	bool mIsUploadScreenshotSuccess = false;
	bool mIsUploadScreenshotFailure = false;

	/// <summary>
	/// The app id passed to FacebookPlugin.Init in Start.
	/// </summary>
	private string FACEBOOK_ID = "YOUR_FACEBOOK_APP_ID";

#endregion

#region Implementation of IFacebookObject

	public override LogPanel aLogPanel { get { return vLogPanel; } set { vLogPanel = value; } }

	/// <summary>
	/// Always true here, while FacebookObjectEx returns false.
	/// </summary>
	public override bool aIsCheckLogin { get { return true; } }

	public override bool aIsLoginSuccess { get { return mIsLoginSuccess; } }
	public override bool aIsLoginFailure { get { return mIsLoginFailure; } }

	public override void Login() {
		// When already logged in, the call returns without reaching the plugin, and the flags stay
		// as they are.
		if (mIsLoginSuccess) {
			if (vLogPanel != null)
				vLogPanel.AddLog("mIsLoginSuccess is true - " + this);
			return;
		}

		if (vLogPanel != null)
			vLogPanel.AddLog("Login() - " + this);

		// Clears an earlier failure, so a poll reflects only this attempt. Success is set later by
		// onLoginSuccess or OnLoginSuccess.
		mIsLoginFailure = false;

		// facebookPlugin is assigned in Start, so Start must have run before this call.
		facebookPlugin.login();
	}

	public override bool aIsUploadScreenshotSuccess { get { return mIsUploadScreenshotSuccess; } }
	public override bool aIsUploadScreenshotFailure { get { return mIsUploadScreenshotFailure; } }

	public override void UploadScreenshot(byte[] pScreenshotImageBuffer, string pScreenshotText) {
		if (vLogPanel != null)
		    vLogPanel.AddLog("UploadScreenshot() pScreenshotText=" + pScreenshotText + " - " + this);

		// Only the success flag is cleared here. OnUploadScreenshotReset clears the failure flags too.
		mIsUploadScreenshotSuccess = false;

		facebookPlugin.postImageOnWall(pScreenshotImageBuffer, pScreenshotText);
	}


	public override void OnLoginSuccess() {
		mIsLoginSuccess = true;
	}
	public override void OnLoginFailure() {
		mIsLoginFailure = true;
	}

	public override void OnUploadScreenshotSuccess() {
		mIsUploadScreenshotSuccess = true;
	}
	public override void OnUploadScreenshotFailure() {
		mIsUploadScreenshotFailure = true;
	}
	public override void OnUploadScreenshotReset() {
		mIsUploadScreenshotSuccess = false;
		mIsUploadScreenshotFailure = false;
		mIsLoginFailure = false;
	}

#endregion

	// These delegates are called when the events they are attached to are fired.

	void OnEnable() {
		// Handlers are attached on enable and removed in OnDisable, so events fired while the
		// component is disabled leave the flags unchanged.
		FacebookEventManager.onLoginSuccess += onLoginSuccess;
		FacebookEventManager.onLoginError += onLoginError;
		FacebookEventManager.onLoginCancel += onLoginCancel;
		FacebookEventManager.onLogoutFinish += onLogoutFinish;
		FacebookEventManager.onPostComplete += onPostComplete;
		FacebookEventManager.onPostError += onPostError;
		FacebookEventManager.onPostCancel += onPostCancel;
	}
	
	void OnDisable() {
		FacebookEventManager.onLoginSuccess -= onLoginSuccess;
		FacebookEventManager.onLoginError -= onLoginError;
		FacebookEventManager.onLoginCancel -= onLoginCancel;
		FacebookEventManager.onLogoutFinish -= onLogoutFinish;
		FacebookEventManager.onPostComplete -= onPostComplete;
		FacebookEventManager.onPostError -= onPostError;
		FacebookEventManager.onPostCancel -= onPostCancel;
	}
	
	void onLoginSuccess() {
		if (vLogPanel != null)
			vLogPanel.AddLog("onLoginSuccess()");
		mIsLoginSuccess = true;
	}

	/// <summary>
	/// A login error and a login cancel both count as a login failure.
	/// </summary>
	void onLoginError(string pError) {
		if (vLogPanel != null)
			vLogPanel.AddLog("onLoginError() pError=" + pError);
		mIsLoginFailure = true;
	}

	void onLoginCancel() {
		if (vLogPanel != null)
			vLogPanel.AddLog("onLoginCancel()");
		mIsLoginFailure = true;
	}

	void onLogoutFinish() {
		if (vLogPanel != null)
			vLogPanel.AddLog("onLogoutFinish()");
		// Clearing success means the next Login call goes to the plugin again instead of returning
		// early.
		mIsLoginSuccess = false;
	}


	void onPostComplete() {
		if (vLogPanel != null)
			vLogPanel.AddLog("onPostComplete()");
		mIsUploadScreenshotSuccess = true;
	}
	
	/// <summary>
	/// A post error and a post cancel both count as an upload failure.
	/// </summary>
	void onPostError(string pError) {
		if (vLogPanel != null)
		    vLogPanel.AddLog("onPostError() pError=" + pError);
		mIsUploadScreenshotFailure = true;
	}

	void onPostCancel() {
		if (vLogPanel != null)
			vLogPanel.AddLog("onPostCancel()");
		mIsUploadScreenshotFailure = true;
	}


	void Awake () {
	}

	void Start () {
		if (mIsStart)
			return;
		mIsStart = true;

		facebookPlugin = new FacebookPlugin();
		facebookPlugin.Init(FACEBOOK_ID);

		// Seeds the flag from an existing session, so Login returns early when the user is already
		// logged in.
		mIsLoginSuccess = facebookPlugin.isLoggedIn();
	}
}
