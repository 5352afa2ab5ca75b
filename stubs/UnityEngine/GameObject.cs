// Stand-in for Unity's GameObject: named, tagged, (in)active holder of components in the scene or in a prefab.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal readonly Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mPrefab;   // a prefab root (Host.CreatePrefab): outside the scene
		internal bool mKept;     // a root kept by DontDestroyOnLoad
		string mTag = "Untagged";

		public GameObject(string pName)
		{
			mName = pName;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			Host.sObjects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		public string tag { get { return mTag; } set { mTag = value; } }
		public bool activeSelf { get { return mActiveSelf; } }

		// active itself and all its parents, in the scene (prefabs never are)
		public bool activeInHierarchy
		{
			get
			{
				if (mDestroyed || !mActiveSelf) return false;
				Transform lParent = mTransform.mParent;
				return lParent == null ? !mPrefab : lParent.mGameObject.activeInHierarchy;
			}
		}

		internal GameObject aRoot
		{
			get
			{
				Transform lTransform = mTransform;
				while ((object)lTransform.mParent != null) lTransform = lTransform.mParent;
				return lTransform.mGameObject;
			}
		}

		internal bool aIsPrefab { get { return aRoot.mPrefab; } }

		public void SetActive(bool pValue)
		{
			if (mActiveSelf == pValue) return;
			bool lWasActive = activeInHierarchy;
			mActiveSelf = pValue;
			if (lWasActive != activeInHierarchy) Host.ActivationChanged(this, !lWasActive);
		}

		// the first component that is a T (derived classes and interfaces included)
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type pType)
		{
			foreach (Component lComponent in mComponents)
			{
				if (!lComponent.mDestroyed && pType.IsInstanceOfType(lComponent)) return lComponent;
			}
			return null;
		}

		// on this object or its children, depth first, active objects only
		public T GetComponentInChildren<T>()
		{
			return (T)(object)FindInChildren(this, typeof(T));
		}

		static Component FindInChildren(GameObject pGameObject, Type pType)
		{
			if (!pGameObject.activeInHierarchy) return null;
			Component lFound = pGameObject.GetComponent(pType);
			if ((object)lFound != null) return lFound;
			foreach (Transform lChild in pGameObject.mTransform.mChildren)
			{
				lFound = FindInChildren(lChild.mGameObject, pType);
				if ((object)lFound != null) return lFound;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Awake / OnEnable run now when the object is active (deferred while a scene is being built)
		public Component AddComponent(Type pType)
		{
			foreach (RequireComponent lRequire in pType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if ((object)GetComponent(lRequire.mType) == null) AddComponent(lRequire.mType);
			}
			Component lComponent = (Component)Activator.CreateInstance(pType, true);
			lComponent.mGameObject = this;
			mComponents.Add(lComponent);
			MonoBehaviour lScript = lComponent as MonoBehaviour;
			if ((object)lScript != null)
			{
				Host.sScripts.Add(lScript);
				if (activeInHierarchy) Host.WakeScript(lScript);
			}
			return lComponent;
		}

		// calls the method of that name (private or inherited) on every script of the object;
		// a parameterless method accepts a call with an argument
		public void SendMessage(string pMethodName, object pValue = null)
		{
			bool lReceived = false;
			foreach (Component lComponent in mComponents.ToArray())
			{
				MonoBehaviour lScript = lComponent as MonoBehaviour;
				if ((object)lScript == null || lScript.mDestroyed) continue;
				if (Messages.Send(lScript, pMethodName, pValue, pValue == null ? 0 : 1)) lReceived = true;
			}
			if (!lReceived) Debug.LogError("SendMessage " + pMethodName + " has no receiver!");
		}

		// the first active scene object with exactly this name (kept objects included)
		public static GameObject Find(string pName)
		{
			foreach (GameObject lGameObject in Host.sObjects)
			{
				if (lGameObject.mName == pName && lGameObject.activeInHierarchy) return lGameObject;
			}
			return null;
		}

		// Unity 4 shortcut properties
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
