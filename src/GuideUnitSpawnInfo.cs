using UnityEngine;

// Spawn info of the tutorial enemies, built in code (never mirrored): they walk straight up the slope.
public class GuideUnitSpawnInfo : UnitSpawnInfo
{
	float mSpeed;
	
	public GuideUnitSpawnInfo(int pUnitId, float pScale, int pLevel, float pSpeed)
		: base(pUnitId, pScale, pLevel)
	{
		mSpeed = pSpeed;
	}
	
	public override UnitScript SpawnUnit(PlayEventList pPlayEventList, Vector3 pPosition, bool pMirroring, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		pPosition.y = pPlayEventList.aSlopeScript.GetSlopeHeight(pPosition);
		UnitScript lUnitScript = pPlayEventList.SpawnUnit(mPrefabUnitId, pPosition, this, pUnitSpawnNotePlayEvent);
		if (lUnitScript == null)
		{
			return null;
		}
		lUnitScript.SetMoveParam(mSpeed, 0.0f);
		return lUnitScript;
	}
}
