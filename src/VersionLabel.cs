/*
 * Start only logs an error when no label is assigned.
 */
using UnityEngine;

public class VersionLabel : MonoBehaviour
{
	public UILabel vLabel;


	public void Start()
	{
		if (vLabel == null)
		{
			Debug.LogError("vLabel is empty - " + this);
			return;
		}
	}
}
