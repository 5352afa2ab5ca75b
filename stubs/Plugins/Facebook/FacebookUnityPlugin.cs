// Stand-in for the native Facebook plug-in used by FacebookObjectEx: a photo post logs in first when needed (answering OnLoginSuccess, the post is dropped), else writes the PNG into persistentDataPath and answers OnUploadScreenshotSuccess; answers are sent by name on a later frame to the FacebookObjectEx object.
using UnityEngine;

public static class FacebookUnityPlugin
{
	static bool sIsLoggedIn;

	// the native log is the Debug.Log lines
	public static void EnableLog() { }

	public static void Init(string pAppId, string[] pPermissions) { }

	public static void PostPhoto(byte[] pImage)
	{
		if (!sIsLoggedIn)
		{
			ServiceRunner.Later(delegate
			{
				sIsLoggedIn = true;
				Send("OnLoginSuccess");
			});
			return;
		}
		FacebookPlugin.WritePost(pImage, null);
		ServiceRunner.Later(delegate { Send("OnUploadScreenshotSuccess"); });
	}

	// as UnitySendMessage: to the active object holding the wrapper, lost if there is none
	static void Send(string pMethodName)
	{
		foreach (GameObject lGameObject in Host.GetSceneObjects())
		{
			if (lGameObject.activeInHierarchy && lGameObject.GetComponent<FacebookObjectEx>() != null)
			{
				lGameObject.SendMessage(pMethodName);
				return;
			}
		}
	}

	internal static void Reset() { sIsLoggedIn = false; }
}
