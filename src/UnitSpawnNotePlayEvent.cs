/*
 * A play event that walks a spawn note row by row, spawning one row each time a tempo-scaled timer
 * expires. Notes are cached in the play data's hash table under their param1 path, so events
 * naming the same note share one parsed instance. The constructor builds the spawn info from the
 * node and reads the row delay, mirroring and point value. Play is then polled until it returns
 * false. Spawn counts go to the group when one is given, and otherwise to a local counter.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

// プレイイベントで処理ユニットを生成
public class UnitSpawnNotePlayEvent : PlayEvent
{
	bool mPlaying = true;
	UnitSpawnNote mUnitSpawnNote;
	UnitSpawnInfo mUnitSpawnInfo;
	float mLineDelay = 0.5f;
	int mCurrentLineId;
	float mLineTimer;
	bool mMirroring = false;
	int mUnitPoint = 1;
	UnitSpawnGroup mUnitSpawnGroup;
	int mUnitSpawnCount;
	
	// xml で生成
	public UnitSpawnNotePlayEvent(PlayEventList pPlayEventList, XmlElement pPlayEventNode, UnitSpawnGroup pUnitSpawnGroup)
		: base(pPlayEventList)
	{
		string unitSpawnNotePath = pPlayEventNode.GetAttribute("param1");
		// On a cache miss, the note is loaded from the note directory plus the path and then
		// cached. A note whose asset failed to load is cached as well.
		mUnitSpawnNote = (UnitSpawnNote)pPlayEventList.aPlayData.aUnitSpawnNoteHashTable[unitSpawnNotePath];
		if (mUnitSpawnNote == null)
		{
			mUnitSpawnNote = new UnitSpawnNote(pPlayEventList.aPlayData.aUnitSpawnNoteDirectory + unitSpawnNotePath);
			pPlayEventList.aPlayData.aUnitSpawnNoteHashTable.Add(unitSpawnNotePath, mUnitSpawnNote);
		}
		mUnitSpawnGroup = pUnitSpawnGroup;
		mUnitSpawnInfo = CreateUnitSpawnInfo(pPlayEventNode);
		string lLineDelayString = pPlayEventNode.GetAttribute("param2");
		if (lLineDelayString.Length > 0)
		{
			// param2 is divided by the wave's speed correction: 0.6 with a correction of 1.2 gives
			// 0.5 seconds between rows. Without param2, the 0.5 default is used as is.
			mLineDelay = float.Parse(lLineDelayString, CultureInfo.InvariantCulture) / pPlayEventList.aPlayWave.aUnitSpeedCorrection;
		}
		string lMirroring = pPlayEventNode.GetAttribute("param3");
		if (lMirroring.Length > 0)
		{
			// The match ignores case; any other text leaves mirroring off.
			if (lMirroring.ToLower().CompareTo("mirror") == 0)
			{
				mMirroring = true;
			}
		}
		
		string lUnitPoint = pPlayEventNode.GetAttribute("param4");
		if (lUnitPoint.Length > 0)
		{
			mUnitPoint = int.Parse(lUnitPoint);
		}
		
		// The timer starts at a full delay, so the first row spawns one delay after play begins.
		mLineTimer = mLineDelay;
	}
	
	/// <summary>
	/// Stays true after the note ends for as long as the group reports itself open.
	/// </summary>
	public bool aPlaying
	{
		// 未生成のユニットが残っているか残っていてほしくない
		get {return mPlaying || (mUnitSpawnGroup != null ? mUnitSpawnGroup.aIsOpen : false);}
	}
	
	public UnitSpawnNote aUnitSpawnNote
	{
		get {return mUnitSpawnNote;}
	}
	
	public UnitSpawnInfo aUnitSpawnInfo
	{
		get {return mUnitSpawnInfo;}
	}
	
	public int aUnitPoint
	{
		get {return mUnitPoint;}
	}
	
	/// <summary>
	/// Returns false once the note or the spawn info is missing or the note is exhausted, and clears
	/// the note so later calls end at once.
	/// </summary>
	public override bool Play(MonoBehaviour pMonoBehaviour)
	{
		if (mUnitSpawnNote == null || mUnitSpawnInfo == null)
		{
			mPlaying = false;
			return false;
		}
		
		// At most one row is spawned per call, however long the frame was.
		mLineTimer -= Time.deltaTime * mPlayEventList.aPlayTempo;
		if (mLineTimer <= 0)
		{
			if (mUnitSpawnNote.SpawnLine(this, mPlayEventList, mCurrentLineId, mMirroring) == false)
			{
				mPlaying = false;
				mUnitSpawnNote = null;
				return false;
			}
			mCurrentLineId += 1;
			// Whole seconds of overshoot are dropped and the fraction carried over. With delay 0.5
			// and a timer of -0.1, the next wait becomes 0.4. With a timer of -1.3, the next wait
			// becomes 0.2.
			mLineTimer -= (int)mLineTimer;
			mLineTimer += mLineDelay;
			mLineTimer -= (int)(mLineTimer / mLineDelay);
		}
		
		return true;
	}
	
	// 1レイン、ランダム生成
	public void RandomSpawn()
	{
		// The int overload of Random.Range excludes its maximum, so every lane position can be
		// chosen.
		int lLaneId = Random.Range(0, mPlayEventList.aSlopeScript.aEnemyLanePositions.Length);
		Vector3 lStartPosition = mPlayEventList.aSlopeScript.aEnemyLanePositions[lLaneId];
		mUnitSpawnInfo.SpawnUnit(mPlayEventList, lStartPosition, false, this);
	}
	
	public UnitSpawnInfo CreateUnitSpawnInfo(XmlElement pUnitSpawnInfoNode)
	{
		string control = pUnitSpawnInfoNode.GetAttribute("eControl");
		
		// A node without iUnitId yields null, which makes Play stop on its first call.
		if (pUnitSpawnInfoNode.GetAttribute("iUnitId").Length <= 0)
		{
			return null;
		}
		
		// eControl must match one of these exact, case-sensitive strings. Anything else is logged
		// and yields null.
		if (control == "Normal")
		{
			return new NormalUnitSpawnInfo(pUnitSpawnInfoNode);
		}
		
		if (control == "Directional")
		{
			return new DirectionalUnitSpawnInfo(pUnitSpawnInfoNode);
		}
		
		if (control == "Item")
		{
			return new ItemUnitSpawnInfo(pUnitSpawnInfoNode);
		}
		
		Debug.LogError("invalid spawn unit control:"+control);
		return null;
	}
	
	// どんぐり、大砲、フリー壁を生成すると加算される
	public int IncreaseUnitSpawnCount()
	{
		// With a group, all events in that group share one counter instead of each keeping its
		// own.
		if (mUnitSpawnGroup != null)
		{
			return mUnitSpawnGroup.IncreaseUnitSpawnCount();
		}
		return ++mUnitSpawnCount;
	}
	
	public int DecreaseUnitSpawnCount()
	{
		if (mUnitSpawnGroup != null)
		{
			return mUnitSpawnGroup.DecreaseUnitSpawnCount();
		}
		return --mUnitSpawnCount;
	}
}
