// Stand-in for the Google in-app billing plug-in: a purchase is answered on a later frame through
// the caller's callback, and the answer is always "not paid", unless a test has called
// PayNextPurchase (nothing in the game or the player calls it).
using System.Collections;
using UnityEngine;

public class GoogleIAB : MonoBehaviour
{
	public delegate void OnPurchaseDelegate(string pProductId, bool pIsPaid);

	private static GoogleIAB sInstance;
	private static bool sPayNextPurchase;

	// Tests only: the next purchase is paid.
	public static void PayNextPurchase()
	{
		sPayNextPurchase = true;
	}

	public static void PurchaseProduct(string pProductId, OnPurchaseDelegate pOnPurchase)
	{
		// The plug-in's own object, kept across scenes, answers from a coroutine.
		if (sInstance == null)
		{
			GameObject lGameObject = new GameObject("GoogleIAB");
			DontDestroyOnLoad(lGameObject);
			sInstance = lGameObject.AddComponent<GoogleIAB>();
		}
		bool lIsPaid = sPayNextPurchase;
		sPayNextPurchase = false;
		sInstance.StartCoroutine(sInstance._Answer(pProductId, lIsPaid, pOnPurchase));
	}

	private IEnumerator _Answer(string pProductId, bool pIsPaid, OnPurchaseDelegate pOnPurchase)
	{
		yield return null;
		Debug.Log("GoogleIAB: " + pProductId + (pIsPaid ? " paid" : " not paid"));
		pOnPurchase(pProductId, pIsPaid);
	}
}
