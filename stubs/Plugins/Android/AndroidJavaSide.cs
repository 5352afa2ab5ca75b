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
		string lPath = _GetRealPath(pArg);
		// The picture is loaded on a later frame.
		ServiceRunner.Later(delegate { _SendImage(lPath); });
		return lPath;
	}

	// A content:// URI maps under persistentDataPath.
	private static string _GetRealPath(string pUri)
	{
		Uri lUri = new Uri(pUri);
		return Application.persistentDataPath + "/" + lUri.Host + lUri.AbsolutePath;
	}

	private static void _SendImage(string pPath)
	{
		byte[] lImage = File.Exists(pPath) ? File.ReadAllBytes(pPath) : new Texture2D(cBlankImageSize, cBlankImageSize).EncodeToPNG();
		GameObject.Find(cReceiverName).SendMessage(cLoadImageMethod, Convert.ToBase64String(lImage));
	}
}
