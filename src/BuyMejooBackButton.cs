/*
 * Closes the mejoo purchase panel on a click or when Backspace or Escape is released; Start only
 * logs an unassigned panel reference.
 */
using UnityEngine;

public class BuyMejooBackButton : MonoBehaviour
{
    public GameObject vBuyMejooPanelObject;

    void Start()
    {
        if (vBuyMejooPanelObject == null)
        {
            Debug.LogError("vBuyMejooPanelObject is empty - " + gameObject);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape))
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        vBuyMejooPanelObject.SetActive(false);
    }
}
