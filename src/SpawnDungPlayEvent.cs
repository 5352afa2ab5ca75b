using UnityEngine;
using System.Xml;
using System.Globalization;

// 虫玉ガジェットを生成: param1 のユニットを斜面の (param2, param3) に置き、ゆっくり転がす
public class SpawnDungPlayEvent : PlayEvent
{
	int mUnitId;
	Vector3 mSpawnPosition;
	
	// param1 is the unit id, param2 and param3 the x and z on the slope.
	public SpawnDungPlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode)
		: base(pPlayEventList)
	{
		mUnitId = int.Parse(pPlayEventNode.GetAttribute("param1"));
		mSpawnPosition.x = float.Parse(pPlayEventNode.GetAttribute("param2"), CultureInfo.InvariantCulture);
		mSpawnPosition.z = float.Parse(pPlayEventNode.GetAttribute("param3"), CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Spawns once and ends. A rollable dung is handed to physics with a slight push, so it rolls
	/// down the slope into the climbing enemies; any other unit stays where it is placed.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		SlopeScript lSlopeScript = mPlayEventList.aSlopeScript;
		Vector3 lPosition = lSlopeScript.GetSlopePosition(mSpawnPosition, 0.0f);
		UnitScript lUnitScript = mPlayEventList.SpawnUnit(mUnitId, lPosition, null, null);
		DungUnitScript lDungUnitScript = (lUnitScript != null) ? lUnitScript.GetComponent<DungUnitScript>() : null;
		if (lDungUnitScript != null)
		{
			lDungUnitScript.RollSlowly();
		}
		return false;
	}
}
