/*
 * When played, shows the param1 text as the slope GUI's event message for the param2 time. It ends
 * at once either way, and shows nothing when the slope has no GUI.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

// メッセージ表示: param1 の文を、param2 秒(省略時は消えない)イベントメッセージに出す
public class MessagePlayEvent : PlayEvent
{
	string mMessage;
	/// <summary>
	/// Stays 0 when param2 is empty or absent.
	/// </summary>
	float mShowDelay;
	
	public MessagePlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mMessage = pPlayEventNode.GetAttribute("param1");
		string lShowDelay = pPlayEventNode.GetAttribute("param2");
		if (lShowDelay.Length > 0)
		{
			mShowDelay = float.Parse(lShowDelay, CultureInfo.InvariantCulture);
		}
	}
	
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		GUIScript lGUIScript = mPlayEventList.aSlopeScript.aGUIScript;
		if (lGUIScript != null)
		{
			lGUIScript.ShowEventMessage(mMessage, mShowDelay);
		}
		return false;
	}
}
