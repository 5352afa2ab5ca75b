/*
 * Waits vLogoDelay seconds after the scene starts, then loads the Loading scene.
 */
using UnityEngine;
using System.Collections;

public class LoadLoading : MonoBehaviour
{
	public float vLogoDelay = 0.5f;

	public void Start()
	{
		StartCoroutine(GoToLoading());
	}

	public IEnumerator GoToLoading()	
	{	
		yield return new WaitForSeconds(vLogoDelay);

		Application.LoadLevel("Loading");
	}
}
