// Stand-in for NGUI's NGUITools: the helper the game calls.
using UnityEngine;

public static class NGUITools
{
	// the first T on the object or one of its ancestors, or null
	public static T FindInParents<T>(GameObject pGameObject) where T : Component
	{
		for (Transform lTransform = pGameObject.transform; lTransform != null; lTransform = lTransform.parent)
		{
			T lComponent = lTransform.GetComponent<T>();
			if (lComponent != null) return lComponent;
		}
		return null;
	}
}
