// Stand-in for Unity's Matrix4x4: 4x4 transform matrices (mRC = row R, column C; column vectors).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public float this[int pRow, int pColumn]
		{
			get
			{
				switch (pRow * 4 + pColumn)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
				}
				throw new IndexOutOfRangeException();
			}
			// An index pair outside the 4x4 range is silently ignored by this setter, whereas
			// Unity's indexer throws IndexOutOfRangeException for it.
			set
			{
				switch (pRow * 4 + pColumn)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
				}
			}
		}

		// translation * rotation * scale
		public static Matrix4x4 TRS(Vector3 pPosition, Quaternion pRotation, Vector3 pScale)
		{
			Quaternion q = pRotation;
			Matrix4x4 lM = new Matrix4x4();
			lM.m00 = (1f - 2f * (q.y * q.y + q.z * q.z)) * pScale.x;
			lM.m10 = 2f * (q.x * q.y + q.w * q.z) * pScale.x;
			lM.m20 = 2f * (q.x * q.z - q.w * q.y) * pScale.x;
			lM.m01 = 2f * (q.x * q.y - q.w * q.z) * pScale.y;
			lM.m11 = (1f - 2f * (q.x * q.x + q.z * q.z)) * pScale.y;
			lM.m21 = 2f * (q.y * q.z + q.w * q.x) * pScale.y;
			lM.m02 = 2f * (q.x * q.z + q.w * q.y) * pScale.z;
			lM.m12 = 2f * (q.y * q.z - q.w * q.x) * pScale.z;
			lM.m22 = (1f - 2f * (q.x * q.x + q.y * q.y)) * pScale.z;
			lM.m03 = pPosition.x;
			lM.m13 = pPosition.y;
			lM.m23 = pPosition.z;
			lM.m33 = 1f;
			return lM;
		}

		// an OpenGL-style projection, as Unity's cameras use (fov in degrees, vertical)
		public static Matrix4x4 Perspective(float pFov, float pAspect, float pNear, float pFar)
		{
			float lF = 1f / (float)Math.Tan(pFov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 lM = new Matrix4x4();
			lM.m00 = lF / pAspect;
			lM.m11 = lF;
			lM.m22 = (pFar + pNear) / (pNear - pFar);
			lM.m23 = 2f * pFar * pNear / (pNear - pFar);
			lM.m32 = -1f;
			return lM;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 lM = new Matrix4x4();
			for (int lRow = 0; lRow < 4; lRow++)
			{
				for (int lColumn = 0; lColumn < 4; lColumn++)
				{
					lM[lRow, lColumn] = a[lRow, 0] * b[0, lColumn] + a[lRow, 1] * b[1, lColumn] + a[lRow, 2] * b[2, lColumn] + a[lRow, 3] * b[3, lColumn];
				}
			}
			return lM;
		}

		// Gauss-Jordan elimination; zero when singular, as Unity returns
		public Matrix4x4 inverse
		{
			get
			{
				double[,] lA = new double[4, 8];
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++) lA[i, j] = this[i, j];
					lA[i, 4 + i] = 1.0;
				}
				for (int lCol = 0; lCol < 4; lCol++)
				{
					int lPivot = lCol;
					for (int i = lCol + 1; i < 4; i++)
					{
						if (Math.Abs(lA[i, lCol]) > Math.Abs(lA[lPivot, lCol])) lPivot = i;
					}
					if (Math.Abs(lA[lPivot, lCol]) < 1e-12) return new Matrix4x4();
					for (int j = 0; j < 8; j++)
					{
						double lSwap = lA[lCol, j]; lA[lCol, j] = lA[lPivot, j]; lA[lPivot, j] = lSwap;
					}
					double lDiv = lA[lCol, lCol];
					for (int j = 0; j < 8; j++) lA[lCol, j] /= lDiv;
					for (int i = 0; i < 4; i++)
					{
						if (i == lCol) continue;
						double lFactor = lA[i, lCol];
						if (lFactor == 0.0) continue;
						for (int j = 0; j < 8; j++) lA[i, j] -= lFactor * lA[lCol, j];
					}
				}
				Matrix4x4 lM = new Matrix4x4();
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++) lM[i, j] = (float)lA[i, 4 + j];
				}
				return lM;
			}
		}

		// with the perspective divide
		public Vector3 MultiplyPoint(Vector3 p)
		{
			float lW = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			Vector3 lR = MultiplyPoint3x4(p);
			return lR / lW;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
	}
}
