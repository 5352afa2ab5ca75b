/*
 * Toggles background music. OnClick flips the music flag in user data, and UpdateState applies it.
 * UpdateState swaps the sprite, shows exactly one of the two labels and mutes or unmutes
 * BGMScript. Start also calls UpdateState, so the stored setting takes effect on the audio as soon
 * as the scene opens.
 */
using UnityEngine;
public class MusicButton : MonoBehaviour
{
	public UILabel vMusicOnLabel;
	public UILabel vMusicOffLabel;

	private UISprite mSprite;
	
	void Start()
	{
		if (vMusicOnLabel == null) Debug.LogError("vMusicOnLabel is empty - " + gameObject);
		if (vMusicOffLabel == null) Debug.LogError("vMusicOffLabel is empty - " + gameObject);
		Transform lSpriteTransform = transform.FindChild("Music Sprite");
		if (lSpriteTransform == null) Debug.LogError("can't find 'Music Sprite' - " + gameObject);
		mSprite = lSpriteTransform.GetComponent<UISprite>();
		if (mSprite == null) Debug.LogError("can't find UISprite - " + gameObject);

		UpdateState();
	}
	
	public void OnClick()
	{
		// Only the in-memory flag changes here. OptionBackButton saves user data when leaving the
		// options screen.
		PlayData.sInstance.aUserData.EnableMusic(!PlayData.sInstance.aUserData.enableMusic);
		UpdateState();
	}
	
	public void UpdateState()
	{
		mSprite.spriteName = PlayData.sInstance.aUserData.enableMusic ? "Music On" : "Music Off";
		if (PlayData.sInstance.aUserData.enableMusic )
		{
			mSprite.spriteName = "Music On";
		}
		else
		{
			mSprite.spriteName = "Music Off";
		}
		
		vMusicOnLabel.gameObject.SetActive(PlayData.sInstance.aUserData.enableMusic);
		vMusicOffLabel.gameObject.SetActive(!PlayData.sInstance.aUserData.enableMusic);
		
		// The mute is the inverse of the flag: music disabled means muted.
		BGMScript.Mute(!PlayData.sInstance.aUserData.enableMusic);
	}
}
