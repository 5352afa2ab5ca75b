// Stand-in for Unity's colliders: sphere and box shapes in world space for Physics (contacts, raycasts).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		static int sNextId;

		[NonSerialized] internal readonly int mId = ++sNextId;	// orders contact pairs; each copy has its own
		bool mEnabled = true;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		// distance along pRay to where it enters this shape, or -1
		internal virtual float Raycast(Ray pRay) { return -1f; }
	}

	public class SphereCollider : Collider
	{
		float mRadius = 0.5f;

		public float radius { get { return mRadius; } set { mRadius = value; } }

		internal Vector3 aWorldCenter { get { return transform.position; } }

		// scaled by the largest axis of the world scale, as Unity does
		internal float aWorldRadius
		{
			get
			{
				Vector3 lScale = transform.lossyScale;
				return mRadius * Math.Max(Math.Abs(lScale.x), Math.Max(Math.Abs(lScale.y), Math.Abs(lScale.z)));
			}
		}

		internal override float Raycast(Ray pRay)
		{
			Vector3 lToCenter = aWorldCenter - pRay.origin;
			float lRadius = aWorldRadius;
			float lAlong = Vector3.Dot(lToCenter, pRay.direction);
			float lSquare = lRadius * lRadius - (lToCenter.sqrMagnitude - lAlong * lAlong);
			if (lSquare < 0f) return -1f;
			// a ray starting inside the shape does not hit it
			float lEnter = lAlong - (float)Math.Sqrt(lSquare);
			return lEnter >= 0f ? lEnter : -1f;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 mSize = Vector3.one;

		public Vector3 size { get { return mSize; } set { mSize = value; } }

		internal Vector3 aWorldCenter { get { return transform.position; } }
		internal Quaternion aWorldRotation { get { return transform.rotation; } }

		internal Vector3 aWorldHalfSize
		{
			get
			{
				Vector3 lSize = Vector3.Scale(mSize, transform.lossyScale) * 0.5f;
				return new Vector3(Math.Abs(lSize.x), Math.Abs(lSize.y), Math.Abs(lSize.z));
			}
		}

		// slab test in the box's own axes
		internal override float Raycast(Ray pRay)
		{
			Quaternion lInverse = Quaternion.Inverse(aWorldRotation);
			Vector3 lOrigin = lInverse * (pRay.origin - aWorldCenter);
			Vector3 lDirection = lInverse * pRay.direction;
			Vector3 lHalf = aWorldHalfSize;
			float lEnter = float.NegativeInfinity, lExit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float lO = i == 0 ? lOrigin.x : i == 1 ? lOrigin.y : lOrigin.z;
				float lD = i == 0 ? lDirection.x : i == 1 ? lDirection.y : lDirection.z;
				float lH = i == 0 ? lHalf.x : i == 1 ? lHalf.y : lHalf.z;
				if (Math.Abs(lD) < 1e-8f)
				{
					if (lO < -lH || lO > lH) return -1f;
					continue;
				}
				float lT1 = (-lH - lO) / lD, lT2 = (lH - lO) / lD;
				lEnter = Math.Max(lEnter, Math.Min(lT1, lT2));
				lExit = Math.Min(lExit, Math.Max(lT1, lT2));
			}
			return (lEnter <= lExit && lEnter >= 0f) ? lEnter : -1f;
		}
	}
}
