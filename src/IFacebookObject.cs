/*
 * Abstract MonoBehaviour base for FacebookObject and FacebookObjectEx. Login and UploadScreenshot
 * start requests, the a-properties report outcome flags for polling, and the On... methods set or
 * clear those flags.
 */
using UnityEngine;
 
public abstract class IFacebookObject : MonoBehaviour {
	public abstract LogPanel aLogPanel { get; set; }

	public abstract bool aIsCheckLogin { get; }
	public abstract bool aIsLoginSuccess { get; }
	public abstract bool aIsLoginFailure { get; }

	public abstract void Login();

	public abstract bool aIsUploadScreenshotSuccess { get; }
	public abstract bool aIsUploadScreenshotFailure { get; }

	public abstract void UploadScreenshot(byte[] pScreenshotImageBuffer, string pScreenshotText);

	public abstract void OnLoginSuccess();
	public abstract void OnLoginFailure();
	
	public abstract void OnUploadScreenshotSuccess();
	public abstract void OnUploadScreenshotFailure();
	public abstract void OnUploadScreenshotReset();
}
