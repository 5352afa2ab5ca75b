// Stand-in for Unity's Component: something attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		internal override Object aNameOwner { get { return mGameObject; } }

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.mTransform; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }

		// Unity 4 shortcut properties
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return mGameObject.light; } }
		public Animation animation { get { return mGameObject.animation; } }
	}
}
