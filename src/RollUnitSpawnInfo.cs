/*
 * Builds a spawn entry whose unit appears at a fixed point on the slope and is rolled straight
 * away, instead of being placed in a lane. The constructor reads arg1 to arg4 from the XML node on
 * top of the base fields. SpawnUnit spawns through the PlayEventList, requires the unit to carry a
 * DungUnitScript, scales the stored roll by the play tempo, and hands the unit to the slope's roll
 * routine.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

// スライドしてくるユニットを生成する予定イベントリストのコーデネート情報
public class RollUnitSpawnInfo : UnitSpawnInfo
{
	Vector3 mSpawnPosition;
	Vector3 mRollVector;
	
	public RollUnitSpawnInfo(XmlElement pUnitSpawnInfoNode)
		: base(pUnitSpawnInfoNode)
	{
		string lArgString;
		
		lArgString = pUnitSpawnInfoNode.GetAttribute("arg1");
		mSpawnPosition.x = float.Parse(lArgString, CultureInfo.InvariantCulture);
		lArgString = pUnitSpawnInfoNode.GetAttribute("arg2");
		mSpawnPosition.z = float.Parse(lArgString, CultureInfo.InvariantCulture);
		mSpawnPosition.y = 0;
		lArgString = pUnitSpawnInfoNode.GetAttribute("arg3");
		// The roll components are multiplied by 50 at load time, so arg3 "0.4" becomes an x roll
		// of 20. The tempo factor is applied later, on each spawn.
		mRollVector.x = float.Parse(lArgString, CultureInfo.InvariantCulture) * 50;
		lArgString = pUnitSpawnInfoNode.GetAttribute("arg4");
		mRollVector.z = float.Parse(lArgString, CultureInfo.InvariantCulture) * 50;
		mRollVector.y = 0;
	}
	
	// ドングリとしてスライドしてくるユニット生成
	public override UnitScript SpawnUnit(PlayEventList pPlayEventList, Vector3 pPosition, bool pMirroring, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		// The unit is spawned and rolled from mSpawnPosition, so the lane position passed in does
		// not move it; mirroring flips the spawn point and the roll across the slope.
		pPosition = mSpawnPosition;
		pPosition.y = pPlayEventList.aSlopeScript.GetSlopeHeight(pPosition);
		if (pMirroring)
		{
			pPosition.x = -pPosition.x;
		}
		
		UnitScript lUnitScript = pPlayEventList.SpawnUnit(mPrefabUnitId, pPosition, this, pUnitSpawnNotePlayEvent);
		DungUnitScript lDungUnitScript = lUnitScript.gameObject.GetComponent<DungUnitScript>();
		if (lDungUnitScript == null)
		{
			Debug.LogError("unit["+mPrefabUnitId+"] is not a DungUnitScript");
			return null;
		}
		// The roll is recomputed on each spawn: with tempo 1.5, a stored roll of (20,0,-50)
		// becomes (30,0,-75). Mirroring then negates only x, giving (-30,0,-75).
		Vector3 lRollVector = mRollVector * pPlayEventList.aPlayTempo;
		if (pMirroring)
		{
			lRollVector.x = -lRollVector.x;
		}
		lDungUnitScript.SetStopState(UnitAction.Move);
		pPlayEventList.aSlopeScript.RollDungUnit(lDungUnitScript, pPosition, lRollVector, true, true);
		return lUnitScript;
	}
	
	// スライドしてくるユニットは自由に動かせない
	public override bool ControlUnit(PlayEventList pPlayEventList, UnitScript pUnitScript)
	{
		return true;
	}
}
