using UnityEngine;
using System.Xml;

// メジカを生成: param1 個(省略時1個)をメジカスロットに加える
public class SpawnMejooPlayEvent : PlayEvent
{
	int mSpawnCount = 1;
	
	public SpawnMejooPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		string lSpawnCount = pPlayEventNode.GetAttribute("param1");
		if (lSpawnCount.Length > 0)
		{
			mSpawnCount = int.Parse(lSpawnCount);
		}
	}
	
	/// <summary>
	/// Starts the slope's AddMejoo on the slope itself; it adds up to the free slots and slides
	/// them into place. Mejoo slots exist only in play (SetMejooSlot), so the title demo adds none.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		SlopeScript lSlopeScript = mPlayEventList.aSlopeScript;
		if (lSlopeScript.aMejooItemUnitScripts != null)
		{
			pMonoBehaviour.StartCoroutine(lSlopeScript.AddMejoo(mPlayEventList, mSpawnCount));
		}
		return false;
	}
}
