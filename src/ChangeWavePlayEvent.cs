using UnityEngine;
using System.Xml;

// プレイウェーブを変更: param1 のレベル(1から)へ移る
public class ChangeWavePlayEvent : PlayEvent
{
	int mPlayLevel;
	
	public ChangeWavePlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mPlayLevel = int.Parse(pPlayEventNode.GetAttribute("param1"));
		// Levels run from 1 to the table length; a level past the end means the last one.
		if (mPlayLevel > pPlayEventList.aMaxPlayLevel)
		{
			mPlayLevel = pPlayEventList.aMaxPlayLevel;
		}
	}
	
	/// <summary>
	/// Changes level with the current score as the new level's start score and clears the old
	/// wave's events, so it always ends.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		PlayControlScript lPlayControlScript = mPlayEventList.aSlopeScript.aPlayControlScript;
		int lScore = (lPlayControlScript != null) ? lPlayControlScript.aTotalScore : 0;
		mPlayEventList.ChangePlayLevel(mPlayLevel, lScore, true);
		return false;
	}
}
