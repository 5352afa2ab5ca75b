// Stand-in for Unity's Component: something attached to a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		internal override Object aNameOwner { get { return mGameObject; } }

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.mTransform; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(System.Type pType) { return mGameObject.GetComponent(pType); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }

		// Unity 4 shortcut properties
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
		public AudioSource audio { get { return mGameObject.audio; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Light light { get { return mGameObject.light; } }
		public Animation animation { get { return mGameObject.animation; } }
		public GUIText guiText { get { return mGameObject.guiText; } }
		public GUITexture guiTexture { get { return mGameObject.guiTexture; } }
	}
}
