// Stand-in for the native part of Unity's player: the frame loop, scenes, object lifetimes and input feeding.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const float cFrameTime = 1f / 30f;

		public static Action<string> sLogHandler = Console.WriteLine;

		internal static readonly List<GameObject> sObjects = new List<GameObject>();      // every live GameObject, prefabs included, creation order
		internal static readonly List<MonoBehaviour> sScripts = new List<MonoBehaviour>(); // every live script, creation order
		internal static int sFrame;
		internal static bool sBuilding;   // a scene builder runs: Awake and OnEnable wait
		internal static string sPendingLoad;
		internal static bool sQuitRequested;
		static bool sQuitSent;
		static readonly List<string> sSceneNames = new List<string>();
		static readonly Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static string sSceneName;

		public static bool aIsQuitRequested { get { return sQuitRequested; } }
		public static string aSceneName { get { return sSceneName; } }
		/// <summary>
		/// Grows by a fixed 1/30 s per frame, unlike Unity's real time, which follows the wall
		/// clock.
		/// </summary>
		public static float aRealTime { get { return (float)(sFrame * (double)cFrameTime); } }

		// the scene's index is its registration order (Unity's build index)
		public static void RegisterScene(string pName, Action pBuilder)
		{
			if (!sBuilders.ContainsKey(pName)) sSceneNames.Add(pName);
			sBuilders[pName] = pBuilder;
		}

		public static void LoadScene(string pName)
		{
			sPendingLoad = null;
			Load(pName);
		}

		public static void RunFrame()
		{
			sFrame++;
			Time.BeginFrame();
			Input.BeginFrame();
			MonoBehaviour[] lScripts = sScripts.ToArray();
			// every pending Start before the Updates
			foreach (MonoBehaviour lScript in lScripts)
			{
				if (lScript.mEnableCalled && !lScript.mStarted && !lScript.mDestroyed)
				{
					lScript.mStarted = true;
					Messages.Send(lScript, "Start", null, 0);
				}
			}
			foreach (MonoBehaviour lScript in lScripts)
			{
				if (lScript.mEnableCalled && lScript.mStarted && !lScript.mDestroyed) Messages.Send(lScript, "Update", null, 0);
			}
			Coroutine.RunFrame();
			// Physics steps once per frame by deltaTime, after the Updates and coroutines. Unity
			// steps physics at a fixed timestep before Update, as often as the frame needs.
			Physics.Step(Time.deltaTime);
			// end of frame
			Coroutine.RunEndOfFrame();
			DestroyQueued();
			// Frames still run after a quit, and stopping is left to whoever calls RunFrame
			// (aIsQuitRequested). In Unity, Quit ends the player.
			if (sQuitRequested && !sQuitSent)
			{
				sQuitSent = true;
				SendToAll("OnApplicationQuit", null, 0);
				DestroyQueued();
				PlayerPrefs.Save();
			}
			if (sPendingLoad != null)
			{
				string lName = sPendingLoad;
				sPendingLoad = null;
				Load(lName);
			}
			Input.EndFrame();
		}

		public static List<GameObject> GetSceneObjects()
		{
			List<GameObject> lList = new List<GameObject>();
			foreach (GameObject lGameObject in sObjects)
			{
				if (!lGameObject.aIsPrefab) lList.Add(lGameObject);
			}
			return lList;
		}

		public static GameObject CreatePrefab(string pName)
		{
			GameObject lGameObject = new GameObject(pName);
			lGameObject.mPrefab = true;
			return lGameObject;
		}

		public static void Reset()
		{
			foreach (GameObject lGameObject in sObjects.ToArray()) MarkDestroyed(lGameObject);
			sObjects.Clear();
			sScripts.Clear();
			sDestroyQueue.Clear();
			sSceneNames.Clear();
			sBuilders.Clear();
			sSceneName = null;
			sPendingLoad = null;
			sQuitRequested = false;
			sQuitSent = false;
			sBuilding = false;
			sFrame = 0;
			Coroutine.Reset();
			Time.Reset();
			Input.Reset();
			Random.Reset();
			PlayerPrefs.Reset();
			RenderSettings.Reset();
			Social.Reset();
			Screen.sleepTimeout = -2;
		}

		public static void SetTouch(Vector2 pPosition, TouchPhase pPhase) { Input.SetTouch(pPosition, pPhase); }
		public static void PressKey(KeyCode pKey) { Input.PressKey(pKey); }
		public static void SetAcceleration(Vector3 pAcceleration) { Input.SetAcceleration(pAcceleration); }

		public static void SetFocus(bool pFocus) { SendToAll("OnApplicationFocus", pFocus, 1); }

		// ---- engine internals ----

		// scene index of a registered scene, -1 if none
		internal static int SceneIndex(string pName) { return sSceneNames.IndexOf(pName); }

		static void SendToAll(string pMessage, object pArg, int pArgCount)
		{
			foreach (MonoBehaviour lScript in sScripts.ToArray())
			{
				if (!lScript.mDestroyed && lScript.mAwoken && lScript.mGameObject.activeInHierarchy) Messages.Send(lScript, pMessage, pArg, pArgCount);
			}
		}

		// unloads every object not kept, builds the scene, wakes it, tells the kept objects
		static void Load(string pName)
		{
			Action lBuilder;
			if (!sBuilders.TryGetValue(pName, out lBuilder))
			{
				Debug.LogError("Level '" + pName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			List<GameObject> lKept = new List<GameObject>();
			foreach (GameObject lGameObject in sObjects.ToArray())
			{
				if (lGameObject.mDestroyed || (object)lGameObject.mTransform.mParent != null || lGameObject.mPrefab) continue;
				if (lGameObject.mKept) lKept.Add(lGameObject);
				else DestroyNow(lGameObject);
			}
			sSceneName = pName;
			sBuilding = true;
			lBuilder();
			sBuilding = false;
			// every Awake, then every OnEnable
			foreach (MonoBehaviour lScript in sScripts.ToArray())
			{
				if (!lScript.mAwoken && !lScript.mDestroyed && lScript.mGameObject.activeInHierarchy)
				{
					lScript.mAwoken = true;
					Messages.Send(lScript, "Awake", null, 0);
				}
			}
			// Unity instead sends each script's OnEnable right after that script's Awake.
			foreach (MonoBehaviour lScript in sScripts.ToArray()) UpdateEnabledState(lScript);
			int lIndex = SceneIndex(pName);
			// Only the kept objects get OnLevelWasLoaded here; Unity also sends it to the scripts
			// of the scene just loaded.
			foreach (GameObject lRoot in lKept)
			{
				foreach (MonoBehaviour lScript in ScriptsUnder(lRoot))
				{
					if (lScript.mAwoken && lScript.mGameObject.activeInHierarchy) Messages.Send(lScript, "OnLevelWasLoaded", lIndex, 1);
				}
			}
		}

		// the scripts of an object and its descendants, depth first
		static List<MonoBehaviour> ScriptsUnder(GameObject pGameObject)
		{
			List<MonoBehaviour> lList = new List<MonoBehaviour>();
			AddScripts(pGameObject, lList);
			return lList;
		}

		static void AddScripts(GameObject pGameObject, List<MonoBehaviour> pList)
		{
			foreach (Component lComponent in pGameObject.mComponents)
			{
				if (lComponent is MonoBehaviour) pList.Add((MonoBehaviour)lComponent);
			}
			foreach (Transform lChild in pGameObject.mTransform.mChildren) AddScripts(lChild.mGameObject, pList);
		}

		// Awake once the object is active (unless a scene is being built), then OnEnable if enabled
		internal static void WakeScript(MonoBehaviour pScript)
		{
			if (sBuilding || pScript.mDestroyed) return;
			if (!pScript.mAwoken)
			{
				pScript.mAwoken = true;
				Messages.Send(pScript, "Awake", null, 0);
			}
			UpdateEnabledState(pScript);
		}

		// OnEnable / OnDisable when whether the script runs changed
		internal static void UpdateEnabledState(MonoBehaviour pScript)
		{
			bool lRuns = pScript.mAwoken && pScript.mEnabled && !pScript.mDestroyed && pScript.mGameObject.activeInHierarchy;
			if (lRuns == pScript.mEnableCalled) return;
			pScript.mEnableCalled = lRuns;
			Messages.Send(pScript, lRuns ? "OnEnable" : "OnDisable", null, 0);
		}

		// an object (and those of its children that follow it) became active or inactive in the hierarchy
		internal static void ActivationChanged(GameObject pGameObject, bool pActive)
		{
			foreach (MonoBehaviour lScript in ScriptsUnder(pGameObject))
			{
				if (pActive)
				{
					if (lScript.mGameObject.activeInHierarchy) WakeScript(lScript);
				}
				else
				{
					Coroutine.Stop(lScript, null);
					UpdateEnabledState(lScript);
				}
			}
		}

		internal static void QueueDestroy(Object pObject)
		{
			sDestroyQueue.Add(pObject);
		}

		static void DestroyQueued()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object lObject = sDestroyQueue[0];
				sDestroyQueue.RemoveAt(0);
				DestroyNow(lObject);
			}
		}

		// OnDisable for the running scripts, then gone
		internal static void DestroyNow(Object pObject)
		{
			// Neither branch sends OnDestroy, unlike Unity, which calls it on every destroyed
			// script that had its Awake.
			if (pObject.mDestroyed) return;
			GameObject lGameObject = pObject as GameObject;
			Component lComponent = pObject as Component;
			if (lGameObject != null)
			{
				foreach (MonoBehaviour lScript in ScriptsUnder(lGameObject))
				{
					Coroutine.Stop(lScript, null);
					if (lScript.mEnableCalled)
					{
						lScript.mEnableCalled = false;
						Messages.Send(lScript, "OnDisable", null, 0);
					}
				}
				Transform lParent = lGameObject.mTransform.mParent;
				if ((object)lParent != null) lParent.mChildren.Remove(lGameObject.mTransform);
				MarkDestroyed(lGameObject);
			}
			else if (lComponent != null)
			{
				MonoBehaviour lScript = lComponent as MonoBehaviour;
				if ((object)lScript != null)
				{
					Coroutine.Stop(lScript, null);
					if (lScript.mEnableCalled)
					{
						lScript.mEnableCalled = false;
						Messages.Send(lScript, "OnDisable", null, 0);
					}
					sScripts.Remove(lScript);
				}
				lComponent.mGameObject.mComponents.Remove(lComponent);
				lComponent.mDestroyed = true;
			}
			else pObject.mDestroyed = true;
		}

		// the object, its components and its descendants
		static void MarkDestroyed(GameObject pGameObject)
		{
			pGameObject.mDestroyed = true;
			sObjects.Remove(pGameObject);
			foreach (Component lComponent in pGameObject.mComponents)
			{
				lComponent.mDestroyed = true;
				if (lComponent is MonoBehaviour) sScripts.Remove((MonoBehaviour)lComponent);
			}
			foreach (Transform lChild in pGameObject.mTransform.mChildren) MarkDestroyed(lChild.mGameObject);
		}
	}
}
