using UnityEngine;
using System.Xml;
using System.Globalization;

// 指定の時間ポーズ: param1 秒(テンポ時間)の間続く
public class PausePlayEvent : PlayEvent
{
	float mPauseTimer;
	
	public PausePlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mPauseTimer = float.Parse(pPlayEventNode.GetAttribute("param1"), CultureInfo.InvariantCulture);
	}
	
	// Runs while the time is left, so PrevEnd rows after it wait for it.
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		mPauseTimer -= Time.deltaTime * mPlayEventList.aPlayTempo;
		return mPauseTimer > 0;
	}
}
