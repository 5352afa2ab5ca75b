// Stand-in for Unity's Object: base of engine objects; a destroyed object compares equal to null.
namespace UnityEngine
{
	public class Object
	{
		internal string mName = "";
		internal bool mDestroyed;

		public string name
		{
			get { return aNameOwner.mName; }
			set { aNameOwner.mName = value; }
		}

		// components share their GameObject's name
		internal virtual Object aNameOwner { get { return this; } }

		internal static bool IsNull(Object pObject)
		{
			return (object)pObject == null || pObject.mDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool lXNull = IsNull(x), lYNull = IsNull(y);
			if (lXNull || lYNull) return lXNull && lYNull;
			return (object)x == (object)y;
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object pOther)
		{
			if (pOther != null && !(pOther is Object)) return false;
			return this == (Object)pOther;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		// "name (Type)", as Unity prints objects
		public override string ToString()
		{
			return mDestroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		// copies a GameObject hierarchy (or a component's whole GameObject) into the scene
		public static Object Instantiate(Object pOriginal)
		{
			return Cloner.Instantiate(pOriginal, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
		{
			return Cloner.Instantiate(pOriginal, true, pPosition, pRotation);
		}

		// takes effect at the end of the frame
		public static void Destroy(Object pObject)
		{
			Host.QueueDestroy(pObject);
		}

		public static void DestroyObject(Object pObject)
		{
			Host.QueueDestroy(pObject);
		}

		// keeps the object's root GameObject through scene loads
		public static void DontDestroyOnLoad(Object pTarget)
		{
			GameObject lGameObject = pTarget as GameObject;
			if ((object)lGameObject == null) lGameObject = ((Component)pTarget).mGameObject;
			lGameObject.aRoot.mKept = true;
		}
	}
}
