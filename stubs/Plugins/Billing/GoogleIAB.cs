// Stand-in for the Google in-app billing plug-in: a purchase is answered on a later frame through
// the caller's callback, and the answer is always "not paid", unless a test has called
// PayNextPurchase (nothing in the game or the player calls it).
using UnityEngine;

public static class GoogleIAB
{
	public delegate void OnPurchaseDelegate(string pProductId, bool pIsPaid);

	private static bool sPayNextPurchase;

	// Tests only: the next purchase is paid.
	public static void PayNextPurchase()
	{
		sPayNextPurchase = true;
	}

	public static void PurchaseProduct(string pProductId, OnPurchaseDelegate pOnPurchase)
	{
		bool lIsPaid = sPayNextPurchase;
		sPayNextPurchase = false;
		ServiceRunner.Later(delegate
		{
			Debug.Log("GoogleIAB: " + pProductId + (lIsPaid ? " paid" : " not paid"));
			pOnPurchase(pProductId, lIsPaid);
		});
	}
}
