// Stand-in for the native side of the sign-in and sharing plug-ins: their answers come back on a later frame, on the main thread, as the plug-ins' callbacks do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceRunner : MonoBehaviour
{
	static ServiceRunner sInstance;

	// each answer with the time it was asked for; it runs on the first frame after that
	readonly List<KeyValuePair<float, Action>> mQueue = new List<KeyValuePair<float, Action>>();

	// runs pAction on a later frame, from a kept hidden object made on demand
	internal static void Later(Action pAction)
	{
		if (sInstance == null)
		{
			GameObject lGameObject = new GameObject("_ServiceRunner");
			DontDestroyOnLoad(lGameObject);
			sInstance = lGameObject.AddComponent<ServiceRunner>();
		}
		sInstance.mQueue.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup, pAction));
	}

	// tests and the player, after Host.Reset: forgets sessions and the wrappers' handlers (a new app run)
	public static void ResetServices()
	{
		Ugs.Client.Reset();
		Ugs.Game.Reset();
		FacebookPlugin.Reset();
		FacebookEventManager.Reset();
		FacebookUnityPlugin.Reset();
	}

	void Update()
	{
		float lNow = Time.realtimeSinceStartup;
		List<KeyValuePair<float, Action>> lDue = mQueue.FindAll(delegate(KeyValuePair<float, Action> pEntry) { return pEntry.Key < lNow; });
		mQueue.RemoveAll(delegate(KeyValuePair<float, Action> pEntry) { return pEntry.Key < lNow; });
		foreach (KeyValuePair<float, Action> lEntry in lDue)
		{
			// each answer is its own native call: one failing does not stop the others
			try
			{
				lEntry.Value();
			}
			catch (Exception lException)
			{
				Debug.LogException(lException);
			}
		}
	}
}
