// Stand-in for Unity's coroutines: Coroutine, WaitForSeconds, WaitForEndOfFrame, and their scheduler.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// waits in scaled time: never ends while Time.timeScale is 0
	public sealed class WaitForSeconds
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float pSeconds) { mSeconds = pSeconds; }
	}

	// resumes at the end of the frame, after rendering
	public sealed class WaitForEndOfFrame
	{
	}

	// a running routine of a MonoBehaviour; yielding it waits for it to end
	public sealed class Coroutine
	{
		static readonly List<Coroutine> sAll = new List<Coroutine>();

		readonly MonoBehaviour mOwner;
		readonly IEnumerator mRoutine;
		readonly string mMethodName;     // set when started by name
		bool mDone;
		int mResumeFrame;                 // not before this frame's coroutine pass
		double mResumeTime = -1;          // WaitForSeconds: scaled time to reach
		bool mAtEndOfFrame;               // WaitForEndOfFrame
		int mYieldFrame;
		Coroutine mWaitingFor;            // a nested coroutine
		List<Coroutine> mWaiters;

		Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			mOwner = pOwner;
			mRoutine = pRoutine;
			mMethodName = pMethodName;
		}

		internal static Coroutine Start(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			if (!pOwner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
				return null;
			}
			Coroutine lCoroutine = new Coroutine(pOwner, pRoutine, pMethodName);
			sAll.Add(lCoroutine);
			lCoroutine.Step();
			return lCoroutine;
		}

		internal static void Stop(MonoBehaviour pOwner, string pMethodName)
		{
			foreach (Coroutine lCoroutine in sAll)
			{
				if (ReferenceEquals(lCoroutine.mOwner, pOwner) && (pMethodName == null || lCoroutine.mMethodName == pMethodName)) lCoroutine.mDone = true;
			}
		}

		// the pass after the Updates: null yields and finished waits resume
		internal static void RunFrame()
		{
			int lFrame = Host.sFrame;
			foreach (Coroutine lCoroutine in sAll.ToArray())
			{
				if (lCoroutine.mOwner.mDestroyed) lCoroutine.mDone = true;
				if (lCoroutine.mDone || lCoroutine.mWaitingFor != null || lCoroutine.mAtEndOfFrame) continue;
				if (lFrame < lCoroutine.mResumeFrame) continue;
				if (lCoroutine.mResumeTime >= 0 && Time.sTime + 1e-5 < lCoroutine.mResumeTime) continue;
				lCoroutine.Step();
			}
			sAll.RemoveAll(c => c.mDone);
		}

		// the end-of-frame pass: WaitForEndOfFrame resumes
		internal static void RunEndOfFrame()
		{
			int lFrame = Host.sFrame;
			foreach (Coroutine lCoroutine in sAll.ToArray())
			{
				if (lCoroutine.mDone || !lCoroutine.mAtEndOfFrame || lCoroutine.mYieldFrame > lFrame) continue;
				lCoroutine.Step();
			}
		}

		internal static void Reset() { sAll.Clear(); }

		void Step()
		{
			if (mDone) return;
			mWaitingFor = null;
			mAtEndOfFrame = false;
			mResumeTime = -1;
			bool lMoved;
			try
			{
				lMoved = mRoutine.MoveNext();
			}
			catch (System.Exception lException)
			{
				Debug.LogException(lException);
				lMoved = false;
			}
			if (mDone) return;   // stopped from inside
			if (!lMoved)
			{
				Finish();
				return;
			}
			object lYield = mRoutine.Current;
			mYieldFrame = Host.sFrame;
			mResumeFrame = Host.sFrame + 1;
			if (lYield is WaitForSeconds)
			{
				mResumeTime = Time.sTime + ((WaitForSeconds)lYield).mSeconds;
			}
			else if (lYield is WaitForEndOfFrame)
			{
				mAtEndOfFrame = true;
			}
			else if (lYield is Coroutine || lYield is IEnumerator)
			{
				// an IEnumerator yielded directly runs as a nested coroutine
				Coroutine lNested = lYield as Coroutine ?? Start(mOwner, (IEnumerator)lYield, null);
				if (lNested != null && !lNested.mDone)
				{
					mWaitingFor = lNested;
					if (lNested.mWaiters == null) lNested.mWaiters = new List<Coroutine>();
					lNested.mWaiters.Add(this);
				}
			}
		}

		// the coroutines waiting for this one go on at once
		void Finish()
		{
			mDone = true;
			if (mWaiters == null) return;
			foreach (Coroutine lWaiter in mWaiters)
			{
				if (!lWaiter.mDone && lWaiter.mWaitingFor == this) lWaiter.Step();
			}
		}
	}
}
