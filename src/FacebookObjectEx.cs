/*
 * Another IFacebookObject, this one driving FacebookUnityPlugin. Start initializes the plugin with
 * the app id and permissions, but not in the editor. UploadScreenshot clears the login and upload
 * flags and starts a coroutine that posts the photo, posts it again once a login success is
 * reported, and ends on login failure, upload success or upload failure. Within this class the
 * flags are set only through the On... methods.
 */
using UnityEngine;
using System.Collections;

public class FacebookObjectEx : IFacebookObject {
#region Variables

	public LogPanel vLogPanel = null;


	bool mIsStart = false;

	bool mIsLoginSuccess = false;
	bool mIsLoginFailure = false;

	bool mIsUploadScreenshotSuccess = false;
	bool mIsUploadScreenshotFailure = false;
	/// <summary>
	/// While set, the next OnUploadScreenshotSuccess clears it instead of marking the upload as
	/// done.
	/// </summary>
	bool mIsSendingMessage = false;


	private static string appID = "YOUR_FACEBOOK_APP_ID";
    private static string[] permissions = new string[] {"publish_stream", "manage_pages"};


#endregion

#region Implementation of IFacebookObject

	public override LogPanel aLogPanel { get { return vLogPanel; } set { vLogPanel = value; } }

	/// <summary>
	/// Always false here, while FacebookObject returns true.
	/// </summary>
	public override bool aIsCheckLogin { get { return false; } }

	public override bool aIsLoginSuccess { get { return mIsLoginSuccess; } }
	public override bool aIsLoginFailure { get { return mIsLoginFailure; } }

	public override bool aIsUploadScreenshotSuccess { get { return mIsUploadScreenshotSuccess; } }
	public override bool aIsUploadScreenshotFailure { get { return mIsUploadScreenshotFailure; } }

	
	void Start () {
		if (mIsStart)
			return;
		mIsStart = true;

		// In the editor, neither EnableLog nor Init is called.
		if (Application.isEditor)
			return;

		// Init Fb settings
		FacebookUnityPlugin.EnableLog();
		FacebookUnityPlugin.Init(appID, permissions);
	}

	public override void Login() {
	}

	public override void UploadScreenshot(byte[] pScreenshotImageBuffer, string pScreenshotText) {
		if (vLogPanel != null)
		    vLogPanel.AddLog("UploadScreenshot()");

		// Clearing mIsLoginSuccess makes the coroutine wait for a new login report before its
		// second post.
		mIsLoginSuccess = false;
		mIsUploadScreenshotSuccess = false;
		mIsLoginFailure = false;

		StartCoroutine(_UploadScreenshot(pScreenshotImageBuffer, pScreenshotText));
	}


	public override void OnLoginSuccess() {
		mIsLoginSuccess = true;
	}
	public override void OnLoginFailure() {
		mIsLoginFailure = true;
	}

	public override void OnUploadScreenshotSuccess() {
		// A success report that arrives while mIsSendingMessage is set is consumed by clearing
		// that flag and does not complete the upload.
		if (!mIsSendingMessage) {
			if (vLogPanel != null)
				vLogPanel.AddLog("Success() mIsUploadScreenshotSuccess = true;");
			mIsUploadScreenshotSuccess = true;
		}
		else {
			if (vLogPanel != null)
			    vLogPanel.AddLog("Success() mIsSendingMessage = false;");
			mIsSendingMessage = false;
		}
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

	/// <summary>
	/// Posts once at once, then checks the flags each frame. lIsLogined limits the repost to one
	/// per run, made when mIsLoginSuccess turns true. The exits are tested in this order: login
	/// failure, upload success, upload failure.
	/// </summary>
	IEnumerator _UploadScreenshot(byte[] pScreenshotImageBuffer, string pScreenshotText) {
		FacebookUnityPlugin.PostPhoto(pScreenshotImageBuffer);

		bool lIsLogined = false;
		while (true) {
			if (!lIsLogined && mIsLoginSuccess) {
				if (vLogPanel != null)
				    vLogPanel.AddLog("if (mIsLoginSuccess)");
				lIsLogined = true;
    			FacebookUnityPlugin.PostPhoto(pScreenshotImageBuffer);
			}

			if (mIsLoginFailure) {
				if (vLogPanel != null)
				    vLogPanel.AddLog("if (mIsLoginFailure)");
                break;
			}

			if (mIsUploadScreenshotSuccess) {
				if (vLogPanel != null)
				    vLogPanel.AddLog("if (mIsUploadScreenshotSuccess)");
				break;
			}
			if (mIsUploadScreenshotFailure) {
				if (vLogPanel != null)
				    vLogPanel.AddLog("if (mIsUploadScreenshotFailure)");
				break;
			}
			
			yield return null;
		}
	}
}
