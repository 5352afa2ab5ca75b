// Stand-in for the game's Android Java side (the activity AndroidManager calls into): getRealUri
// resolves a picture URI to a local path and, on a later frame, sends the picture back base64
// encoded to the AndroidManager object by name, as UnitySendMessage does. The picture is the file
// at that path, or a blank PNG when there is none.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class AndroidJavaSide : MonoBehaviour
{
	private const string cReceiverName = "AndroidManager";
	private const string cLoadImageMethod = "OnLoadImage";
	private const int cBlankImageSize = 64;

	private static AndroidJavaSide sInstance;

	public static string CallStaticString(string pFuncName, string pArg)
	{
		if (pFuncName != "getRealUri")
		{
			Debug.LogError("AndroidJavaSide: no method " + pFuncName);
			return null;
		}

		string lPath = _GetRealPath(pArg);
		// The Java side's own object, kept across scenes, loads the picture on a later frame.
		if (sInstance == null)
		{
			GameObject lGameObject = new GameObject("AndroidJavaSide");
			DontDestroyOnLoad(lGameObject);
			sInstance = lGameObject.AddComponent<AndroidJavaSide>();
		}
		sInstance.StartCoroutine(sInstance._SendImage(lPath));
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

	private IEnumerator _SendImage(string pPath)
	{
		yield return null;
		byte[] lImage = File.Exists(pPath) ? File.ReadAllBytes(pPath) : new Texture2D(cBlankImageSize, cBlankImageSize).EncodeToPNG();
		GameObject lReceiver = GameObject.Find(cReceiverName);
		if (lReceiver == null)
		{
			Debug.LogError("AndroidJavaSide: no receiver " + cReceiverName);
			yield break;
		}
		lReceiver.SendMessage(cLoadImageMethod, Convert.ToBase64String(lImage));
	}
}
