/*
 * Parses one SpawnLine XML row into a compact list of the lanes that spawn something, together
 * with the spawn-info id for each of those lanes.
 */
using UnityEngine;
using System.Xml;

// ユニットを生成する予定タイミング時の1レイン文情報
[System.Serializable]
public class UnitSpawnLine
{
	public const int cLaneNum = 21;
	
	public int mId;
	public int[] mLaneIds;
	public int[] mUnitSpawnInfoIds;
	public int mSpawnCount;
	
	public UnitSpawnLine(int pId, XmlElement pUnitSpawnLineNode)
	{
		mId = pId;
		mLaneIds = new int[cLaneNum];
		mUnitSpawnInfoIds = new int[cLaneNum];
		mSpawnCount = 0;
		
		// Attributes are named L00 to L09, then L10 to L20. Non-empty ones are packed to the
		// front, so only the first mSpawnCount entries matter. For example, L03="2" and L15="5"
		// give lanes {3,15}, ids {2,5} and a count of 2.
		for (int lLaneId=0; lLaneId < cLaneNum; lLaneId++)
		{
			string lSpawnInfoId;
			if (lLaneId < 10)
			{
				lSpawnInfoId = pUnitSpawnLineNode.GetAttribute("L0"+lLaneId);
			}
			else
			{
				lSpawnInfoId = pUnitSpawnLineNode.GetAttribute("L"+lLaneId);
			}
			if (lSpawnInfoId.Length > 0)
			{
				int lUnitSpawnInfoId = int.Parse(lSpawnInfoId);
				mLaneIds[mSpawnCount] = lLaneId;
				mUnitSpawnInfoIds[mSpawnCount] = lUnitSpawnInfoId;
				++mSpawnCount;
			}
		}
	}
}
