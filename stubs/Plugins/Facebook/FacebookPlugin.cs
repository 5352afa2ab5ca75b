// Stand-in for the Android Facebook plug-in used by FacebookObject (FacebookPlugin, FacebookEventManager): login succeeds on a later frame; a wall post writes the PNG into persistentDataPath and completes on a later frame.
using System;
using System.IO;
using UnityEngine;

public class FacebookPlugin
{
	static bool sIsLoggedIn;	// the native session outlives the wrapper

	public void Init(string pAppId) { }

	public bool isLoggedIn() { return sIsLoggedIn; }

	public void login()
	{
		ServiceRunner.Later(delegate
		{
			sIsLoggedIn = true;
			FacebookEventManager.LoginSucceeded();
		});
	}

	public void postImageOnWall(byte[] pImage, string pMessage)
	{
		if (!sIsLoggedIn)
		{
			ServiceRunner.Later(delegate { FacebookEventManager.PostFailed("not logged in"); });
			return;
		}
		WritePost(pImage, pMessage);
		ServiceRunner.Later(delegate { FacebookEventManager.PostCompleted(); });
	}

	// persistentDataPath/facebook-post-<n>.png, the first free n from 1
	internal static void WritePost(byte[] pImage, string pMessage)
	{
		string lPath;
		int lNumber = 0;
		do
		{
			lNumber++;
			lPath = Path.Combine(Application.persistentDataPath, "facebook-post-" + lNumber + ".png");
		}
		while (File.Exists(lPath));
		File.WriteAllBytes(lPath, pImage);
		Debug.Log("[Facebook] Photo posted: " + Path.GetFileName(lPath) + (pMessage != null ? " \"" + pMessage + "\"" : ""));
	}

	internal static void Reset() { sIsLoggedIn = false; }
}

public class FacebookEventManager
{
	public static event Action onLoginSuccess;
	public static event Action<string> onLoginError;
	public static event Action onLoginCancel;
	public static event Action onLogoutFinish;
	public static event Action onPostComplete;
	public static event Action<string> onPostError;
	public static event Action onPostCancel;

	internal static void LoginSucceeded() { if (onLoginSuccess != null) onLoginSuccess(); }
	internal static void PostCompleted() { if (onPostComplete != null) onPostComplete(); }
	internal static void PostFailed(string pError) { if (onPostError != null) onPostError(pError); }

	internal static void Reset()
	{
		onLoginSuccess = null;
		onLoginError = null;
		onLoginCancel = null;
		onLogoutFinish = null;
		onPostComplete = null;
		onPostError = null;
		onPostCancel = null;
	}
}
