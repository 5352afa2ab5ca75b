// Stand-in for Unity's Camera: perspective projection and the screen <-> world mapping (looks down its +z, screen origin bottom-left); nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera sMain;

		float mFieldOfView = 60f;
		float mNearClipPlane = 0.3f;
		float mFarClipPlane = 1000f;
		[NonSerialized] Matrix4x4 mProjectionMatrix;
		[NonSerialized] bool mIsProjectionSet;

		// the first enabled camera of an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				if (sMain != null && sMain.IsMain()) return sMain;
				sMain = null;
				foreach (GameObject lGameObject in Host.GetSceneObjects())
				{
					if (lGameObject.tag != "MainCamera" || !lGameObject.activeInHierarchy) continue;
					foreach (Component lComponent in lGameObject.mComponents)
					{
						Camera lCamera = lComponent as Camera;
						if (lCamera != null && lCamera.IsMain()) return sMain = lCamera;
					}
				}
				return null;
			}
		}

		bool IsMain() { return enabled && gameObject.activeInHierarchy && gameObject.tag == "MainCamera"; }

		public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
		// obsolete name of farClipPlane
		public float far { get { return mFarClipPlane; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// from the field of view and clip planes until set
		public Matrix4x4 projectionMatrix
		{
			get { return mIsProjectionSet ? mProjectionMatrix : Matrix4x4.Perspective(mFieldOfView, aspect, mNearClipPlane, mFarClipPlane); }
			set { mProjectionMatrix = value; mIsProjectionSet = true; }
		}

		// world to camera space, where the camera looks down -z (OpenGL), as Unity's
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 lFlip = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
				return lFlip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		// pixels from the bottom-left; z is the depth in world units in front of the camera
		public Vector3 WorldToScreenPoint(Vector3 pPosition)
		{
			Vector3 lView = worldToCameraMatrix.MultiplyPoint3x4(pPosition);
			Vector3 lNdc = projectionMatrix.MultiplyPoint(lView);
			return new Vector3((lNdc.x + 1f) * 0.5f * Screen.width, (lNdc.y + 1f) * 0.5f * Screen.height, -lView.z);
		}

		// from the near plane through that pixel
		public Ray ScreenPointToRay(Vector3 pPosition)
		{
			Matrix4x4 lInverse = (projectionMatrix * worldToCameraMatrix).inverse;
			float lX = pPosition.x / Screen.width * 2f - 1f;
			float lY = pPosition.y / Screen.height * 2f - 1f;
			Vector3 lNear = lInverse.MultiplyPoint(new Vector3(lX, lY, -1f));
			Vector3 lFar = lInverse.MultiplyPoint(new Vector3(lX, lY, 1f));
			return new Ray(lNear, lFar - lNear);
		}
	}
}
