// Stand-in for Unity's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		// a MonoBehaviour gets OnEnable / OnDisable when this changes on an active object
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				MonoBehaviour lScript = this as MonoBehaviour;
				if ((object)lScript != null) Host.UpdateEnabledState(lScript);
			}
		}
	}
}
