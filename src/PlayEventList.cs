/*
 * Runs a level's scripted timeline of play events, read from XML rows, and advances it each frame
 * in tempo-scaled time. A PlayEventList holds the active PlayWave and the id of the next row.
 * UpdatePlay first starts every row whose timing condition holds, then plays the running, reserved
 * and sub-wave lists, and drops the entries that finish. PlayWave loads the rows from a Resources
 * text asset, turns them into PlayEventInfo timing data and PlayEvent objects, and records split
 * ids where playback can restart. StartPlay, or a level change, must select a wave before any
 * event can start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;


public class PlayEventList
{

	// 次のプレイイベントのID。
	private int mNextPlayEventId;
	// 次のプレイイベント。
	private PlayEventInfo mNextPlayEventInfo;

	// ゲーム進行時間。
	private float mGameProceedTime;
	// プレイイベント開始からの経過時間。
	private float mPrevPlayEventStartTime;
	// プレイイベント終了からの経過時間。
	private float mPrevPlayEventEndTime;

	// 前回のプレイイベントが終了しているか。
	private bool mPrevPlayEventEnded = true;

	// 前回のプレイイベント。
	private PlayEvent mPrevPlayEvent;

	// スロープスクリプト。
	protected SlopeScript mSlopeScript;

	// 現在のプレイイベントの処理を終了するフラグ。
	private bool mHadCleared;

	// プレイレベル。
	private int mPlayLevel;
	
	// プレイデータ。
	protected PlayData mPlayData;
	
	/// <summary>
	/// Index into the wave's split table. ChangePlayLevel starts each new level at this split, so
	/// it carries over across level changes. Valid values are 0 to PlayWave.cMaxSplitCount - 1.
	/// </summary>
	private int mPlaySplitId;
	
	// プレイの難易度を決めるプレイウェーブ。
	private PlayWave mPlayWave;
	
	// プレイレベルの開始時のスコア。
	private int mLevelStartScore;

	// レベルアップ時のスコア。
	private int mLevelUpScore;

	// ボムカウントの補正値。
	// スプリット後も徐々にインクリメントする。
	private float mBombCountUpCorrection;
	
	// プレイイベントリスト。
	private LinkedList<PlayEvent> mPlayEventLinkedList = new LinkedList<PlayEvent>();
	// 予約プレイイベントリスト。
	private LinkedList<PlayEvent> mReservedPlayEventLinkedList = new LinkedList<PlayEvent>();

	// プレイのスピードを調整するテンポ。
	private float mPlayTempo = 1.0f;
	/// <summary>
	/// Tempo given at construction. ChangePlayLevel copies it back into mPlayTempo on every level
	/// change, dropping any tempo set since.
	/// </summary>
	private float mPlayTempoSave;

	// サブウェーブのプレイイベントのリスト。
	private LinkedList<PlayEventList> mSubPlayEventListLinkedList = new LinkedList<PlayEventList>();


	// 終了フラグ。
	private bool mIsEnd;
	
	/// <summary>
	/// When set, ChangePlayLevel uses a level-up threshold of 1 instead of the wave's
	/// aLevelUpPoint.
	/// </summary>
	private bool mIsPassLevelUp;
	

	// コンストラクタ。
	public PlayEventList(PlayData pPlayData, SlopeScript pSlopeScript, float pPlayTempo)
	{
		// mPlayLevel stays 0 here, which lets ChangePlayLevel run. mPlayWave stays null until
		// StartPlay, so an earlier UpdatePlay finds nothing pending and returns false.
		mPlayData				= pPlayData;
		mSlopeScript			= pSlopeScript;

		mPlayTempoSave = pPlayTempo;
		// The main list runs at tempo 1 until StartPlay's ChangePlayLevel copies the saved tempo
		// in.
		mPlayTempo				= 1.0f;
	}
	
	// コンストラクタ。
	public PlayEventList(PlayData pPlayData, SlopeScript pSlopeScript, PlayWave pSubWave, float pPlayTempo, float pBombCountUpCorrection)
	{
		mPlayData				= pPlayData;
		mSlopeScript			= pSlopeScript;
		// -1 marks a sub-wave list: every level method returns early, and UpdatePlay skips its end
		// log.
		mPlayLevel				= -1;
		mBombCountUpCorrection	= pBombCountUpCorrection;

		mPlayWave				= pSubWave;
		mPlayTempoSave = pPlayTempo;
		mPlayTempo				= pPlayTempo;
		
		// mPlaySplitId is still 0 here, so a sub wave always starts at its first event id.
		int lPlayEventId = mPlayWave.GetSplitPlayEventId(mPlaySplitId);
		
		GoToPlayEvent(lPlayEventId);
	}
	
	// スロープスクリプトプロパティ。
	public SlopeScript aSlopeScript
	{
		get
		{
			return mSlopeScript;
		}
	}
	
	// プレイデータプロパティ。
	public PlayData aPlayData
	{
		get
		{
			return mPlayData;
		}
	}

	// プレイレベルプロパティ。
	public int aPlayLevel
	{
		get
		{
			return mPlayLevel;
		}
		set
		{
			mPlayLevel = value;
		}
	}
	
	// プレイレベルの最大値プロパティ。
	public int aMaxPlayLevel
	{
		get
		{
			// Levels are 1-based, so the highest level equals the table length; ChangePlayLevel
			// reads entry level-1.
			return mPlayData.aPlayWaveTable.Length;
		}
	}
	
	// プレイの再生速度プロパティ。
	public float aPlayTempo
	{
		get
		{
			return mPlayTempo;
		}
		set
		{
			mPlayTempo = value;
		}
	}

	// プレイのスプリットIDプロパティ。
	public int aPlaySplitId
	{
		get
		{
			return mPlaySplitId;
		}
		set
		{
			mPlaySplitId = value;
		}
	}
	
	// プレイウェーブプロパティ。
	public PlayWave aPlayWave
	{
		get
		{
			return mPlayWave;
		}
	}
	
	// レベル開始時のスコアプロパティ。
	public int aLevelStartScore
	{
		get
		{
			return mLevelStartScore;
		}
	}
	
	// レベルアップ時のスコアプロパティ。
	public int aLevelUpScore
	{
		get
		{
			return mLevelUpScore;
		}
	}
	
	// ボムカウントの補正値。
	public float aBombCountUpCorrection
	{
		get
		{
			return mBombCountUpCorrection;
		}
	}
	
	// 終了フラグプロパティ。
	public bool aIsEnd
	{
		get
		{
			return mIsEnd;
		}
	}
	
	// レベルアップ防止フラグプロパティ。
	public bool aIsPassLevelUp
	{
		get
		{
			return mIsPassLevelUp;
		}
		set
		{
			mIsPassLevelUp = value;
		}
	}
	
	// ゲーム開始。
	public void StartPlay(int pStartDay)
	{
		int lPlayLevel = mPlayData.FindDayStartLevel(pStartDay);
		
		// レベル変更。
		ChangePlayLevel(lPlayLevel, 0, false);
	}
	
	// ゲーム更新。
	public bool UpdatePlay()
	{
		// Every timer below advances in tempo-scaled time: at tempo 2, an fTime of 3 is reached
		// after 1.5 real seconds.
		float lDeltaTime = (Time.deltaTime * mPlayTempo);
		
		// ゲーム進行時間更新。
		mGameProceedTime += lDeltaTime;
		// プレイイベント開始からの経過時間更新。
		mPrevPlayEventStartTime += lDeltaTime;
		// プレイイベント終了からの経過時間更新。
		if (mPrevPlayEventEnded)
		{
			// This timer only runs while the last added event is finished. AddPlayEvent stops it,
			// and the end of that event restarts it from 0.
			mPrevPlayEventEndTime += lDeltaTime;
		}
		
		// プレイイベント補充。
		_ProceedPlayEvent(lDeltaTime);
		
		// プレイイベントの再生。
		_UpdatePlayEventLinkedList(mPlayEventLinkedList, lDeltaTime);
		
		// 予約プレイイベントの再生。
		_UpdatePlayEventLinkedList(mReservedPlayEventLinkedList, lDeltaTime);
		
		// サブウェーブのプレイイベントの再生。
		_UpdateSubPlayEventList(mSubPlayEventListLinkedList, lDeltaTime);

		// The list is alive while a row still waits to start or any active, reserved or sub-wave
		// entry remains. This class never clears mIsEnd once it is set.
		if ((mNextPlayEventInfo != null)           ||
			(mPlayEventLinkedList.Count > 0)       ||
			(mReservedPlayEventLinkedList.Count > 0) ||
			(mSubPlayEventListLinkedList.Count > 0))
		{
			return true;
		}
		mIsEnd = true;
		if (mPlayLevel >= 0)
		{
			Debug.Log("mIsEnd="+mIsEnd);
		}
		
		return false;
	}

	// プレイレベル変更。
	public void ChangePlayLevel(int pPlayLevel, int pLevelStartScore, bool pClearPlayEvents)
	{
		// Sub-wave lists (level -1) never change level.
		if (mPlayLevel < 0)
		{
			return;
		}
		
		if (pClearPlayEvents)
		{
			ClearPlayEvents();
		}
		
		// Any tempo change made during the previous level is dropped here.
		mPlayTempo = mPlayTempoSave;
		
		// Day of the wave being left, kept to detect a day change below. It is 0 when no wave was
		// active yet, as at StartPlay.
		int lSaveDay = (mPlayWave != null) ? mPlayWave.aDay : 0;
		
		string lMessage = "ChangePlayLevel("+pPlayLevel+") - Split:"+mPlaySplitId;
		if (mSlopeScript.aGUIScript != null)
		{
			mSlopeScript.aGUIScript.ShowEventMessage(lMessage, 0);
		}

		mPlayLevel = pPlayLevel;
		
		
		// Level 1 maps to table entry 0; a level outside 1 to the table length throws here.
		int lIndex = pPlayLevel-1;
		mPlayWave = mPlayData.aPlayWaveTable[lIndex];
		
		mLevelStartScore = pLevelStartScore;
		
		// リトライはレベルアップ防止。
		if (mIsPassLevelUp == false)
		{
			mLevelUpScore = mPlayWave.aLevelUpPoint;
		}
		else
		{
			mLevelUpScore = 1;
		}
		
		mBombCountUpCorrection = mPlayWave.aBombCountUpCorrection;
		
		// The new wave starts at the current split, and GoToPlayEvent also resets the game-start
		// timer.
		int lPlayEventId = mPlayWave.GetSplitPlayEventId(mPlaySplitId);
		GoToPlayEvent(lPlayEventId);
		
		PlayControlScript lPlayControlScript = mSlopeScript.aPlayControlScript;
		if (lPlayControlScript != null)
		{
			// The day-change display only fires when the day differs from the one saved above.
			if (lSaveDay != mPlayWave.aDay)
			{
				lPlayControlScript.ShowDayChange(mPlayWave.aDay);
			}
			lPlayControlScript.aPlayGUIScript.ShowDescMessage(mPlayWave.aPlayWavePath, 0f);
		}

		// Only Night triggers a scene change; Daytime and None do nothing here.
		switch (mPlayWave.aMode)
		{
		case PlayWave.Mode.Daytime:
			break;
		case PlayWave.Mode.Night:
			mSlopeScript.ChangeNight();
			break;
		}
	}

	// レベルダウン。
	public void LevelDown(int pLevelStartScore, bool pClearPlayEvents)
	{
		if (mPlayLevel < 0)
		{
			return;
		}
		// Level 1 is the floor; a level-down there does nothing.
		if (mPlayLevel > 1)
		{
			Debug.Log("ChangePlayLevel() - LevelDown()");
			ChangePlayLevel(mPlayLevel-1, pLevelStartScore, pClearPlayEvents);
		}
	}

	// レベルアップ。
	public void LevelUp(int pLevelStartScore, bool pClearPlayEvents)
	{
		if (mPlayLevel < 0)
		{
			return;
		}
		// At the last level a level-up does nothing.
		if (mPlayLevel < mPlayData.aPlayWaveTable.Length)
		{
			ChangePlayLevel(mPlayLevel+1, pLevelStartScore, pClearPlayEvents);
		}
	}
	
	/// <summary>
	/// Steps up one level at a time until the wave's mode differs from the starting one. Example:
	/// at level 3 with levels 3 and 4 Daytime and level 5 Night, it goes to 4, then to 5, and
	/// returns true. It returns false if the table runs out first or for a sub list. Each step is a
	/// full ChangePlayLevel, with its clearing and messages.
	/// </summary>
	public bool ClearMode(int pLevelStartScore, bool pClearPlayEvents)
	{
		if (mPlayLevel < 0)
		{
			return false;
		}

		// 現在のモードを記憶。
		PlayWave.Mode lSaveMode = mPlayWave.aMode;

		while (mPlayLevel < mPlayData.aPlayWaveTable.Length)
		{
			ChangePlayLevel(mPlayLevel+1, pLevelStartScore, pClearPlayEvents);
			
			// モードが変わったら飛ばす。
			if (lSaveMode != mPlayWave.aMode)
			{
				return true;
			}
		}
		return false;
	}
	
	// レベルアップとスコアのチェック。
	public bool CheckLevelUp(int pScore, bool pClearPlayEvents)
	{
		if (mPlayLevel < 0)
		{
			return false;
		}
		
		// プレイウェーブはイベント以外レベルアップさせない。
		if (mPlayWave != null && 
			mPlayWave.aCanLevelUp == false)
		{
			return false;
		}

		if (mPlayLevel < mPlayData.aPlayWaveTable.Length)
		{
			if (pScore >= mLevelUpScore)
			{
				// The threshold itself becomes the new level's start score: with a threshold of
				// 1000 and a score of 1200, LevelUp receives 1000.
				LevelUp(mLevelUpScore, pClearPlayEvents);
				return true;
			}
		}
		return false;
	}

	// プレイイベントの指定。
	public void GoToPlayEvent(int pPlayEventId)
	{
		// Rows that parse to null (off rows, group markers, rows without eOffset) are skipped
		// forward until one parses or the last id is passed. Group rows still change the wave's
		// current spawn group as they are read.
		mNextPlayEventId = pPlayEventId;
		mNextPlayEventInfo = mPlayWave.ParsePlayEventInfo(mNextPlayEventId);

		// nullの時は次のIDを探す。
		if (mNextPlayEventInfo == null)
		{
			while ((++mNextPlayEventId) <= mPlayWave.aLastPlayEventId)
			{
				mNextPlayEventInfo = mPlayWave.ParsePlayEventInfo(mNextPlayEventId);
				if (mNextPlayEventInfo != null)
				{
					break;
				}
			}
			if (mNextPlayEventInfo == null)
			{
				Debug.LogError("invalid play event id:"+mNextPlayEventId);
			}
		}

		// GameStart offsets count from this jump, not from the start of the level.
		mGameProceedTime = 0;
	}

	// プレイイベントを追加する。
	public void AddPlayEvent(PlayEvent pPlayEvent)
	{
		mPlayEventLinkedList.AddLast(pPlayEvent);
		
		mPrevPlayEvent = pPlayEvent;
		// The newest event becomes the reference for PrevStart and PrevEnd rows; reserved events
		// do not change it.
		mPrevPlayEventStartTime = 0;
		mPrevPlayEventEnded = false;
	}
	
	// 予約プレイイベントを追加する。
	public void AddReservedPlayEvent(PlayEvent pPlayEvent, float pReserveTime)
	{
		mReservedPlayEventLinkedList.AddLast(pPlayEvent);
		
		// _UpdatePlayEventLinkedList counts this timer down, and the event first plays once it
		// reaches 0.
		pPlayEvent.aReserveTimer = pReserveTime;
	}
	
	// プレイイベントを全て削除する。
	public void ClearPlayEvents()
	{
		mPlayEventLinkedList.Clear();
		mReservedPlayEventLinkedList.Clear();
		mSubPlayEventListLinkedList.Clear();

		// プレイイベント終了状態として扱う。
		mPrevPlayEventEnded = true;
		mPrevPlayEventEndTime = 0;

		// プレイイベント中の処理を強制終了する。
		mHadCleared = true;
	}

	// ユニットの召喚。
	public UnitScript SpawnUnit(int pUnitId, Vector3 pPosition, UnitSpawnInfo pUnitSpawnInfo, UnitSpawnNotePlayEvent pUnitSpawnNotePlayEvent)
	{
		return mSlopeScript.CreateFactoryUnit(this, pUnitId, pPosition, pUnitSpawnInfo, pUnitSpawnNotePlayEvent);
	}
	
	// サブウェーブの再生。
	public PlayEventList PlaySubWave(string pSubWavePath)
	{
		int lWaveIndex = mPlayData.FindSubWave(pSubWavePath);
		if (lWaveIndex < 0)
		{
			Debug.LogError("can't find sub wave:"+pSubWavePath);
			return null;
		}
		
		PlayWave lPlayWave = mPlayData.aSubWaveTable[lWaveIndex];
		// The sub list copies the current tempo and this wave's bomb correction, and its level is
		// -1, so it never changes level.
		PlayEventList lPlayEventList = new PlayEventList(mPlayData, mSlopeScript, lPlayWave, mPlayTempo, mPlayWave.aBombCountUpCorrection);
				
		// サブウェーブのプレイイベントを追加する。
		mSubPlayEventListLinkedList.AddLast(lPlayEventList);
		
		return lPlayEventList;
	}
	
	// プレイイベントの補充。
	private void _ProceedPlayEvent(float pDeltaTime)
	{
		// 次のプレイイベントが無い。
		if (mNextPlayEventInfo == null)
		{
			return;
		}
		
		// プレイイベント開始条件のチェック。
		if (_CheckPlayEventStart(mNextPlayEventInfo,pDeltaTime)==false)
		{
			return;
		}
		
		// プレイイベントの生成。
		PlayEvent lPlayEvent = mPlayWave.CreatePlayEvent(this, mNextPlayEventId);
		if (lPlayEvent != null)
		{
			if (mNextPlayEventInfo.mOffset != PlayEventOffset.Reserve)
			{
				AddPlayEvent(lPlayEvent);
			}
			else
			{
				AddReservedPlayEvent(lPlayEvent, mNextPlayEventInfo.mTime);
			}
		}
		
		// 次のプレイイベントID。
		mNextPlayEventId++;
		
		// Keeps starting the following rows in the same frame while their conditions hold. After
		// an event has just been added, a PrevStart row with fTime 0 starts at once, while a
		// PrevEnd row waits, because AddPlayEvent cleared the end flag.
		while (mNextPlayEventId <= mPlayWave.aLastPlayEventId)
		{
			// 次のプレイイベントを取得してみる。
			mNextPlayEventInfo = mPlayWave.ParsePlayEventInfo(mNextPlayEventId);
			if (mNextPlayEventInfo != null)
			{
				// プレイイベント開始条件のチェック。
				if (_CheckPlayEventStart(mNextPlayEventInfo,pDeltaTime)==false)
				{
					// Stops on the first row that is not ready. mNextPlayEventId and
					// mNextPlayEventInfo keep pointing at it for the next frame.
					return;
				}
				
				// プレイイベントの生成。
				lPlayEvent = mPlayWave.CreatePlayEvent(this, mNextPlayEventId);
				if (lPlayEvent != null)
				{
					if (mNextPlayEventInfo.mOffset != PlayEventOffset.Reserve)
					{
						AddPlayEvent(lPlayEvent);
					}
					else
					{
						AddReservedPlayEvent(lPlayEvent, mNextPlayEventInfo.mTime);
					}
				}
			}
			
			// 次のプレイイベントID。
			mNextPlayEventId++;
		}
		// Every row has been started, so nothing is pending any more and the list can end.
		mNextPlayEventInfo = null;
	}
	
	// プレイイベント開始条件のチェック。
	private bool _CheckPlayEventStart(PlayEventInfo pPlayEventInfo, float pDeltaTime)
	{
		// Skippable rows (PrevEnd CheckLevelUp rows of a wave that can level up) start at once,
		// ignoring their timing, when the enemy guri search list is empty.
		if (pPlayEventInfo.mIsSkippable == true &&
			mSlopeScript.GetEnemyGuriUnitSearchList().Count == 0)
		{
			return true;
		}
		
		switch (pPlayEventInfo.mOffset)
		{
		case PlayEventOffset.PrevEnd:
			// Example: an fTime of 2 waits until the last added event has finished and 2
			// tempo-scaled seconds have passed since then.
			if (!mPrevPlayEventEnded || mPrevPlayEventEndTime < pPlayEventInfo.mTime)
			{
				return false;
			}
			break;
		case PlayEventOffset.PrevStart:
			if (mPrevPlayEventStartTime < pPlayEventInfo.mTime)
			{
				return false;
			}
			break;
		case PlayEventOffset.GameStart:
			if (mGameProceedTime < pPlayEventInfo.mTime)
			{
				return false;
			}
			break;
		case PlayEventOffset.Reserve:
			// Reserved rows start at once; their delay is applied by the reserve timer instead.
			break;
		case PlayEventOffset.CheckClear:
			// 引き付けられているユニットがいなくなっているか。
			if (mSlopeScript.GetEnemyGuriUnitSearchList().Count > 0)
			{
				return false;
			}
			
			// 次の進行になった後。きちんと撃破状態になるまでに指定されている時間だけ待つ。
			if (pPlayEventInfo.mTime > 0)
			{
				// mTime is decremented in the cached info object, so the countdown carries across
				// frames while this row stays next. A re-parse through GoToPlayEvent restores it.
				pPlayEventInfo.mTime -= pDeltaTime;
				return false;
			}
			break;
		}
		
		return true;
	}
	
	// プレイイベントのリストを更新する。
	private void _UpdatePlayEventLinkedList(LinkedList<PlayEvent> pPlayEventLinkedList, float pDeltaTime)
	{
		// The next node is saved first, because the current one may be removed below.
		LinkedListNode<PlayEvent> lLinkedListNode = pPlayEventLinkedList.First;
		while (lLinkedListNode != null)
		{
			LinkedListNode<PlayEvent> lNextLinkedListNode = lLinkedListNode.Next;
			
			PlayEvent lPlayEvent = lLinkedListNode.Value;
			
			// Example: a reserve time of 0.5 at tempo 1 keeps the event waiting about 30 frames at
			// 60 frames per second. It then plays on the frame the timer drops to 0 or below.
			if (lPlayEvent.aReserveTimer > 0)
			{
				// 予約時間をカウントダウンする。
				lPlayEvent.aReserveTimer -= pDeltaTime;
				// 待機時間中。
				if (lPlayEvent.aReserveTimer > 0)
				{
					lLinkedListNode = lNextLinkedListNode;
					continue;
				}

				lPlayEvent.aReserveTimer = 0;
			}

			// Play returning false means the event is finished.
			if (lPlayEvent.Play(mSlopeScript) == false)
			{
				// ClearPlayEvents ran during Play, so this list was emptied and its nodes are
				// detached. The loop stops instead of removing a node that LinkedList no longer
				// holds, which it would reject.
				if (mHadCleared)
				{
					mHadCleared = false;
					return;
				}
				// Only the latest added event drives the PrevEnd timer; earlier events ending do
				// not touch it.
				if (mPrevPlayEvent == lPlayEvent)
				{
					// プレイイベント終了状態で扱う。
					mPrevPlayEventEnded = true;
					mPrevPlayEventEndTime = 0;
				}

				// リストから削除する。
				pPlayEventLinkedList.Remove(lLinkedListNode);
			}
			
			lLinkedListNode = lNextLinkedListNode;
		}
	}

	// サブウェーブのプレイイベントのリストを更新する。
	private void _UpdateSubPlayEventList(LinkedList<PlayEventList> pPlayEventListLinkedList, float pDeltaTime)
	{
		// サブウェーブのプレイイベントを再生する。
		LinkedListNode<PlayEventList> lSubPlayEventListLinkedListNode = pPlayEventListLinkedList.First;
		while (lSubPlayEventListLinkedListNode != null)
		{
			// The next node is saved first, because the current sub list may be removed below.
			LinkedListNode<PlayEventList> lNextSubPlayEventListLinkedListNode = lSubPlayEventListLinkedListNode.Next;
			
			PlayEventList lSubPlayEventList = lSubPlayEventListLinkedListNode.Value;

			// サブウェーブのプレイイベント更新。
			if (lSubPlayEventList.UpdatePlay() == false)
			{
				// サブウェーブの終了。
				pPlayEventListLinkedList.Remove(lSubPlayEventListLinkedListNode);
			}
			
			lSubPlayEventListLinkedListNode = lNextSubPlayEventListLinkedListNode;
		}
		
	}
}

// プレイウェーブ。
public class PlayWave
{
	// スプリットIDの最大数。
	public const int cMaxSplitCount = 100;
	
	// モード。
	public enum Mode
	{
		Daytime,			// 昼。
		Night,				// 夜間。
		/// <summary>
		/// Default mode before Load; ChangePlayLevel triggers no scene change for it.
		/// </summary>
		None,
	}
	
	// プレイデータ。
	private PlayData mPlayData;
	// 進行日数。
	private int mDay;
	
	// プレイウェーブファイルのパス。
	private string mPlayWavePath;
	
	// プレイイベントのノードリスト。
	private XmlNodeList mPlayEventNodeList = null;
	
	// プレイイベント数。
	private int mPlayEventNum;
	
	// プレイイベントのID開始番号。指定した番号が添え字0になる。
	private int mPlayEventIndexOffset;
	
	// 最後のプレイイベントのID。
	private int mLastPlayEventId;

	// 現在のユニットスポーングループ情報。
	private UnitSpawnGroup mCurrentUnitSpawnGroup;

	// レベルアップのスコア。
	private int mLevelUpPoint = int.MaxValue;
	
	// イベントによるレベルアップしか出来ないフラグ。
	private bool mCanLevelUp = true;

	// 昼or夜。
	private Mode mMode = Mode.None;

	// ユニットの移動速度補正値。
	private float mUnitSpeedCorrection = 1.0f;
	
	// ボムカウントの補正値。
	private float mBombCountUpCorrection = 1.0f;
	

	// ユニットのレベルDayを１日として考えるようになった。
	// ユニットレベルに採用される最小の進行日数
	private float mMinDayScore;

	/// <summary>
	/// Upper day bound used until Load overwrites it.
	/// </summary>
	private float mMaxDayScore = 7.0f;
	
	// スプリットID。
	private int[] mSplitPlayEventIdTable = new int[cMaxSplitCount];
	/// <summary>
	/// Number of filled entries in mSplitPlayEventIdTable, with the first event counted as split 0.
	/// </summary>
	private int mSplitCount;
	
	/// <summary>
	/// These flags gate creation of SpawnMejoo and RollDung rows in CreatePlayEvent. A gated row
	/// yields null and is skipped.
	/// </summary>
	private bool mEnableSpawnMejooEvent = true;
	private bool mEnableRollDungEvent;


	// コンストラクタ。
	public PlayWave(PlayData pPlayData)
	{
		mPlayData = pPlayData;
	}

	// プレイデータプロパティ。
	public PlayData aPlayData
	{
		get
		{
			return mPlayData;
		}
	}

	// 日数プロパティ。
	public int aDay
	{
		get
		{
			return mDay;
		}
	}
	
	// プレイウェーブのパスプロパティ。
	public string aPlayWavePath
	{
		get
		{
			return mPlayWavePath;
		}
	}

	// プレイイベントIDのプロパティ。
	public int aLastPlayEventId
	{
		get
		{
			return mLastPlayEventId;
		}
	}
	
	// レベルアップのスコアプロパティ。
	public int aLevelUpPoint
	{
		get
		{
			return mLevelUpPoint;
		}
	}

	// イベントによるレベルアップしか出来ないフラグプロパティ。
	public bool aCanLevelUp
	{
		get
		{
			return mCanLevelUp;
		}
	}
	
	// 昼or夜プロパティ。
	public Mode aMode
	{
		get
		{
			return mMode;
		}
	}
	
	// ユニットの移動速度補正値。
	public float aUnitSpeedCorrection
	{
		get
		{
			return mUnitSpeedCorrection;
		}
	}
	
	// ボムカウントの補正値プロパティ。
	public float aBombCountUpCorrection
	{
		get
		{
			return mBombCountUpCorrection;
		}
	}
	
	// ユニットレベルに採用される最小の進行日数プロパティ。
	public float aMinDayScore
	{
		get
		{
			return mMinDayScore;
		}
	}
	
	// ユニットレベルに採用される最大の進行日数プロパティ。
	public float aMaxDayScore
	{
		get
		{
			return mMaxDayScore;
		}
	}


	// 読み込み。
	public void Load(int pDay, string pPlayWavePath, int pPlayEventIndexOffset,
	                 int pLevelUpPoint, bool pCanLevelUp, Mode pMode,
	                 float pUnitSpeedCorrection, float pBombCountUpCorrection,
	                 float pMinDayScore, float pMaxDayScore,
	                 bool pEnableSpawnMejooEvent, bool pEnableRollDungEvent
	                 )
	{
		mDay				= pDay;
		mPlayWavePath		= pPlayWavePath;
		mLevelUpPoint		= pLevelUpPoint;
		mCanLevelUp			= pCanLevelUp;
		mMode				= pMode;
		mUnitSpeedCorrection			= pUnitSpeedCorrection;
		mBombCountUpCorrection 	= pBombCountUpCorrection;
		mMinDayScore			= pMinDayScore;
		mMaxDayScore			= pMaxDayScore;
		
		mEnableSpawnMejooEvent	= pEnableSpawnMejooEvent;
		mEnableRollDungEvent	= pEnableRollDungEvent;
		
		XmlDocument lXmlDocument = new XmlDocument();
		
		//Resourcesフォルダから　xmlファイルを取得
		TextAsset lResource = (TextAsset)Resources.Load(pPlayWavePath, typeof(TextAsset));
		// Returns with no node list loaded; the fields set above keep their new values.
		if (lResource == null)
		{
			Debug.LogError("can't load play events '" + pPlayWavePath + "'");
			return;
		}

		lXmlDocument.LoadXml(lResource.text);
		
		// The XPath selects every PlayEvent element at any depth in document order, and that order
		// defines the event ids.
		mPlayEventNodeList = lXmlDocument.DocumentElement.SelectNodes("//PlayEvent");
		
		mPlayEventNum = mPlayEventNodeList.Count;
		
		if (mPlayEventNum == 0)
		{
			Debug.LogError("there is no play event in '" + pPlayWavePath + "'");
		}
		
		mPlayEventIndexOffset = pPlayEventIndexOffset;
		
		// Ids run upward from the offset: an offset of 1 with 10 events gives ids 1 to 10. With no
		// events the last id is offset-1, so every id parses to null.
		mLastPlayEventId = mPlayEventNum + pPlayEventIndexOffset - 1;
		
		// スプリットID数を求める。
		mSplitCount = 0;
		// 最初をスプリットだとする。
		mSplitPlayEventIdTable[mSplitCount++] = mPlayEventIndexOffset;
		for (int x=0; x<mPlayEventNum; x++)
		{
			XmlElement lEventElement = (XmlElement)mPlayEventNodeList[x];
			
			// プレイイベント。
			string lEvent = lEventElement.GetAttribute("eEvent");
			string lOn = lEventElement.GetAttribute("bOn");
			
			// A Split row counts only when bOn is non-empty, the same test by which parsing and
			// creation treat a row as off.
			if (lEvent == "Split" && lOn!=string.Empty)
			{
				// スプリット。
				mSplitPlayEventIdTable[mSplitCount++] = (mPlayEventIndexOffset + x + 1);
			}
		}
		// 足りない分を補填。
		int lLastSplitId = mSplitPlayEventIdTable[mSplitCount-1];
		// Unused slots repeat the last split, so any index up to cMaxSplitCount-1 returns a start
		// id. With no Split rows, every index gives the first id.
		for (int i=mSplitCount; i<cMaxSplitCount; i++)
		{
			mSplitPlayEventIdTable[i] = lLastSplitId;
		}
		
	}

	// プレイイベント情報を解析する。
	public PlayEventInfo ParsePlayEventInfo(int pPlayEventId)
	{
		if (pPlayEventId > mLastPlayEventId)
		{
			return null;
		}
		
		// Ids map to node-list indexes by subtracting the offset.
		int lIndex = pPlayEventId - mPlayEventIndexOffset;
		
		// プレイイベントの情報。
		PlayEventInfo lPlayEventInfo = new PlayEventInfo();

		XmlElement lEventElement = (XmlElement)mPlayEventNodeList[lIndex];
		
		// プレイイベント実行タイミング。
		string lOffset = lEventElement.GetAttribute("eOffset");
		// Rows without eOffset parse to null and are skipped by callers.
		if (lOffset.Length==0)
		{
			return null;
		}

		// 小文字にする。
		lOffset = lOffset.ToLower();
		if (lOffset.CompareTo("prevend") == 0)
		{
			lPlayEventInfo.mOffset = PlayEventOffset.PrevEnd;
		}
		else if (lOffset.CompareTo("prevstart") == 0)
		{
			lPlayEventInfo.mOffset = PlayEventOffset.PrevStart;
		}
		else if (lOffset.CompareTo("gamestart") == 0)
		{
			lPlayEventInfo.mOffset = PlayEventOffset.GameStart;
		}
		else if (lOffset.CompareTo("reserve") == 0)
		{
			lPlayEventInfo.mOffset = PlayEventOffset.Reserve;
		}
		else if (lOffset.CompareTo("groupopen") == 0)
		{
			// ユニットスポーングループ情報開始。
			mCurrentUnitSpawnGroup = new UnitSpawnGroup();
			// Group markers only change the current spawn group and yield no event. SpawnNote rows
			// created while the group is open receive it in CreatePlayEvent, so rows must be
			// parsed in id order for the group to apply.
			mCurrentUnitSpawnGroup.aIsOpen = true;
			return null;
		}
		else if (lOffset.CompareTo("groupclose") == 0)
		{
			// ユニットスポーングループ情報終了。
			mCurrentUnitSpawnGroup.aIsOpen = false;
			mCurrentUnitSpawnGroup = null;
			return null;
		}
		else if (lOffset.CompareTo("checkclear") == 0)
		{
			// 次の進行に進める条件。
			lPlayEventInfo.mOffset = PlayEventOffset.CheckClear;
		}
		else
		{
			Debug.LogError("invalid play event offset:"+lOffset+" in play event:"+pPlayEventId);
			return null;
		}
		
		// プレイイベント。
		string lEvent = lEventElement.GetAttribute("eEvent");
		string lOn = lEventElement.GetAttribute("bOn");
		
		// A row with an empty eEvent or bOn is off.
		if (lEvent == string.Empty || lOn == string.Empty)
		{
			return null;
		}
		
		// プレイイベント時間。
		string lTime = lEventElement.GetAttribute("fTime");
		if (lTime.Length == 0)
		{
			Debug.LogError("invalid play event time:"+lTime+" in play event:"+pPlayEventId);
			return null;
		}
		
		// Parsed with a decimal point on any device, and throws on text that is not a number.
		lPlayEventInfo.mTime = float.Parse(lTime, CultureInfo.InvariantCulture);

		// レベルアップチェック以外ならスキップしないフラグを立てる。
		// （必ず実行しないといけないイベントはスキップされないようにするため）
		if (mCanLevelUp == true &&
			lPlayEventInfo.mOffset == PlayEventOffset.PrevEnd &&
			lEvent == "CheckLevelUp")
		{
			// スキップ可能フラグを設定。
			lPlayEventInfo.mIsSkippable = true;
		}
		else
		{
			lPlayEventInfo.mIsSkippable = false;
		}

		return lPlayEventInfo;
	}
	
	// プレイイベントを生成する。
	public PlayEvent CreatePlayEvent(PlayEventList pPlayEventList, int pPlayEventId)
	{
		// Returns null for ids beyond the last, for off rows, for gated rows and for unknown
		// types; _ProceedPlayEvent then skips the row.
		if (pPlayEventId > mLastPlayEventId)
		{
			return null;
		}
		
		int lIndex = pPlayEventId - mPlayEventIndexOffset;
				
		XmlElement lEventElement = (XmlElement)mPlayEventNodeList[lIndex];

		// プレイイベント。
		string lEvent = lEventElement.GetAttribute("eEvent");
		string lOn = lEventElement.GetAttribute("bOn");
		
		if (lEvent == string.Empty || lOn == string.Empty)
		{
			// offはスキップする。
			return null;
		}
		
		if (lEvent == "SpawnNote")
		{
			// ユニット生成ノートのプレイイベントを生成して返す。
			return new UnitSpawnNotePlayEvent(pPlayEventList, lEventElement, mCurrentUnitSpawnGroup);
		}
		else if (lEvent == "PlaySubWave")
		{
			// サブウェーブ再生のプレイイベントを生成して返す。
			return new PlaySubWavePlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "Split")
		{
			// スプリットのプレイイベント。
			return new SplitPlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "CheckLevelUp")
		{
			// レベルアップのチェックをするイベント。
			return new CheckLevelUpPlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "ChangeWave")
		{
			// プレイウェーブを変更するイベント。
			return new ChangeWavePlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "NextWave")
		{
			// 次のプレイウェーブを変更するイベント。
			return new NextWavePlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "GoTo")
		{
			// 指定のプレイイベントへ移動するイベント。
			return new GoToPlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "Pause")
		{
			// 指定の時間ポーズをするイベント。
			return new PausePlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "ChangePlayTempo")
		{
			// プレイの再生速度を変更するイベント。
			return new ChangePlayTempoPlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "SpawnMejoo")
		{
			// メジカを生成するイベント。
			if (mEnableSpawnMejooEvent)
			{
				return new SpawnMejooPlayEvent(pPlayEventList, lEventElement);
			}
			else
			{
				return null;
			}
		}
		else if (lEvent == "Message")
		{
			// メッセージ表示。
			return new MessagePlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "SpawnDung")
		{
			// 虫玉ガジェットを生成する。
			return new SpawnDungPlayEvent(pPlayEventList, lEventElement);
		}
		else if (lEvent == "RollDung")
		{
			// 玉ころがしイベント。
			if (mEnableRollDungEvent)
			{
				return new RollDungPlayEvent(pPlayEventList, lEventElement);
			}
			else
			{
				return null;
			}
		}
		
		Debug.LogError("invalid play event type '"+lEvent+"'");
		return null;
	}
	
	// スプリットしたプレイイベントインデックス。
	public int GetSplitPlayEventId(int pSplitIndex)
	{
		// pSplitIndex must be within 0 to cMaxSplitCount-1; every such entry holds an id after
		// Load.
		return mSplitPlayEventIdTable[pSplitIndex];
	}
}
