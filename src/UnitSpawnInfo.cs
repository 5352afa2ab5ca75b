/*
 * Holds the per-spawn unit settings: prefab id, scale, level and bonus item id. They come either
 * from an XML node's attributes or from explicit values. Subclasses override SpawnUnit and
 * ControlUnit to do the actual spawning. The base SpawnUnit spawns nothing and returns null, and
 * the base ControlUnit returns true.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

// ユニットを生成する予定タイミング時のコーデネート情報
public class UnitSpawnInfo
{
	protected int mPrefabUnitId = -1;
	protected float mScale = 1.0f;
	protected int mLevel = 1;
	protected int mBonusItemUnitId = -1;
	
	public UnitSpawnInfo(XmlElement pUnitSpawnInfoNode)
	{
		// A null node keeps every default: id -1, scale 1, level 1 and bonus item -1.
		if (pUnitSpawnInfoNode == null)
		{
			return;
		}
		
		int lUnitId = -1;
		string lUnitIdString = pUnitSpawnInfoNode.GetAttribute("iUnitId");
		// An absent attribute reads as an empty string and keeps its default. A present one that
		// is not a number makes Parse throw.
		if (lUnitIdString.Length > 0)
		{
			lUnitId = int.Parse(lUnitIdString);
		}
		mPrefabUnitId = lUnitId;
		
		string lScaleString = pUnitSpawnInfoNode.GetAttribute("fScale");
		if (lScaleString.Length>0)
		{
			mScale = float.Parse(lScaleString, CultureInfo.InvariantCulture);
		}
		
		string lLevelString = pUnitSpawnInfoNode.GetAttribute("iLevel");
		if (lLevelString.Length>0)
		{
			mLevel = int.Parse(lLevelString);
		}
	}
	
	/// <summary>
	/// This constructor leaves mBonusItemUnitId at -1 until the setter changes it.
	/// </summary>
	public UnitSpawnInfo(int pUnitId, float pScale, int pLevel)
	{
		mPrefabUnitId = pUnitId;
		mScale = pScale;
		mLevel = pLevel;
	}
	
	public float aScale
	{
		get { return mScale;}
		set { mScale = value;}
	}
	
	public int aLevel
	{
		get { return mLevel;}
		set { mLevel = value;}
	}
	
	public int aBonusItemUnitId
	{
		get { return mBonusItemUnitId;}
		set { mBonusItemUnitId = value;}
	}
	
	public virtual UnitScript SpawnUnit(PlayEventList pPlayEventList, Vector3 pPosition, bool pMirroring, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		return null;
	}
	
	public virtual bool ControlUnit(PlayEventList pPlayEventList, UnitScript pUnitScript)
	{
		return true;
	}
}
