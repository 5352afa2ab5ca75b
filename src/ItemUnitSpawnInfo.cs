using UnityEngine;
using System.Xml;

// Spawn info of items put on a lane of the slope; they stay where they are put.
public class ItemUnitSpawnInfo : UnitSpawnInfo
{
	public ItemUnitSpawnInfo(XmlElement pUnitSpawnInfoNode)
		: base(pUnitSpawnInfoNode)
	{
	}
	
	// The lane position comes already mirrored from the note.
	public override UnitScript SpawnUnit(PlayEventList pPlayEventList, Vector3 pPosition, bool pMirroring, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		pPosition.y = pPlayEventList.aSlopeScript.GetSlopeHeight(pPosition);
		return pPlayEventList.SpawnUnit(mPrefabUnitId, pPosition, this, pUnitSpawnNotePlayEvent);
	}
}
