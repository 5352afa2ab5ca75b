/*
 * Drives a sign-in/sign-out button for the Google Play service held in
 * PlayData.sInstance.aGooglePlayUgs. Start shows the sprites for the current login state and signs
 * in on its own if a saved user flag allows it. OnClick starts a login or a logout depending on
 * that state. The _OnLogin and _OnLogout callbacks first pass the result to the optional external
 * delegates, then swap the sprites and the linked GooglePlayButton, and on success save the flag
 * that controls auto-login.
 */
using UnityEngine;

public class GooglePlusButton : MonoBehaviour
{
	/// <summary>
	/// Both delegate types receive the success flag from the service callback, and they are invoked
	/// on failure as well as on success.
	/// </summary>
	public delegate void OnLoginDelegate(bool pIsSuccess);
	public delegate void OnLogoutDelegate(bool pIsSuccess);

	public UISprite 		vSignInSprite;
	public UISprite			vSignOutSprite;
	public UILabel 			vResultLabel;
	public GooglePlayButton	vGooglePlayButton;
	/// <summary>
	/// When false, the button has no signed-out look: its whole GameObject is deactivated once
	/// signed in and reactivated after sign-out.
	/// </summary>
	public bool vIsShowSignOut = true;

	private OnLoginDelegate mOnLoginDelegate = null;
	public OnLoginDelegate aOnLoginDelegate
	{
		get { return mOnLoginDelegate; }
		set { mOnLoginDelegate = value; }
	}

	private OnLogoutDelegate mOnLogoutDelegate = null;
	public OnLogoutDelegate aOnLogoutDelegate
	{
		get { return mOnLogoutDelegate; }
		set { mOnLogoutDelegate = value; }
	}

	void Start()
	{
		if (vSignInSprite == null) Debug.LogError("vSignInSprite is empty - " + gameObject);
		if (vSignOutSprite == null) Debug.LogError("vSignOutSprite is empty - " + gameObject);
		if (vResultLabel == null) Debug.LogError("vResultLabel is empty - " + gameObject);
		
		// The result label stays hidden until a login or logout callback reports failure, and once
		// shown it stays visible.
		vResultLabel.gameObject.SetActive(false);

		if (vIsShowSignOut == true && vSignOutSprite == null) Debug.LogError("vSignOutSprite is empty - " + gameObject);

		AddLog("PlayData.sInstance.aGooglePlayUgs.aIsLogin="+PlayData.sInstance.aGooglePlayUgs.aIsLogin);
		if (PlayData.sInstance.aGooglePlayUgs.aIsLogin == false)
		{
			AddLog("PlayData.sInstance.aUserData.aIsEnableLogin="+PlayData.sInstance.aUserData.aIsEnableLogin);
			// Auto-login happens only if an earlier successful login stored the enable flag in
			// user data (see _OnLogin). Meanwhile the sign-in sprite is shown, and the callback
			// swaps it.
			if (PlayData.sInstance.aUserData.aIsEnableLogin == true)
			{
				PlayData.sInstance.aGooglePlayUgs.Login(_OnLogin);
			}
			vSignInSprite.gameObject.SetActive(true);
			if (vIsShowSignOut == true)
			{
				vSignOutSprite.gameObject.SetActive(false);
			}
			if (vGooglePlayButton != null) vGooglePlayButton.gameObject.SetActive(false);
		}
		else
		{
			vSignInSprite.gameObject.SetActive(false);
			if (vIsShowSignOut == true)
			{
				vSignOutSprite.gameObject.SetActive(true);
			}
			else
			{
				// The user is already signed in and there is no sign-out sprite to show, so the
				// button hides itself entirely.
				gameObject.SetActive(false);
			}
			
			if (vGooglePlayButton != null) vGooglePlayButton.gameObject.SetActive(true);
		}
		AddLog("Start() - " + this);
		UpdateState();
	}

	/// <summary>
	/// The current service state decides the action, so the same click signs in or signs out.
	/// Sprites change only later, in the callbacks.
	/// </summary>
	public void OnClick()
	{
		if (PlayData.sInstance.aGooglePlayUgs.aIsLogin == false)
		{
			PlayData.sInstance.aGooglePlayUgs.Login(_OnLogin);
		}
		else
		{
			PlayData.sInstance.aGooglePlayUgs.Logout(_OnLogout);
		}
	}
	
	public void UpdateState()
	{
	}
	
	public void AddLog(string pLog)
	{
		PlayData.sInstance.aGooglePlayUgs.AddLog(pLog);
	}

	private void _OnLogin(bool pIsSuccess)
	{
		AddLog("_OnLogin() pIsSuccess="+pIsSuccess);

		// The external handler runs before this component updates its own sprites and saved flag.
		if (mOnLoginDelegate != null)
		{
			mOnLoginDelegate.Invoke(pIsSuccess);
		}

		if (pIsSuccess == false)
		{
			vResultLabel.gameObject.SetActive(true);
			vResultLabel.text = "Failure";
		}
		else
		{
			// Saving the flag lets the next Start sign in automatically, and _OnLogout clears it
			// the same way.
			PlayData.sInstance.aUserData.EnableLogin(true);
			PlayData.sInstance.aUserData.Save();
			
			if (vIsShowSignOut == false)
			{
				gameObject.SetActive(false);
			}
			else
			{
				vSignInSprite.gameObject.SetActive(false);
				vSignOutSprite.gameObject.SetActive(true);
			}
			if (vGooglePlayButton != null) vGooglePlayButton.gameObject.SetActive(true);
		}
	}

	private void _OnLogout(bool pIsSuccess)
	{
		AddLog("_OnLogout() pIsSuccess="+pIsSuccess);
		
		if (mOnLogoutDelegate != null)
		{
			mOnLogoutDelegate.Invoke(pIsSuccess);
		}

		if (pIsSuccess == false)
		{
			vResultLabel.gameObject.SetActive(true);
			vResultLabel.text = "Failure";
		}
		else
		{
			PlayData.sInstance.aUserData.EnableLogin(false);
			PlayData.sInstance.aUserData.Save();
			
			if (vIsShowSignOut == false)
			{
				// Brings back the button that _OnLogin hid when vIsShowSignOut is false.
				gameObject.SetActive(true);
			}
			else
			{
				vSignInSprite.gameObject.SetActive(true);
				vSignOutSprite.gameObject.SetActive(false);
			}
			
			if (vGooglePlayButton != null) vGooglePlayButton.gameObject.SetActive(false);
		}
	}
}
