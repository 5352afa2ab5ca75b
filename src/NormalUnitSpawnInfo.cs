using UnityEngine;
using System.Xml;
using System.Globalization;

// Spawn info of units that walk straight up the slope from their lane.
public class NormalUnitSpawnInfo : UnitSpawnInfo
{
	protected float mSpeed = 1.0f;
	protected float mDirectionY = 0.0f;
	
	/// <summary>
	/// Optional attributes: fSpeed (default 1, scaled by the wave's unit speed correction) and
	/// iBonusItemUnitId (the bonus item the group drops, default -1: chosen by combo).
	/// </summary>
	public NormalUnitSpawnInfo(XmlElement pUnitSpawnInfoNode)
		: base(pUnitSpawnInfoNode)
	{
		string lSpeedString = pUnitSpawnInfoNode.GetAttribute("fSpeed");
		if (lSpeedString.Length > 0)
		{
			mSpeed = float.Parse(lSpeedString, CultureInfo.InvariantCulture);
		}
		
		string lBonusItemUnitIdString = pUnitSpawnInfoNode.GetAttribute("iBonusItemUnitId");
		if (lBonusItemUnitIdString.Length > 0)
		{
			mBonusItemUnitId = int.Parse(lBonusItemUnitIdString);
		}
	}
	
	// The lane position comes already mirrored from the note; mirroring also mirrors the heading.
	public override UnitScript SpawnUnit(PlayEventList pPlayEventList, Vector3 pPosition, bool pMirroring, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		pPosition.y = pPlayEventList.aSlopeScript.GetSlopeHeight(pPosition);
		UnitScript lUnitScript = pPlayEventList.SpawnUnit(mPrefabUnitId, pPosition, this, pUnitSpawnNotePlayEvent);
		if (lUnitScript == null)
		{
			return null;
		}
		
		float lDirectionY = pMirroring ? -mDirectionY : mDirectionY;
		lUnitScript.SetMoveParam(mSpeed * pPlayEventList.aPlayWave.aUnitSpeedCorrection, lDirectionY);
		return lUnitScript;
	}
}
