// Stand-in for NGUI's buttons (UIButton, UIButtonScale): UIButton.isEnabled switches the collider, as NGUI does, so a disabled button takes no clicks; the scale effect holds no state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider lCollider = collider;
			if (lCollider != null) lCollider.enabled = value;
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
}
