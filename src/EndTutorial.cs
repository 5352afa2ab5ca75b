/*
 * Deactivates its own GameObject when DisableTutorialObject is called; the float argument is not
 * read, and Start is empty.
 */
using UnityEngine;

public class EndTutorial : MonoBehaviour
{
	//==================================================
	// 
	// public Property Value Method
	//
	//==================================================
	public void DisableTutorialObject(float pParam)
	{
		gameObject.SetActive(false);
	}

	//==================================================
	// 
	// Unity Method
	//
	//==================================================
	void Start() 
	{
	}
}
