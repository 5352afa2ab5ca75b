// Stand-in for Unity's physics: gravity and velocity integration, sphere/box contacts that push apart and bounce, OnCollisionEnter, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 mOrigin;
		Vector3 mDirection;

		public Ray(Vector3 pOrigin, Vector3 pDirection)
		{
			mOrigin = pOrigin;
			mDirection = pDirection.normalized;
		}

		public Vector3 origin { get { return mOrigin; } }
		public Vector3 direction { get { return mDirection; } }

		public Vector3 GetPoint(float pDistance) { return mOrigin + mDirection * pDistance; }
	}

	public struct RaycastHit
	{
		internal Collider mCollider;
		internal Vector3 mPoint;

		public Collider collider { get { return mCollider; } }
		public Vector3 point { get { return mPoint; } }
	}

	public struct ContactPoint
	{
		internal Vector3 mPoint;

		public Vector3 point { get { return mPoint; } }
	}

	// what OnCollisionEnter receives: the other object, its velocity relative to the receiver, the contact
	public class Collision
	{
		internal GameObject mGameObject;
		internal Vector3 mRelativeVelocity;
		internal ContactPoint[] mContacts;

		public GameObject gameObject { get { return mGameObject; } }
		public Vector3 relativeVelocity { get { return mRelativeVelocity; } }
		public ContactPoint[] contacts { get { return mContacts; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Fixed in this stub; Unity's Physics.gravity starts at this same value but can be set.
		/// </summary>
		static readonly Vector3 cGravity = new Vector3(0f, -9.81f, 0f);
		const float cMaxStep = 0.02f;			// Unity's fixed time step
		const float cRestitution = 0.3f;
		const float cRestingSpeed = 1f;			// slower approaches do not bounce
		const float cContactSlop = 0.01f;		// touching within this still counts as in contact

		// collider pairs (lower id first) in contact after the last step; ids are never reused
		static HashSet<(int, int)> sContacts = new HashSet<(int, int)>();

		struct Contact
		{
			public Collider mA, mB;
			public Vector3 mNormal;		// from A towards B
			public float mDepth;		// overlap (negative: a gap within the slop)
			public Vector3 mPoint;
		}

		// nearest enabled collider of an active scene object along pRay, within pDistance
		public static bool Raycast(Ray pRay, out RaycastHit pHitInfo, float pDistance)
		{
			pHitInfo = new RaycastHit();
			float lNearest = pDistance;
			bool lHit = false;
			foreach (Collider lCollider in GatherColliders())
			{
				float lEnter = lCollider.Raycast(pRay);
				if (lEnter < 0f || lEnter > lNearest) continue;
				lNearest = lEnter;
				lHit = true;
				pHitInfo.mCollider = lCollider;
				pHitInfo.mPoint = pRay.GetPoint(lEnter);
			}
			return lHit;
		}

		// called by the frame loop after the coroutines, with the scaled frame time
		internal static void Step(float pDeltaTime)
		{
			// Unity runs whole fixed steps of 0.02 s and carries the leftover time to the next
			// frame, but this stub splits each frame into equal sub-steps. For example, 0.05 s
			// gives ceil(2.5 - 0.0001) = 3 steps of about 0.0167 s, 0.02 s gives one step, and 0 s
			// gives none.
			int lSteps = (int)Math.Ceiling(pDeltaTime / cMaxStep - 1e-4);
			for (int i = 0; i < lSteps; i++) SubStep(pDeltaTime / lSteps);
		}

		static List<Collider> GatherColliders()
		{
			List<Collider> lColliders = new List<Collider>();
			foreach (GameObject lGameObject in Host.GetSceneObjects())
			{
				if (!lGameObject.activeInHierarchy) continue;
				foreach (Component lComponent in lGameObject.mComponents)
				{
					Collider lCollider = lComponent as Collider;
					if ((object)lCollider != null && !lCollider.mDestroyed && lCollider.enabled) lColliders.Add(lCollider);
				}
			}
			return lColliders;
		}

		static Rigidbody BodyOf(Collider pCollider) { return pCollider.gameObject.GetComponent<Rigidbody>(); }

		static void SubStep(float pDeltaTime)
		{
			// move the simulated bodies
			foreach (GameObject lGameObject in Host.GetSceneObjects())
			{
				if (!lGameObject.activeInHierarchy) continue;
				Rigidbody lBody = lGameObject.GetComponent<Rigidbody>();
				if ((object)lBody == null || lBody.isKinematic) continue;
				if (lBody.useGravity) lBody.velocity += cGravity * pDeltaTime;
				// Only position changes here: there is no angular velocity, rotation, drag or
				// friction, all of which Unity's rigidbodies have.
				lBody.transform.position += lBody.velocity * pDeltaTime;
			}

			// find the contacts; only pairs with a simulated body touch
			List<Collider> lColliders = GatherColliders();
			Rigidbody[] lBodies = new Rigidbody[lColliders.Count];
			for (int i = 0; i < lColliders.Count; i++) lBodies[i] = lColliders[i].gameObject.GetComponent<Rigidbody>();
			List<Contact> lContacts = new List<Contact>();
			for (int i = 0; i < lColliders.Count; i++)
			{
				bool lDynamicA = lBodies[i] != null && !lBodies[i].isKinematic;
				for (int j = i + 1; j < lColliders.Count; j++)
				{
					if (!lDynamicA && (lBodies[j] == null || lBodies[j].isKinematic)) continue;
					if (lColliders[i].gameObject == lColliders[j].gameObject) continue;
					Contact lContact;
					if (Touch(lColliders[i], lColliders[j], out lContact)) lContacts.Add(lContact);
				}
			}

			// push apart and bounce, noting the velocities before
			HashSet<(int, int)> lNow = new HashSet<(int, int)>();
			List<Collision> lEvents = new List<Collision>();
			List<GameObject> lReceivers = new List<GameObject>();
			foreach (Contact lContact in lContacts)
			{
				Rigidbody lBodyA = BodyOf(lContact.mA), lBodyB = BodyOf(lContact.mB);
				float lInverseA = InverseMass(lBodyA), lInverseB = InverseMass(lBodyB);
				Vector3 lVelocityA = lBodyA != null ? lBodyA.velocity : Vector3.zero;
				Vector3 lVelocityB = lBodyB != null ? lBodyB.velocity : Vector3.zero;
				float lInverseSum = lInverseA + lInverseB;
				if (lContact.mDepth > 0f && lInverseSum > 0f)
				{
					Vector3 lPush = lContact.mNormal * (lContact.mDepth / lInverseSum);
					if (lInverseA > 0f) lBodyA.transform.position -= lPush * lInverseA;
					if (lInverseB > 0f) lBodyB.transform.position += lPush * lInverseB;
				}
				float lApproach = Vector3.Dot(lVelocityB - lVelocityA, lContact.mNormal);
				if (lApproach < 0f && lInverseSum > 0f)
				{
					// Bounciness and the speed below which nothing bounces are fixed here, while
					// Unity takes them from the colliders' physic materials and
					// Physics.bounceThreshold.
					float lBounce = -lApproach > cRestingSpeed ? cRestitution : 0f;
					float lImpulse = -(1f + lBounce) * lApproach / lInverseSum;
					if (lInverseA > 0f) lBodyA.velocity -= lContact.mNormal * (lImpulse * lInverseA);
					if (lInverseB > 0f) lBodyB.velocity += lContact.mNormal * (lImpulse * lInverseB);
				}

				(int, int) lKey = (lContact.mA.mId, lContact.mB.mId);
				lNow.Add(lKey);
				if (sContacts.Contains(lKey)) continue;
				ContactPoint[] lPoints = { new ContactPoint { mPoint = lContact.mPoint } };
				lEvents.Add(new Collision { mGameObject = lContact.mB.gameObject, mRelativeVelocity = lVelocityB - lVelocityA, mContacts = lPoints });
				lReceivers.Add(lContact.mA.gameObject);
				lEvents.Add(new Collision { mGameObject = lContact.mA.gameObject, mRelativeVelocity = lVelocityA - lVelocityB, mContacts = lPoints });
				lReceivers.Add(lContact.mB.gameObject);
			}
			sContacts = lNow;

			// contacts that began this step, to the scripts of both sides
			for (int i = 0; i < lEvents.Count; i++)
			{
				GameObject lReceiver = lReceivers[i];
				if (!lReceiver.activeInHierarchy) continue;
				foreach (Component lComponent in lReceiver.mComponents.ToArray())
				{
					MonoBehaviour lScript = lComponent as MonoBehaviour;
					if ((object)lScript != null && !lScript.mDestroyed) Messages.Send(lScript, "OnCollisionEnter", lEvents[i], 1);
				}
			}
		}

		static float InverseMass(Rigidbody pBody)
		{
			return (pBody == null || pBody.isKinematic || pBody.mass <= 0f) ? 0f : 1f / pBody.mass;
		}

		// the contact between two colliders (the pair ordered by id); box-box is not handled
		static bool Touch(Collider pA, Collider pB, out Contact pContact)
		{
			pContact = new Contact();
			bool lFlip = pA.mId > pB.mId;
			Collider lFirst = lFlip ? pB : pA, lSecond = lFlip ? pA : pB;
			pContact.mA = lFirst;
			pContact.mB = lSecond;
			SphereCollider lSphereA = lFirst as SphereCollider, lSphereB = lSecond as SphereCollider;
			BoxCollider lBoxA = lFirst as BoxCollider, lBoxB = lSecond as BoxCollider;
			if (lSphereA != null && lSphereB != null) return SphereSphere(lSphereA, lSphereB, ref pContact);
			if (lSphereA != null && lBoxB != null) return SphereBox(lSphereA, lBoxB, false, ref pContact);
			if (lBoxA != null && lSphereB != null) return SphereBox(lSphereB, lBoxA, true, ref pContact);
			return false;
		}

		static bool SphereSphere(SphereCollider pA, SphereCollider pB, ref Contact pContact)
		{
			Vector3 lCenterA = pA.aWorldCenter;
			float lRadiusA = pA.aWorldRadius;
			Vector3 lDelta = pB.aWorldCenter - lCenterA;
			float lDistance = lDelta.magnitude;
			pContact.mDepth = lRadiusA + pB.aWorldRadius - lDistance;
			if (pContact.mDepth < -cContactSlop) return false;
			pContact.mNormal = lDistance > 1e-6f ? lDelta / lDistance : Vector3.up;
			pContact.mPoint = lCenterA + pContact.mNormal * (lRadiusA - pContact.mDepth * 0.5f);
			return true;
		}

		// pBoxFirst: the box is the pair's A side, so the normal points from the box to the sphere
		static bool SphereBox(SphereCollider pSphere, BoxCollider pBox, bool pBoxFirst, ref Contact pContact)
		{
			Vector3 lBoxCenter = pBox.aWorldCenter;
			Quaternion lRotation = pBox.aWorldRotation;
			Vector3 lHalf = pBox.aWorldHalfSize;
			Vector3 lLocal = Quaternion.Inverse(lRotation) * (pSphere.aWorldCenter - lBoxCenter);
			float lRadius = pSphere.aWorldRadius;
			Vector3 lClosest = new Vector3(Mathf.Clamp(lLocal.x, -lHalf.x, lHalf.x), Mathf.Clamp(lLocal.y, -lHalf.y, lHalf.y), Mathf.Clamp(lLocal.z, -lHalf.z, lHalf.z));
			Vector3 lOut = lLocal - lClosest;	// box surface to sphere centre, in box axes
			float lDistance = lOut.magnitude;
			Vector3 lNormal;
			if (lDistance > 1e-6f)
			{
				pContact.mDepth = lRadius - lDistance;
				lNormal = lOut / lDistance;
			}
			else
			{
				// the centre is inside: leave through the nearest face
				float lX = lHalf.x - Math.Abs(lLocal.x), lY = lHalf.y - Math.Abs(lLocal.y), lZ = lHalf.z - Math.Abs(lLocal.z);
				if (lY <= lX && lY <= lZ) { lNormal = new Vector3(0f, lLocal.y < 0f ? -1f : 1f, 0f); lClosest.y = lHalf.y * lNormal.y; pContact.mDepth = lRadius + lY; }
				else if (lX <= lZ) { lNormal = new Vector3(lLocal.x < 0f ? -1f : 1f, 0f, 0f); lClosest.x = lHalf.x * lNormal.x; pContact.mDepth = lRadius + lX; }
				else { lNormal = new Vector3(0f, 0f, lLocal.z < 0f ? -1f : 1f); lClosest.z = lHalf.z * lNormal.z; pContact.mDepth = lRadius + lZ; }
			}
			if (pContact.mDepth < -cContactSlop) return false;
			Vector3 lWorldNormal = lRotation * lNormal;
			pContact.mNormal = pBoxFirst ? lWorldNormal : -lWorldNormal;
			pContact.mPoint = lBoxCenter + lRotation * lClosest;
			return true;
		}
	}
}
