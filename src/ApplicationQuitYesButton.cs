/*
 * Quits the application on click, first putting the button back to the scale recorded in Awake so
 * the press effect does not linger.
 */
using UnityEngine;
using System.Collections;

public class ApplicationQuitYesButton : MonoBehaviour
{
	public GameObject dialogObject;

	private Vector3 mBaseScale;

	void Awake()
	{
		mBaseScale = this.transform.localScale;
	}

	void Start()
	{
		if (dialogObject == null)
		{
			Debug.LogError("dialogObject is empty - " + this);
			return;
		}
	}

	public void OnClick()
	{
		StartCoroutine(_Quit());
	}

	IEnumerator _Quit()
	{
		// UIButtonScale is disabled before the reset so it stops changing the scale afterwards.
		UIButtonScale lButtonScale = gameObject.GetComponent<UIButtonScale>();
		if (lButtonScale != null)
		{
			lButtonScale.enabled = false;
		}
		this.transform.localScale = mBaseScale;
		// Two frames pass between the scale reset and Application.Quit.
		yield return null;
		yield return null;
		Application.Quit();
	}
}
