// Stand-in for NGUI's buttons (UIButtonColor, UIButton, UIButtonScale): UIButton.isEnabled switches the collider, as NGUI does, so a disabled button takes no clicks; the colour and scale effects hold no state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}

public class UIButton : UIButtonColor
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
