// Stand-in for Unity's Quaternion: rotations (Euler angles in degrees, applied Z, then X, then Y).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float pX, float pY, float pZ, float pW) { x = pX; y = pY; z = pZ; w = pW; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
		{
			Vector3 lAxis = pAxis.normalized;
			double lHalf = pAngle * Mathf.Deg2Rad * 0.5;
			float lSin = (float)Math.Sin(lHalf);
			return new Quaternion(lAxis.x * lSin, lAxis.y * lSin, lAxis.z * lSin, (float)Math.Cos(lHalf));
		}

		public static Quaternion Euler(float pX, float pY, float pZ)
		{
			return AngleAxis(pY, Vector3.up) * AngleAxis(pX, new Vector3(1f, 0f, 0f)) * AngleAxis(pZ, new Vector3(0f, 0f, 1f));
		}

		public static Quaternion Euler(Vector3 pEuler) { return Euler(pEuler.x, pEuler.y, pEuler.z); }

		// the conjugate (rotations are unit quaternions)
		public static Quaternion Inverse(Quaternion pRotation)
		{
			return new Quaternion(-pRotation.x, -pRotation.y, -pRotation.z, pRotation.w);
		}

		// angles in [0, 360) that Euler turns back into this rotation
		public Vector3 eulerAngles
		{
			get
			{
				double lM02 = 2.0 * (x * z + w * y), lM22 = 1.0 - 2.0 * (x * x + y * y);
				double lM10 = 2.0 * (x * y + w * z), lM11 = 1.0 - 2.0 * (x * x + z * z);
				double lM12 = 2.0 * (y * z - w * x);
				double lM00 = 1.0 - 2.0 * (y * y + z * z), lM20 = 2.0 * (x * z - w * y);
				double lX, lY, lZ;
				if (Math.Abs(lM12) < 0.999999)
				{
					lX = Math.Asin(-lM12);
					lY = Math.Atan2(lM02, lM22);
					lZ = Math.Atan2(lM10, lM11);
				}
				else
				{
					// gimbal lock: all of the turn goes to y
					lX = lM12 < 0 ? Math.PI / 2 : -Math.PI / 2;
					lY = Math.Atan2(-lM20, lM00);
					lZ = 0;
				}
				return new Vector3(Degrees(lX), Degrees(lY), Degrees(lZ));
			}
		}

		static float Degrees(double pRadians)
		{
			double lDegrees = pRadians * (180.0 / Math.PI) % 360.0;
			if (lDegrees < 0) lDegrees += 360.0;
			return lDegrees >= 360.0 ? 0f : (float)lDegrees;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u the vector part
			Vector3 lU = new Vector3(q.x, q.y, q.z);
			Vector3 lT = Vector3.Cross(lU, v) * 2f;
			return v + lT * q.w + Vector3.Cross(lU, lT);
		}
	}
}
