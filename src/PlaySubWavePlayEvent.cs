using UnityEngine;
using System.Xml;

// サブウェーブを再生し、終わるまで待つ
public class PlaySubWavePlayEvent : PlayEvent
{
	string mSubWavePath;
	PlayEventList mSubPlayEventList;
	bool mStarted = false;
	
	// param1 is the sub-wave path, exactly as listed in PlayDataScript.paramSubWavePathTable.
	public PlaySubWavePlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mSubWavePath = pPlayEventNode.GetAttribute("param1");
	}
	
	/// <summary>
	/// Starts the sub-wave on the first call, then runs until the sub-wave list has ended, so a
	/// following PrevEnd row waits for the whole sub-wave.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		if (mStarted == false)
		{
			mStarted = true;
			mSubPlayEventList = mPlayEventList.PlaySubWave(mSubWavePath);
		}
		if (mSubPlayEventList == null)
		{
			return false;
		}
		return mSubPlayEventList.aIsEnd == false;
	}
}
