/*
 * Toggles tilt control in user data. OnClick flips the flag, and UpdateState shows the matching
 * sprite and exactly one of the on/off labels. Start calls UpdateState so the display matches the
 * stored setting. The flag is saved only when user data is saved elsewhere, such as
 * OptionBackButton on leaving.
 */
using UnityEngine;
public class TiltButton : MonoBehaviour
{
	public UILabel vTiltOnLabel;
	public UILabel vTiltOffLabel;
	
	private UISprite mSprite;
	
	void Start()
	{
		if (vTiltOnLabel == null) Debug.LogError("vTiltOnLabel is empty - " + gameObject);
		if (vTiltOffLabel == null) Debug.LogError("vTiltOffLabel is empty - " + gameObject);
		Transform lSpriteTransform = transform.FindChild("Tilt Sprite");
		if (lSpriteTransform == null) Debug.LogError("can't find 'Tilt Sprite' - " + gameObject);
		mSprite = lSpriteTransform.GetComponent<UISprite>();
		if (mSprite == null) Debug.LogError("can't find UISprite - " + gameObject);
		
		UpdateState();
	}
	
	public void OnClick()
	{
		PlayData.sInstance.aUserData.EnableTilt(!PlayData.sInstance.aUserData.enableTilt);
		UpdateState();
	}
	
	public void UpdateState()
	{
		// The branch below sets the same sprite name again, "Tilt On" or "Tilt Off".
		mSprite.spriteName = PlayData.sInstance.aUserData.enableTilt ? "Tilt On" : "Tilt Off";
		if (PlayData.sInstance.aUserData.enableTilt )
		{
			mSprite.spriteName = "Tilt On";
		}
		else
		{
			mSprite.spriteName = "Tilt Off";
		}
		
		// The two labels get opposite states, so exactly one is visible.
		vTiltOnLabel.gameObject.SetActive(PlayData.sInstance.aUserData.enableTilt);
		vTiltOffLabel.gameObject.SetActive(!PlayData.sInstance.aUserData.enableTilt);
	}
}
