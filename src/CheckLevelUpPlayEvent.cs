using UnityEngine;
using System.Xml;

// レベルアップのチェック: スコアがレベルアップ点に届いていれば次のレベルへ
public class CheckLevelUpPlayEvent : PlayEvent
{
	public CheckLevelUpPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
	}
	
	/// <summary>
	/// Checks once and ends. On a level-up the old wave's events are cleared, so false is also what
	/// the list needs after the clear. Without a play control (the title demo) the score is 0.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		PlayControlScript lPlayControlScript = mPlayEventList.aSlopeScript.aPlayControlScript;
		int lScore = (lPlayControlScript != null) ? lPlayControlScript.aTotalScore : 0;
		mPlayEventList.CheckLevelUp(lScore, true);
		return false;
	}
}
