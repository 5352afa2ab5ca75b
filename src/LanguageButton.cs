/*
 * Toggles the saved game language between Korean and English. OnClick writes the new language to
 * user data, then reloads the "Option" scene. UpdateState sets the flag sprite and label text to
 * match the stored language.
 */
using UnityEngine;
public class LanguageButton : MonoBehaviour
{
	public UILabel buttonLabel;

	public string buttonOnText = "한국어";
	public string buttonOffText = "ENGLISH";

	private UISprite mSprite;
	
	void Start()
	{
		if (buttonLabel == null) Debug.LogError("buttonLabel is empty - " + gameObject);
		// Looks for a direct child with this exact name. The sprite found on it is the one
		// UpdateState changes.
		Transform lSpriteTransform = transform.FindChild("Language Sprite");
		if (lSpriteTransform == null) Debug.LogError("can't find 'Language Sprite' - " + gameObject);
		mSprite = lSpriteTransform.GetComponent<UISprite>();
		if (mSprite == null) Debug.LogError("can't find UISprite - " + gameObject);
		
		UpdateState();
	}
	
	public void OnClick()
	{
		SystemLanguage lLanguage;
		// Any language other than Korean counts as English here, so a click from such a state
		// switches to Korean.
		if (PlayData.sInstance.aUserData.aLanguage == SystemLanguage.Korean)
		{
			lLanguage = SystemLanguage.English;
		}
		else
		{
			lLanguage = SystemLanguage.Korean;
		}
		PlayData.sInstance.aUserData.SetLanguage(lLanguage);
		UpdateState();
		// The scene reload rebuilds the options screen so its texts appear in the new language.
		Application.LoadLevel("Option");
	}
	
	public void UpdateState()
	{
		mSprite.spriteName = PlayData.sInstance.aUserData.aLanguage == SystemLanguage.Korean ? "Korean On" : "Korean Off";
		// The branch sets the final sprite name, "Korean" or "English", together with the label
		// text.
		if (PlayData.sInstance.aUserData.aLanguage == SystemLanguage.Korean)
		{
			mSprite.spriteName = "Korean";
			buttonLabel.text = buttonOnText;
		}
		else
		{
			mSprite.spriteName = "English";
			buttonLabel.text = buttonOffText;
		}
	}
}
