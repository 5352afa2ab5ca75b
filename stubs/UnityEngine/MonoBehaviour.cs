// Stand-in for Unity's MonoBehaviour: game scripts; messages are sent by Host, coroutines run in Coroutine.cs.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;        // Awake was called
		internal bool mStarted;       // Start was called
		internal bool mEnableCalled;  // OnEnable was called and OnDisable not since: the script runs

		// runs the routine now up to its first yield, then each frame as it asks
		public Coroutine StartCoroutine(IEnumerator pRoutine)
		{
			return Coroutine.Start(this, pRoutine, null);
		}

		// starts the method of that name (private or inherited); StopCoroutine(string) stops it
		public Coroutine StartCoroutine(string pMethodName)
		{
			MethodInfo lMethod = Messages.Find(GetType(), pMethodName, 0);
			return Coroutine.Start(this, (IEnumerator)Messages.Invoke(this, lMethod, null), pMethodName);
		}

		public void StopCoroutine(string pMethodName)
		{
			Coroutine.Stop(this, pMethodName);
		}
	}
}
