// Stand-in for the game's Android Java side (the activity AndroidManager calls into): getRealUri
// resolves a picture URI to a local path and, on a later frame, sends the picture back base64
// encoded to the AndroidManager object by name, as UnitySendMessage does. The picture is the file
// at that path, or a blank PNG when there is none.
using System;
using System.IO;
using UnityEngine;

public static class AndroidJavaSide
{
	private const string cReceiverName = "AndroidManager";
	private const string cLoadImageMethod = "OnLoadImage";
	private const int cBlankImageSize = 64;

	public static string CallStaticString(string pFuncName, string pArg)
	{
		if (pFuncName != "getRealUri")
		{
			Debug.LogError("AndroidJavaSide: no method " + pFuncName);
			return null;
		}

		string lPath = _GetRealPath(pArg);
		// The picture is loaded on a later frame.
		ServiceRunner.Later(delegate { _SendImage(lPath); });
		return lPath;
	}

	// file:// gives its local path; other URIs (content://…) map under persistentDataPath.
	private static string _GetRealPath(string pUri)
	{
		Uri lUri;
		if (Uri.TryCreate(pUri, UriKind.Absolute, out lUri) == false)
		{
			return pUri;
		}
		if (lUri.IsFile)
		{
			return lUri.LocalPath;
		}
		return Application.persistentDataPath + "/" + lUri.Host + lUri.AbsolutePath;
	}

	private static void _SendImage(string pPath)
	{
		byte[] lImage = File.Exists(pPath) ? File.ReadAllBytes(pPath) : new Texture2D(cBlankImageSize, cBlankImageSize).EncodeToPNG();
		GameObject lReceiver = GameObject.Find(cReceiverName);
		if (lReceiver == null)
		{
			Debug.LogError("AndroidJavaSide: no receiver " + cReceiverName);
			return;
		}
		lReceiver.SendMessage(cLoadImageMethod, Convert.ToBase64String(lImage));
	}
}
