/*
 * Answers no to the level-up confirmation: tells the upgrade controller to cancel the pending
 * level-up, then hides the dialog. Start only logs unassigned references.
 */
using UnityEngine;

public class LevelUpNoButton : MonoBehaviour
{
    public UpgradeControlScript upgradeControlScript;
    public GameObject dialogObject;

    void Start()
    {
        if (upgradeControlScript == null)
        {
            Debug.LogError("upgradeControlScript is empty - " + gameObject);
        }
        if (dialogObject == null)
        {
            Debug.LogError("dialogObject is empty - " + gameObject);
        }
    }

    public void OnClick()
    {
        upgradeControlScript.CancelLevelUp();
        dialogObject.SetActive(false);
    }
} // class
