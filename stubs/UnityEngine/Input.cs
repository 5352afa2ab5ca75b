// Stand-in for Unity's Input: one touch, mouse button 0, key releases and tilt, all fed by Host for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Backspace = 8,
		Escape = 27
	}

	public struct Touch
	{
		internal Vector2 mPosition;
		internal TouchPhase mPhase;

		public Vector2 position { get { return mPosition; } }
		public TouchPhase phase { get { return mPhase; } }
	}

	public static class Input
	{
		static bool sHasTouch, sPendingHasTouch;
		static Touch sTouch, sPendingTouch;
		static readonly List<KeyCode> sKeysUp = new List<KeyCode>();
		static readonly List<KeyCode> sPendingKeysUp = new List<KeyCode>();
		static bool sMouseDown, sMouseUp;
		static Vector3 sMousePosition;
		static Vector3 sAcceleration;

		public static int touchCount { get { return sHasTouch ? 1 : 0; } }
		public static Vector3 mousePosition { get { return sMousePosition; } }
		public static Vector3 acceleration { get { return sAcceleration; } }

		/// <summary>
		/// Any index gives the one touch in this stub, unlike Unity, which throws for an index at
		/// or above touchCount.
		/// </summary>
		public static Touch GetTouch(int pIndex) { return sTouch; }

		public static bool GetKeyUp(KeyCode pKey) { return sKeysUp.Contains(pKey); }
		/// <summary>
		/// Only button 0 is fed here, so every other button gives false, while Unity reports each
		/// mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int pButton) { return pButton == 0 && sMouseDown; }
		public static bool GetMouseButtonUp(int pButton) { return pButton == 0 && sMouseUp; }

		internal static void SetTouch(Vector2 pPosition, TouchPhase pPhase)
		{
			sPendingHasTouch = true;
			sPendingTouch.mPosition = pPosition;
			sPendingTouch.mPhase = pPhase;
		}

		internal static void PressKey(KeyCode pKey) { sPendingKeysUp.Add(pKey); }
		internal static void SetAcceleration(Vector3 pAcceleration) { sAcceleration = pAcceleration; }

		// the fed input becomes this frame's; the touch drives mouse button 0
		internal static void BeginFrame()
		{
			sHasTouch = sPendingHasTouch;
			sTouch = sPendingTouch;
			sPendingHasTouch = false;
			sKeysUp.AddRange(sPendingKeysUp);
			sPendingKeysUp.Clear();
			if (!sHasTouch) return;
			sMousePosition = sTouch.mPosition;
			sMouseDown = sTouch.mPhase == TouchPhase.Began;
			sMouseUp = sTouch.mPhase == TouchPhase.Ended;
		}

		internal static void EndFrame()
		{
			sHasTouch = false;
			sKeysUp.Clear();
			sMouseDown = false;
			sMouseUp = false;
		}

		internal static void Reset()
		{
			EndFrame();
			sPendingHasTouch = false;
			sPendingKeysUp.Clear();
			sMousePosition = Vector3.zero;
			sAcceleration = Vector3.zero;
		}
	}
}
