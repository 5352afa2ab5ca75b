/*
 * Sets the event list's play tempo to the param1 value, which PausePlayEvent uses to scale its
 * timer, and ends on its first play.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

// プレイの再生速度を変更: param1 が新しいテンポ(次のレベル変更で元に戻る)
public class ChangePlayTempoPlayEvent : PlayEvent
{
	float mPlayTempo;
	
	public ChangePlayTempoPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mPlayTempo = float.Parse(pPlayEventNode.GetAttribute("param1"), CultureInfo.InvariantCulture);
	}
	
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		mPlayEventList.aPlayTempo = mPlayTempo;
		return false;
	}
}
