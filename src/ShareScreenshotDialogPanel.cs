/*
 * Switches the share dialog between its two variants. EnableAddBomb activates exactly one of the
 * two objects, as ShareScreenshotButton.OnClick asks based on the share cooldown.
 */
using UnityEngine;

public class ShareScreenshotDialogPanel : MonoBehaviour
{
	public GameObject paramShareScreenshotAndAddBombObject;
	public GameObject paramShareScreenshotOnlyObject;
	
	void Start()
	{
		if (paramShareScreenshotAndAddBombObject == null) Debug.LogError("paramShareScreenshotAndAddBombObject is empty - " + gameObject);
		if (paramShareScreenshotOnlyObject == null) Debug.LogError("paramShareScreenshotOnlyObject is empty - " + gameObject);
	}
	
	public void EnableAddBomb(bool pEnableAddBomb)
	{
		// true shows the share-and-add-bomb object and false shows the share-only object, so both
		// are never active together.
		paramShareScreenshotAndAddBombObject.SetActive(pEnableAddBomb);
		paramShareScreenshotOnlyObject.SetActive(!pEnableAddBomb);
	}
}
