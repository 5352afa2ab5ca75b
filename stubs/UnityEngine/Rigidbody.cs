// Stand-in for Unity's Rigidbody: velocity, mass and forces, moved by Physics.Step.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1,
		VelocityChange = 2,
	}

	public class Rigidbody : Component
	{
		float mMass = 1f;
		bool mIsKinematic;
		bool mUseGravity = true;
		[NonSerialized] Vector3 mVelocity = Vector3.zero;	// a copy starts at rest

		public Vector3 velocity { get { return mVelocity; } set { mVelocity = value; } }
		public float mass { get { return mMass; } set { mMass = value; } }
		public bool useGravity { get { return mUseGravity; } set { mUseGravity = value; } }

		// a kinematic body is moved only by its transform; it stops when it becomes kinematic
		public bool isKinematic
		{
			get { return mIsKinematic; }
			set
			{
				mIsKinematic = value;
				if (value) mVelocity = Vector3.zero;
			}
		}

		// forces on a kinematic body are ignored
		public void AddForce(Vector3 pForce, ForceMode pMode)
		{
			if (mIsKinematic) return;
			mVelocity += pMode == ForceMode.Impulse ? pForce / mMass : pForce;
		}
	}
}
