using UnityEngine;
using System.Xml;

// スプリット: 次のレベル変更で新しいウェーブをこの区切りから始める
public class SplitPlayEvent : PlayEvent
{
	int mSplitId;
	
	public SplitPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		// The split after this row is numbered by the enabled Split rows up to and including this
		// one, counted as PlayWave.Load counts them.
		XmlNodeList lPlayEventNodeList = pPlayEventNode.OwnerDocument.DocumentElement.SelectNodes("//PlayEvent");
		for (int i = 0; i < lPlayEventNodeList.Count; ++i)
		{
			XmlElement lEventElement = (XmlElement)lPlayEventNodeList[i];
			if (lEventElement.GetAttribute("eEvent") == "Split" && lEventElement.GetAttribute("bOn") != string.Empty)
			{
				++mSplitId;
			}
			if (lEventElement == pPlayEventNode)
			{
				break;
			}
		}
	}
	
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		mPlayEventList.aPlaySplitId = mSplitId;
		return false;
	}
}
