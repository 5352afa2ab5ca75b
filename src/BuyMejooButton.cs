/*
 * Opens the in-app purchase panel on click; Start hides the panel so it stays closed until then.
 */
using UnityEngine;

public class BuyMejooButton : MonoBehaviour
{
    public GameObject vIABPanelObject;

    void Start()
    {
        if (vIABPanelObject == null)
        {
            Debug.LogError("vIABPanelObject is empty - " + gameObject);
        }
        vIABPanelObject.SetActive(false);
    }

    public void OnClick()
    {
        vIABPanelObject.SetActive(true);
    }
} // class
