/*
 * Lets the player share a screenshot of the game. A click pauses play and opens a dialog whose
 * content depends on a cooldown, and the ShareScreenshot coroutine does the sharing. That
 * coroutine can wait for a Facebook login through PlayData.sInstance.aIFacebookObject. It then
 * hides the overlay UI for a frame and captures the screen into the shared mTexture through
 * _CaptureScreenshot. Next it plays a shrink-and-fly animation of the capture, encodes it to PNG
 * and uploads it with a message chosen by language. Update keeps the button label showing the
 * remaining cooldown.
 */
using UnityEngine;
using System.Collections;

public class ShareScreenshotButton  : MonoBehaviour
{
	private const int cScreenshotHeight = 640;
	
	public PlayControlScript paramPlayControlScript;
	public PauseButton paramPauseButton;
	public UISprite paramCoverSprite;
	public ShareScreenshotDialogPanel paramShareScreenshotDialogPanel;
	public GameObject vGameLinkObject;
	public string vScreenshotMessageEng = "Dung Beetle War - new kind of action defense game. You are a dung beetle and roll dung to defeat wicked bugs https://play.google.com/store/apps/details?id=com.ZalriVan.DBW";
	public string vScreenshotMessageHan = "Dung Beetle War - new kind of action defense game. You are a dung beetle and roll dung to defeat wicked bugs https://play.google.com/store/apps/details?id=com.ZalriVan.DBW";
	public UISprite paramSprite;
	public UILabel paramLabel;
	public UpgradeButton paramUpgradeButton;
	public UITexture paramScreenshotTexture;
	/// <summary>
	/// Fractions of the screen size in UI units that the capture moves during the pop-up phase. For
	/// example, 0.15 on a 640-unit-high screen moves it up 96 units.
	/// </summary>
	public Vector2 paramScreenshotMoveOffsetRatio = new Vector3(0.15f, 0.15f);
	public Vector2 paramScreenshotDstOffset = new Vector2(50, 50);
	public int paramScreenshotPopUpFrameCount = 20;
	public int paramScreenshotPopDownFrameCount = 20;
	/// <summary>
	/// Cooldown between shares, one hour with these constructor arguments (days, hours, minutes,
	/// seconds).
	/// </summary>
	public System.TimeSpan paramShareInterval = new System.TimeSpan(0, 1, 0, 0);
	public bool paramEnableShareInterval = true;
	public LogPanel paramLogPanel;

	/// <summary>
	/// Skips only the error checks for the game-scene references.
	/// </summary>
	public bool vIsTestMode = false;
	
	private UIButton 		mButton;
	private string 			mLabelText;
	private UIRoot 			mRoot = null;
	private Texture2D		mTexture = null;
	/// <summary>
	/// Set for the run of ShareScreenshot, so that OnClick ignores clicks meanwhile. It is cleared
	/// at the end or on login failure.
	/// </summary>
	private bool 			mIsProcessing;
	
	public void Start()
	{
		if (vIsTestMode == false)
		{
			if (paramPlayControlScript == null) Debug.LogError("paramPlayControlScript is empty - " + gameObject);
			if (paramPauseButton == null) Debug.LogError("paramPauseButton is empty - " + gameObject);
			if (paramCoverSprite == null) Debug.LogError("paramCoverSprite is empty - " + gameObject);
			if (paramShareScreenshotDialogPanel == null) Debug.LogError("paramShareScreenshotDialogPanel is null' - " + gameObject);
			if (vGameLinkObject == null) Debug.LogError("vGameLinkObject is null' - " + gameObject);
			if (paramUpgradeButton == null) Debug.LogError("paramUpgradeButton is empty - " + gameObject);
		}
		if (paramScreenshotTexture == null) Debug.LogError("paramScreenshotTexture is empty - " + gameObject);
		if (paramSprite == null) Debug.LogError("paramSprite is empty - " + gameObject);
		if (paramLabel == null) Debug.LogError("paramLabel is empty - " + gameObject);
		
		mButton = GetComponent<UIButton>();
		if (mButton == null) Debug.LogError("can't find UIButton - " + gameObject);
		// Keeps the label's original text so Update can restore it once the cooldown is over.
		mLabelText = paramLabel.text;
		
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);

		if (paramShareScreenshotDialogPanel != null) paramShareScreenshotDialogPanel.gameObject.SetActive(false);
		
		paramScreenshotTexture.gameObject.SetActive(false);
		
		mIsProcessing = false;
	}
	
	void Update()
	{
		// Measures the time since the last share stored in user data. The countdown branch is
		// exactly the case where CheckShareInterval returns false.
		System.TimeSpan lTimeSpan = System.DateTime.Now - PlayData.sInstance.aUserData.aShareScreenshotDateTime;
		if (lTimeSpan < paramShareInterval && paramEnableShareInterval == true)
		{
			System.TimeSpan lTimeSpanRemains = paramShareInterval - lTimeSpan;
			// Only the Minutes and Seconds parts are shown, so 12 minutes 34 seconds left gives
			// "12:34". Any hours part is dropped.
			paramLabel.text = string.Format("{0}:{1}", lTimeSpanRemains.Minutes, lTimeSpanRemains.Seconds);
		}
		else
		{
			paramLabel.text = mLabelText;
		}
	}
	
	public void OnClick()
	{
		if (mIsProcessing == true) return;
		
		// The pause button is clicked only when a play controller exists and the game is not
		// already paused, so a paused game stays paused.
		if (paramPlayControlScript != null && paramPlayControlScript.aIsGamePaused == false)
		if (paramPauseButton != null)
		{
			paramPauseButton.OnClick();
		}
		if (paramShareScreenshotDialogPanel != null)
		{
			// The dialog shows its share-and-add-bomb object when the cooldown is over or
			// disabled. Otherwise it shows the share-only object.
			paramShareScreenshotDialogPanel.EnableAddBomb(CheckShareInterval());
			paramShareScreenshotDialogPanel.gameObject.SetActive(true);
		}
	}
	
	public IEnumerator ShareScreenshot()
	{
		mIsProcessing = true;
		
		if (paramShareScreenshotDialogPanel != null)
		{
			paramShareScreenshotDialogPanel.gameObject.SetActive(false);
		}
		// When aIsCheckLogin is true, Login is called and its flags are polled once per frame. On
		// failure, mIsProcessing is cleared and the share ends with the overlay UI still visible.
		if (PlayData.sInstance.aIFacebookObject.aIsCheckLogin == true)
		{
			PlayData.sInstance.aIFacebookObject.Login();
			if (paramLogPanel != null) paramLogPanel.AddLog("aIFacebookObject.Login();");
			while (PlayData.sInstance.aIFacebookObject.aIsLoginSuccess == false)
			{
				if (PlayData.sInstance.aIFacebookObject.aIsLoginFailure == true)
				{
					mIsProcessing = false;
					yield break;
				}
				yield return null;
			}
		}
			
		// Overlay controls are hidden and one frame is yielded, so the capture shows the game
		// without them.
		if (paramPauseButton != null) paramPauseButton.gameObject.SetActive(false);
		if (paramCoverSprite != null) paramCoverSprite.gameObject.SetActive(false);
		if (paramUpgradeButton != null) paramUpgradeButton.gameObject.SetActive(false);
		paramSprite.gameObject.SetActive(false);
		paramLabel.gameObject.SetActive(false);
		
		yield return null;
		
		if (paramLogPanel != null) paramLogPanel.AddLog("StartCoroutine(_CaptureScreenshot());");
		StartCoroutine(_CaptureScreenshot());

		// _CaptureScreenshot assigns mTexture only at the end of a frame, so this loop waits for
		// it. mTexture must be null on entry, and the cleanup below resets it to null.
		while (mTexture == null)
		{
			yield return null;
		}

		if (paramCoverSprite != null) paramCoverSprite.gameObject.SetActive(true);
		paramSprite.gameObject.SetActive(true);
		paramLabel.gameObject.SetActive(true);
		
		// Converts screen pixels to UI units by the root's active height. For example, a 1280x720
		// screen with activeHeight 640 gives a factor of about 0.889 and a rect of about 1138 by
		// 640.
		float lWidthRatio = (float) mRoot.activeHeight / Screen.height;
		Rect lScreenRect = new Rect(0, 0, Screen.width * lWidthRatio, mRoot.activeHeight);
		
		Transform lScreenshotTextureTransform = paramScreenshotTexture.transform;
		paramScreenshotTexture.material.mainTexture = mTexture;
		paramScreenshotTexture.gameObject.SetActive(true);
		
		int lPopFrameTotalCount = paramScreenshotPopUpFrameCount + paramScreenshotPopDownFrameCount;
		int iFrame;
		int lPopFrameCounter = 0;
		
		lScreenshotTextureTransform.localPosition = new Vector3(0, 0,
		                                            lScreenshotTextureTransform.localPosition.z);
		
		Vector3 lPopUpFromPosition = lScreenshotTextureTransform.localPosition;
		Vector3 lPopUpToPosition = new Vector3(lPopUpFromPosition.x + lScreenRect.width * paramScreenshotMoveOffsetRatio.x,
		                                       lPopUpFromPosition.y + lScreenRect.height * paramScreenshotMoveOffsetRatio.y,
		                                       lPopUpFromPosition.z);

		// Scale shrinks linearly from full screen size to zero over both phases together, while
		// position has its own 0-to-1 factor in each phase. With 20+20 frames, pop-up frame 10 has
		// a scale factor of 0.25 (75% size) and a position factor of 0.5.
		for (iFrame = 1; iFrame <= paramScreenshotPopUpFrameCount; iFrame++)
		{
			lPopFrameCounter++;
			float lScaleLerpFactor = (float)lPopFrameCounter/lPopFrameTotalCount;
			lScreenshotTextureTransform.localScale = new Vector3(Mathf.Lerp(lScreenRect.width, 0, lScaleLerpFactor),
			                                                     Mathf.Lerp(lScreenRect.height, 0, lScaleLerpFactor),
			                                                     1);
			
			float lPositionLerpFactor = (float)iFrame/paramScreenshotPopUpFrameCount;
			lScreenshotTextureTransform.localPosition = Vector3.Lerp(lPopUpFromPosition, lPopUpToPosition, lPositionLerpFactor);
			yield return null;
		}
		Vector3 lPopDownFromPosition = lPopUpToPosition;
		// The end point lies half a screen left and down from the parent origin, shifted by
		// paramScreenshotDstOffset, so the capture shrinks toward that corner.
		Vector3 lPopDownToPosition = new Vector3(paramScreenshotDstOffset.x - lScreenRect.width * 0.5f,
		                                         paramScreenshotDstOffset.y - lScreenRect.height * 0.5f,
		                                         lPopDownFromPosition.z);
		
		for (iFrame = 1; iFrame <= paramScreenshotPopDownFrameCount; iFrame++)
		{
			lPopFrameCounter++;
			float lScaleLerpFactor = (float)lPopFrameCounter/lPopFrameTotalCount;
			lScreenshotTextureTransform.localScale = new Vector3(Mathf.Lerp(lScreenRect.width, 0, lScaleLerpFactor),
			                                                     Mathf.Lerp(lScreenRect.height, 0, lScaleLerpFactor),
			                                                     1);
			float lPositionLerpFactor = (float)iFrame/paramScreenshotPopDownFrameCount;
			lScreenshotTextureTransform.localPosition = Vector3.Lerp(lPopDownFromPosition, lPopDownToPosition, lPositionLerpFactor);
			yield return null;
		}
		paramScreenshotTexture.gameObject.SetActive(false);
		
		if (paramLogPanel != null) paramLogPanel.AddLog("paramScreenshotTexture.gameObject.SetActive(false);");
		
		// The PNG is encoded before the texture is destroyed. The material reference is cleared
		// first, and setting mTexture back to null lets the next run wait for a new capture.
		byte[] lScreenshotImageBuffer = mTexture.EncodeToPNG();
		paramScreenshotTexture.material.mainTexture = null;
		Destroy(mTexture);
		mTexture = null;

		if (paramPauseButton != null) paramPauseButton.gameObject.SetActive(true);
		if (paramUpgradeButton != null) paramUpgradeButton.gameObject.SetActive(true);

		// In the editor nothing is uploaded and the success handler is called directly. Both
		// branches unpause a game that is still paused.
		if (Application.isEditor == false)
		{
			if (paramLogPanel != null) paramLogPanel.AddLog("aIFacebookObject.UploadScreenshot();");
			string lScreenMessage = PlayData.sInstance.aUserData.aLanguage == SystemLanguage.Korean ? vScreenshotMessageHan : vScreenshotMessageEng;
			PlayData.sInstance.aIFacebookObject.UploadScreenshot(lScreenshotImageBuffer, lScreenMessage);
			if (paramPlayControlScript != null && paramPlayControlScript.aIsGamePaused == true)
			{
				paramPlayControlScript.paramPauseButton.OnClick();
			}
		}
		else
		{
			if (paramPlayControlScript != null && paramPlayControlScript.aIsGamePaused == true)
			{
				paramPlayControlScript.paramPauseButton.OnClick();
			}
			PlayData.sInstance.aIFacebookObject.OnUploadScreenshotSuccess();
		}
		
		mIsProcessing = false;
	}
	
	public bool CheckShareInterval()
	{
		System.TimeSpan lTimeSpan = System.DateTime.Now - PlayData.sInstance.aUserData.aShareScreenshotDateTime;
		if (lTimeSpan >= paramShareInterval || paramEnableShareInterval == false)
		{
			return true;
		}
		return false;
	}

	IEnumerator _CaptureScreenshot()
	{	
		// Waiting for the end of the frame lets rendering finish, so ReadPixels copies the
		// complete frame from the screen. Apply then uploads the pixels to the texture, which has
		// no alpha channel (RGB24).
		yield return new WaitForEndOfFrame();
		mTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		mTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		mTexture.Apply();
	}
}
