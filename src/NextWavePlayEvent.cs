using UnityEngine;
using System.Xml;

// 次のプレイウェーブへ: スコアに関係なく次のレベルへ移る
public class NextWavePlayEvent : PlayEvent
{
	public NextWavePlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
	}
	
	/// <summary>
	/// Levels up whatever the score and the wave's bCanLevelUp; on the last level nothing happens.
	/// The old wave's events are cleared, so it always ends.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		PlayControlScript lPlayControlScript = mPlayEventList.aSlopeScript.aPlayControlScript;
		int lScore = (lPlayControlScript != null) ? lPlayControlScript.aTotalScore : 0;
		mPlayEventList.LevelUp(lScore, true);
		return false;
	}
}
