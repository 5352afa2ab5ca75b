using UnityEngine;
using System.Xml;

// 指定のプレイイベントへ移動: param1 はイベントID(オフセット込み)
public class GoToPlayEvent : PlayEvent
{
	int mPlayEventId;
	
	public GoToPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mPlayEventId = int.Parse(pPlayEventNode.GetAttribute("param1"));
	}
	
	/// <summary>
	/// Moves the list's next row to the id; events already running go on. The list's GameStart
	/// clock restarts, as on a level change.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		mPlayEventList.GoToPlayEvent(mPlayEventId);
		return false;
	}
}
