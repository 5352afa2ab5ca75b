/*
 * Loads a spawn note: a Resources text asset whose SpawnLine elements become UnitSpawnLine rows,
 * and it totals how many units all the rows spawn. A play event calls SpawnLine with a row index.
 * That method maps each lane to a slope lane position, mirrored if asked. It then has the event's
 * spawn info spawn a unit there.
 */
using UnityEngine;
using System.Xml;

// ユニットを生成する予定タイミング時の全レーン情報
[System.Serializable]
public class UnitSpawnNote
{
	UnitSpawnLine[] mUnitSpawnLines;
	int mLineNum;
	int mTotalSpawnCount;
	
	public UnitSpawnNote(string pUnitSpawnNotePath)
	{
		XmlDocument lXmlDocument = new XmlDocument();
		
		TextAsset lTextAsset = (TextAsset)Resources.Load(pUnitSpawnNotePath, typeof(TextAsset));
		// On a missing asset, the rows stay null and mLineNum stays 0, so SpawnLine returns false
		// for every non-negative row index.
		if (lTextAsset == null)
		{
			Debug.LogError("can't load spawn note '"+pUnitSpawnNotePath+"'");
			return;
		}
		
		lXmlDocument.LoadXml(lTextAsset.text);
		
		// The "//SpawnLine" query matches elements at any depth, in document order, and that order
		// becomes the row index.
		XmlNodeList lSpawnLineList = lXmlDocument.DocumentElement.SelectNodes("//SpawnLine");
		
		mLineNum = lSpawnLineList.Count;
		if (mLineNum == 0)
		{
			Debug.LogError("there is no spawn line in '"+pUnitSpawnNotePath+"'");
		}
		
		mUnitSpawnLines = new UnitSpawnLine[mLineNum];
		for (int lLineId = 0; lLineId<mLineNum; ++lLineId)
		{
			XmlElement lSpawnLineNode = (XmlElement)lSpawnLineList[lLineId];
			
			mUnitSpawnLines[lLineId] = new UnitSpawnLine(lLineId, lSpawnLineNode);
			mTotalSpawnCount += mUnitSpawnLines[lLineId].mSpawnCount;
		}
	}
	
	public int aTotalSpawnCount
	{
		get {return mTotalSpawnCount;}
	}
	
	// 1行生成する
	public bool SpawnLine(UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent, PlayEventList pPlayEventList, int pLineId, bool pMirroring)
	{
		if (pLineId >= mLineNum)
		{
			return false;
		}
		
		UnitSpawnLine lUnitSpawnLine = mUnitSpawnLines[pLineId];
		for (int lSpawnId=0; lSpawnId < lUnitSpawnLine.mSpawnCount; ++lSpawnId)
		{
			int lLaneId = lUnitSpawnLine.mLaneIds[lSpawnId];
			int lSlopeZoneId;
			if (pMirroring == false)
			{
				lSlopeZoneId = lLaneId;
			}
			else
			{
				// Mirroring counts lanes from the other end: with 21 lane positions, lane 3 maps
				// to position 17.
				lSlopeZoneId = pPlayEventList.aSlopeScript.aEnemyLanePositions.Length - 1 - lLaneId;
			}
			Vector3 lStartPosition = pPlayEventList.aSlopeScript.aEnemyLanePositions[lSlopeZoneId];
			// The count rises before each SpawnUnit call, whatever that call returns.
			pUnitSpawnNotePlayEvent.IncreaseUnitSpawnCount();
			pUnitSpawnNotePlayEvent.aUnitSpawnInfo.SpawnUnit(pPlayEventList, lStartPosition, pMirroring, pUnitSpawnNotePlayEvent);
		}
		return true;
	}
}
