using UnityEngine;

/// <summary>
/// Bridge to the game's Android Java side. Java answers asynchronously by a message to this
/// object, found by its name cObjectName, so the object is made once and kept across scenes.
/// </summary>
public class AndroidManager : MonoBehaviour
{
	public const string cObjectName = "AndroidManager";

	public delegate void OnLoadImageDelegate(string pBase64Image);

	// Receives the picture asked for by "getRealUri".
	public OnLoadImageDelegate mOnLoadImageDelegate;

	private static AndroidManager sInstance;

	public static AndroidManager GetInstance()
	{
		if (sInstance == null)
		{
			GameObject lGameObject = new GameObject(cObjectName);
			DontDestroyOnLoad(lGameObject);
			sInstance = lGameObject.AddComponent<AndroidManager>();
		}
		return sInstance;
	}

	public string CallJavaFuncString(string pFuncName, string pArg)
	{
		return AndroidJavaSide.CallStaticString(pFuncName, pArg);
	}

	// Message from the Java side.
	void OnLoadImage(string pBase64Image)
	{
		if (mOnLoadImageDelegate != null)
		{
			mOnLoadImageDelegate(pBase64Image);
		}
	}
}
