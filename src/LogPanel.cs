using UnityEngine;

/// <summary>
/// Debug log of the service wrappers: prints each line.
/// </summary>
public class LogPanel : MonoBehaviour
{
	public void AddLog(string pLog)
	{
		Debug.Log(pLog);
	}
}
