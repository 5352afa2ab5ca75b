// Stand-in for Unity's Transform: position, rotation and scale in a parent hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition = Vector3.zero;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 lLocal = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? lLocal : mParent.localToWorldMatrix * lLocal;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.localToWorldMatrix.MultiplyPoint3x4(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		// the world scale, ignoring the skew of rotated non-uniform parents
		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		// setting keeps the world position, rotation and scale
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Transform lParent = value;
				if ((object)lParent == (object)mParent) return;
				GameObject lGameObject = mGameObject;
				bool lWasActive = lGameObject.activeInHierarchy;
				Vector3 lPosition = position;
				Quaternion lRotation = rotation;
				Vector3 lScale = lossyScale;
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = lParent;
				if (lParent != null) lParent.mChildren.Add(this);
				position = lPosition;
				rotation = lRotation;
				if (lParent != null)
				{
					Vector3 lParentScale = lParent.lossyScale;
					mLocalScale = new Vector3(Divide(lScale.x, lParentScale.x), Divide(lScale.y, lParentScale.y), Divide(lScale.z, lParentScale.z));
				}
				else mLocalScale = lScale;
				bool lIsActive = lGameObject.activeInHierarchy;
				if (lWasActive != lIsActive) Host.ActivationChanged(lGameObject, lIsActive);
			}
		}

		static float Divide(float a, float b) { return b == 0f ? a : a / b; }

		// a direct child by exact name ("a/b" goes down a path), inactive ones included
		public Transform Find(string pName)
		{
			Transform lCurrent = this;
			foreach (string lPart in pName.Split('/'))
			{
				Transform lFound = null;
				foreach (Transform lChild in lCurrent.mChildren)
				{
					if (lChild.mGameObject.mName == lPart) { lFound = lChild; break; }
				}
				if (lFound == null) return null;
				lCurrent = lFound;
			}
			return lCurrent;
		}

		public Transform FindChild(string pName) { return Find(pName); }

		// the direct children (a copy, so the loop may reparent them)
		public IEnumerator GetEnumerator()
		{
			// Unity's own enumerator reads the live children by index instead, so there
			// reparenting inside the loop can skip a child.
			return new List<Transform>(mChildren).GetEnumerator();
		}
	}
}
