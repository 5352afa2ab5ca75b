using UnityEngine;

/// <summary>
/// Wraps in-app billing: buys the SKU of a SkuButton and, once paid, lets the button credit the
/// Mejoo. Arrays are indexed by SKU id. Works while its object is inactive (the billing plug-in
/// answers from its own object).
/// </summary>
public class GoogleIABObject : MonoBehaviour
{
	// Store product id of SKU id n: cProductIdPrefix + n.
	public const string cProductIdPrefix = "mejoo_";

	public LogPanel vLogPanel;
	public int[] vSkuCounts;
	public int[] vSkuPrices;
	/// <summary>
	/// Event bonus as a fraction of the SKU count; 0 for none.
	/// </summary>
	public float vSkuCountBonusRate = 0f;

	public LogPanel aLogPanel
	{
		get { return vLogPanel; }
		set { vLogPanel = value; }
	}

	public float aSkuCountBonusRate
	{
		get { return vSkuCountBonusRate; }
	}

	public void PurchaseProduct(SkuButton pSkuButton)
	{
		string lProductId = cProductIdPrefix + pSkuButton.aCurrentSkuId;
		_AddLog("PurchaseProduct() " + lProductId);
		GoogleIAB.PurchaseProduct(lProductId, (string pProductId, bool pIsPaid) => _OnPurchase(pSkuButton, pProductId, pIsPaid));
	}

	private void _OnPurchase(SkuButton pSkuButton, string pProductId, bool pIsPaid)
	{
		_AddLog("_OnPurchase() " + pProductId + " paid=" + pIsPaid);
		// The button is gone if the scene changed meanwhile; nothing is credited then.
		if (pIsPaid == true && pSkuButton != null)
		{
			pSkuButton.UseSku();
		}
	}

	private void _AddLog(string pLog)
	{
		if (vLogPanel != null)
		{
			vLogPanel.AddLog(pLog);
		}
	}
}
