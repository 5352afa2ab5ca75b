using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Debug log of the service wrappers: keeps the last cMaxLogCount lines and prints each one.
/// </summary>
public class LogPanel : MonoBehaviour
{
	public const int cMaxLogCount = 100;

	private List<string> mLogs = new List<string>();

	public void AddLog(string pLog)
	{
		if (mLogs.Count >= cMaxLogCount)
		{
			mLogs.RemoveAt(0);
		}
		mLogs.Add(pLog);
		Debug.Log(pLog);
	}
}
