using UnityEngine;
using System.Xml;

// 玉ころがしイベント: arg1..arg4 の位置から、指定のベクトルで玉を転がす
public class RollDungPlayEvent : PlayEvent
{
	RollUnitSpawnInfo mRollUnitSpawnInfo;
	
	// iUnitId, fScale and iLevel as in a SpawnNote row; arg1/arg2 are the spawn x/z, arg3/arg4 the
	// roll vector (see RollUnitSpawnInfo).
	public RollDungPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mRollUnitSpawnInfo = new RollUnitSpawnInfo(pPlayEventNode);
	}
	
	// The info spawns at its own point, so no lane position is given.
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		mRollUnitSpawnInfo.SpawnUnit(mPlayEventList, Vector3.zero, false, null);
		return false;
	}
}
