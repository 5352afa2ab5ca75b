/*
 * Runs one play session: it starts the first day, advances a PlayEventList every frame, and turns
 * scoring calls into total score, combo and cushion displays, bomb items and bomb count. Start
 * checks the inspector references, resets the score, builds the event list from SlopeScript and
 * launches _StartFirstDay. That coroutine holds play events paused until the view and tutorials
 * are done. Update then drives the event list, which triggers game over when it reports the end.
 * It also animates the shown score and gauges and drains the queued bomb score. Day changes run
 * _ShowDayChange, which submits and saves the day's result and resets per-day state. The flags
 * mIsPausePlayEvent, mIsPlaying and mIsGameOver gate all of these paths.
 */
using UnityEngine;
using System.Collections;

public class PlayControlScript : MonoBehaviour
{
	/// <summary>
	/// When _ShowDayChange is asked for this day or a later one, it shows the demo pop-up and ends
	/// the session through SetGameOver(true) instead of starting the day.
	/// </summary>
	public const int cPlayableDay = 100;
	/// <summary>
	/// Seconds the level gauge takes to drain from full after night begins; ShowTimeZoneChange sets
	/// mLevelResetTimer to this and Update divides the remaining time by it.
	/// </summary>
	public const float cLevelResetDelay = 2f;
	/// <summary>
	/// Blink cycles per second for a full level gauge; at 4 the sprite frame flips every 0.125
	/// seconds.
	/// </summary>
	public const float cLevelGaugeAniSpeed = 4f;
	/// <summary>
	/// Blink cycles per second for the bomb switch at night; at 5 each frame shows for 0.1 seconds.
	/// </summary>
	public const float cBombSwitchAniSpeed = 5f;
	public const float cChangeDaytimeDelay = 3f;
	public const float cDayChangeDelay = 2f;
	/// <summary>
	/// Slot count of the mBombScoreQueue ring buffer; the queue is empty whenever head equals tail.
	/// </summary>
	public const int cBombScoreQueueSize = 100;
	public const float cGameOverMuteDelay = 2f;
	/// <summary>
	/// Fade time passed to BGMScript.FadeOut when the day report begins.
	/// </summary>
	public const float cDayResultMuteDelay = 2f;
	/// <summary>
	/// Music volume during the day report; _GetDayRank also uses this 0.4 as the lerp factor for
	/// the rank 2 threshold.
	/// </summary>
	public const float cDayResultMuteVolume = 0.4f;
	
	private const int cEventMessageLineIndex = 0;
	private const int cComboMessageLineIndex = 1;
	/// <summary>
	/// Seconds the score description line stays up after each AddScore.
	/// </summary>
	private const float cScoreMessageDelay = 2f;
	private const float cComboMessageDelay = 3f;
	private const float cCushionMessageDelay = 3f;
	
	public SlopeScript paramSlopeScript;
	public PlayGUIScript paramPlayGUIScript;
	public ViewControlScript paramViewControlScript;
	/// <summary>
	/// Play event id that _StartFirstDay jumps to once the first day starts.
	/// </summary>
	public int paramPlayEventStartId = 4;
	/// <summary>
	/// Fallback day used by Start when the saved start day is 0.
	/// </summary>
	public int paramStartDay = 1;
	/// <summary>
	/// Number of mejoo slots given to SlopeScript; a mejoo is added after a day's result only while
	/// the count is below this.
	/// </summary>
	public int paramMaxMejooCount = 7;
	public int paramStartMejooCount = 1;
	public float paramPlayTempo = 1f;
	/// <summary>
	/// Time.timeScale values chosen by mTimeScaleIndex; SetGamePaused restores the current entry
	/// when unpausing.
	/// </summary>
	public float[] paramTimeScaleTable = new float[]{1f, 2f, 4f, 8f};
	public UIPanel paramUpgradePanel;
	public UpgradeControlScript paramUpgradeControlScript;
	public UIPanel paramDemoPopUpPanel;
	/// <summary>
	/// Bombs on a fresh start; ResetScore uses the saved bomb count instead when resuming the last
	/// played day.
	/// </summary>
	public int paramBombStartCount = 3;
	public int paramBombMaxCount = 40;
	/// <summary>
	/// Bomb score that buys one bomb; AddBombCount converts bombs to score at this rate, and the
	/// bomb bar shows progress as a percentage of it.
	/// </summary>
	public int paramBombCountUpScore = 4000;
	/// <summary>
	/// Exponent applied to the combo multiplier when building bomb item progress, so long combos
	/// earn items faster than linearly.
	/// </summary>
	public float paramBombCountExponent = 1.4f;
	public int paramBombItemUnitId = 20;
	/// <summary>
	/// Weighted progress that spawns one bomb item; any excess carries over in mBombScoreValue.
	/// </summary>
	public float paramBombItemPoint = 400f;
	/// <summary>
	/// Seconds between applying queued bomb score entries in Update.
	/// </summary>
	public float paramBombScoreAddDelay = 0.04f;
	public Vector3 paramComboLetterScaleMin = new Vector3(1.7f, 1.7f, 1f);
	public Vector3 paramComboLetterScaleMax = new Vector3(4.5f, 4.5f, 1f);
	public Vector3 paramComboLetterPositionMin = new Vector3(0.012f, 0.01f, 0f);
	public Vector3 paramComboLetterPositionMax = new Vector3(0.012f, 0.022f, 0f);
	public float paramComboLetterSpacingMin = 0.01f;
	public float paramComboLetterSpacingMax = 0.026f;
	/// <summary>
	/// Combo count at which the combo letters reach their maximum scale, position and spacing.
	/// </summary>
	public int paramComboLetterMaxScaleCount = 10;
	/// <summary>
	/// The next three values animate the shown score toward mTotalScore: each 0.02 s step moves at
	/// most paramScoreUpdatePoint. When the gap exceeds paramScoreUpdatePoint /
	/// paramScoreUpdatePointMinRatio (20 by default), the step is 5% of the gap instead.
	/// </summary>
	public float paramScoreUpdateDelay = 0.02f;
	public int paramScoreUpdatePoint = 1;
	public float paramScoreUpdatePointMinRatio = 0.05f;
	/// <summary>
	/// A negative id stops Update and _StartFirstDay from spawning the ready-to-roll unit.
	/// </summary>
	public int paramPlayerDungUnitId;
	/// <summary>
	/// When true, Update stops advancing the event list once the game is over.
	/// </summary>
	public bool paramStopSpawnAfterGameOver = false;
	/// <summary>
	/// When true, Update checks for a level up on every frame in which play continues.
	/// </summary>
	public bool paramCheckLevelUpAlways = false;
	public bool paramPassLevelUpCheck = false;
	public FadingPanel paramFadingPanel;
	public bool paramDisableDevelopTouch = false;
	public bool paramAutoKill = false;
	public GuideScript paramGuideScript;
	public DayReportWidget paramDayReportWidget;
	public DayResultWidget paramDayResultWidget;
	public GameOverWidget paramGameOverWidget;
	public PauseButton paramPauseButton;
	public UpgradeButton paramUpgradeButton;
	public ShareScreenshotButton paramShareScreenshotButton;
	public GameObject paramShareScreenshotAndAddBombLogObject;
	public GameObject paramShareScreenshotOnlyLogObject;
	public GameObject paramShareScreenshotCanceled;
	public GameObject paramShareScreenshotFailed;
	public LogPanel paramLogPanel;
	public LeaderBoard paramLeaderBoard;
	/// <summary>
	/// When true, _StartFirstDay runs the day report sequence once as a test before play begins.
	/// </summary>
	public bool paramTestDayReport = false;
	public bool paramSkipTutorial = false;
	public bool paramForceTutorial = false;
	public AudioClip paramMejooAddSound;
	public ShareScreenshotDialogPanel paramShareScreenshotDialogPanel;
	public GameObject paramGameQuitDialogObject;
	public BossHPBar paramBossHPBar;
	/// <summary>
	/// When true, SetGameOver returns at once, so the session can't end.
	/// </summary>
	public bool paramDisableGameOver = false;
	public UIPanel paramOverlapPanel;
	/// <summary>
	/// Seconds for the overlap panel to fade in before the ending scene loads.
	/// </summary>
	public float paramOverlapDelay = 3f;
	public float paramEndingDelay = 2f;
	
	public PlayGUIScript aPlayGUIScript
	{
		get
		{
			return paramPlayGUIScript;
		}
	}
	
	public int aTotalScore
	{
		get
		{
			return mTotalScore;
		}
	}
	
	public int aHighScore
	{
		get
		{
			return mHighScore;
		}
	}

	/// <summary>
	/// Setting the count goes through _SetBombCount, which also refreshes the bomb count label; no
	/// cap is applied here.
	/// </summary>
	public int aBombCount
	{
		get
		{
			return mBombCount;
		}
		
		set
		{
			_SetBombCount(value);
		}
	}

	public int aBombScore
	{
		get
		{
			return mBombScore;
		}
	}
	
	public int aBombItemUnitId
	{
		get
		{
			return paramBombItemUnitId;
		}
	}

	public bool aIsPlaying
	{
		get
		{
			return mIsPlaying;
		}
	}

	public bool aIsPausePlayEvent
	{
		get
		{
			return mIsPausePlayEvent;
		}
	}
	
	public bool aIsGamePaused
	{
		get
		{
			return mIsGamePaused;
		}
	}
	
	public bool aIsGameOver
	{
		get
		{
			return mIsGameOver;
		}
	}
	
	/// <summary>
	/// Cleared by ResetScore and by each _ResetDayResult.
	/// </summary>
	public int aAutoKillCount
	{
		get
		{
			return mAutoKillCount;
		}
		set
		{
			mAutoKillCount = value;
		}
	}
	
	/// <summary>
	/// Created in Start from SlopeScript; Update advances it each frame unless mIsPausePlayEvent is
	/// set.
	/// </summary>
	private PlayEventList mPlayEventList;
	private bool mIsPlaying;
	/// <summary>
	/// Set once _StartFirstDay finishes; SaveLastPlay(true) does nothing before then, so quitting
	/// during the intro saves no resume point.
	/// </summary>
	private bool mIsStarted;
	/// <summary>
	/// While true, Update does not advance the event list; set during the intro, during day changes
	/// and after a boss clear.
	/// </summary>
	private bool mIsPausePlayEvent;
	private bool mIsGamePaused;
	private int mTotalScore;
	/// <summary>
	/// Part of mTotalScore earned with pIsRankScore false; _GetDayRank subtracts it so the day rank
	/// ignores those points.
	/// </summary>
	private int mDummyScore;
	private int mHighScore;
	/// <summary>
	/// Points of the current combo chain; cleared whenever a score arrives with combo count 0.
	/// </summary>
	private int mPointScore;
	private int mBombCount;
	/// <summary>
	/// Weighted progress toward the next bomb item spawn, kept below paramBombItemPoint after each
	/// AddScore.
	/// </summary>
	private float mBombScoreValue;
	private float mBombPointSum;
	/// <summary>
	/// Progress toward the next bomb, normally from 0 up to paramBombCountUpScore; pinned at that
	/// value once the bomb cap is reached.
	/// </summary>
	private int mBombScore;
	/// <summary>
	/// Write index of the bomb score ring buffer; mBombScoreQueueTail is the read index.
	/// </summary>
	private int mBombScoreQueueHead;
	private int mBombScoreQueueTail;
	private float mBombScoreAddTimer;
	/// <summary>
	/// The combo label is shown again only when it is hidden or the combo rises above this value.
	/// </summary>
	private int mLastComboCount;
	/// <summary>
	/// True when mHighScore is the player's own score rather than the leaderboard score.
	/// </summary>
	private bool mIsMyHighScore = true;
	private int[] mBombScoreQueue = new int[cBombScoreQueueSize];
	private DayResult mDayResult;
	/// <summary>
	/// Score currently shown; Update moves it toward mTotalScore in steps.
	/// </summary>
	private int mTotalScoreDisplayed;
	private float mTotalScoreUpdateTimer;
	private int mScoreUpdatePointCheck;
	private UISpriteScript mLevelGaugeSprite;
	/// <summary>
	/// Level gauge fill from 0 to 1; at 1 Update blinks the gauge.
	/// </summary>
	private float mLevelUpRatio;
	private float mLevelGaugeTimer;
	private float mLevelResetTimer;
	private Color mBombSwitchDisableColor = new Color(1f, 1f, 1f, 0.3f);
	private UISpriteScript mBombSwitchSprite;
	private float mBombSwitchTimer;
	private SlopeScript.TimeZone mTimeZone;
	private bool mIsGameOver;
	/// <summary>
	/// Index into paramTimeScaleTable; changed only by the developer touch bands.
	/// </summary>
	private int mTimeScaleIndex;
	/// <summary>
	/// These guide flags limit each guide to once per session, on top of the saved per-user flags.
	/// </summary>
	private bool mIsBombGuideShowed = false;
	private bool mIsUpgradeButtonGuideShowed = false;
	private bool mIsUpgradeMejooGuideShowed = false;
	private int mAutoKillCount;
	
	/// <summary>
	/// Per-day statistics reset by _ResetDayResult; the min and max day scores come from the
	/// current wave and bound the rank thresholds.
	/// </summary>
	private struct DayResult
	{
		public int day;
		public int maxCombo;
		public int maxBounce;
		public int maxBombItem;
		public float mMinDayScore;
		public float mMaxDayScore;
		public int dayRank;
	}
	
	private void Start()
	{
		// Keeps the device screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if(paramSlopeScript == null)
		{
			Debug.LogError("paramSlopeScript is null");
		}

		if(paramPlayGUIScript == null)
		{
			Debug.LogError("paramPlayGUIScript is null");
		}

		if(paramViewControlScript == null)
		{
			Debug.LogError("paramViewControlScript is null");
		}
		
		if(paramGuideScript == null)
		{
			Debug.LogError("paramGuideScript is null");
		}
		
		if(paramDayReportWidget == null)
		{
			Debug.LogError("paramDayReportWidget is null");
		}
		
		if(paramDayResultWidget == null)
		{
			Debug.LogError("paramDayResultWidget is null");
		}
		
		if(paramGameOverWidget == null)
		{
			Debug.LogError("paramGameOverWidget is null");
		}
		
		if(paramUpgradePanel == null)
		{
			Debug.LogError("paramUpgradePanel is null");
		}
		
		if(paramUpgradeControlScript == null)
		{
			Debug.LogError("paramUpgradeControlScript is null");
		}

		if(paramMejooAddSound == null)
		{
			Debug.LogError("paramMejooAddSound is empty - " + gameObject);
		}

		if(paramDemoPopUpPanel == null)
		{
			Debug.LogError("paramDemoPopUpPanel is null");
		}
		
		if(paramPauseButton == null)
		{
			Debug.LogError("paramPauseButton is null");
		}
		
		if(paramUpgradeButton == null)
		{
			Debug.LogError("paramUpgradeButton is null");
		}
		
		if(paramShareScreenshotButton == null)
		{
			Debug.LogError("paramShareScreenshotButton is null");
		}
		
		if(paramShareScreenshotAndAddBombLogObject == null)
		{
			Debug.LogError("paramShareScreenshotAndAddBombLogObject is null");
		}
		
		if(paramShareScreenshotOnlyLogObject == null)
		{
			Debug.LogError("paramShareScreenshotOnlyLogObject is null");
		}
		
		if(paramShareScreenshotCanceled == null)
		{
			Debug.LogError("paramShareScreenshotCanceled is null");
		}
		
		if(paramShareScreenshotFailed == null)
		{
			Debug.LogError("paramShareScreenshotFailed is null");
		}
		
		if(paramLogPanel == null)
		{
			Debug.LogError("paramLogPanel is empty - " + gameObject);
		}
		
		if(paramLeaderBoard == null)
		{
			Debug.LogError("paramLeaderBoard is empty - " + gameObject);
		}
		
		if(paramBossHPBar == null)
		{
			Debug.LogError("paramBossHPBar is empty - " + gameObject);
		}
		if(paramOverlapPanel == null)
		{
			Debug.LogError("paramOverlapPanel is null");
		}
		
		// Score, wave and gauge panels stay hidden until a day starts; _ResetDayResult and
		// _ShowDayChange show them.
		paramPlayGUIScript.aWaveLevelPanelScript.aVisible = false;
		paramPlayGUIScript.aLevelGaugePanelScript.aVisible = false;
		paramUpgradeButton.gameObject.SetActive(false);
		paramShareScreenshotButton.gameObject.SetActive(false);
		paramShareScreenshotAndAddBombLogObject.gameObject.SetActive(false);
		paramShareScreenshotOnlyLogObject.gameObject.SetActive(false);
		paramShareScreenshotCanceled.gameObject.SetActive(false);
		paramShareScreenshotFailed.gameObject.SetActive(false);
		paramPlayGUIScript.aTotalScorePanelScript.aVisible = false;
		paramPlayGUIScript.aHighScorePanelScript.aVisible = false;
		paramBossHPBar.gameObject.SetActive(false);
		
		// Inspector tutorial settings are overridden here, so only the saved user flags decide
		// whether guides show.
		paramSkipTutorial = false;
		paramForceTutorial = false;
		
		// A saved start day of 0 means none was chosen.
		int lStartDay = paramSlopeScript.aPlayData.aStartDay;
		
		if(lStartDay == 0)
		{
			lStartDay = paramStartDay;
		}
		
		ResetScore(lStartDay);
		
		mPlayEventList = paramSlopeScript.CreatePlayEventList(paramPlayTempo);
		mPlayEventList.aIsPassLevelUp = paramPassLevelUpCheck;

		// mTimeScaleIndex is still 0 here, so play starts at the first table speed.
		Time.timeScale = paramTimeScaleTable[mTimeScaleIndex];
		// With the defaults this is 1 / 0.05 = 20: the score counter steps by 1 while the gap is
		// at most 20, and by 5% of the gap beyond that.
		mScoreUpdatePointCheck = (int) (paramScoreUpdatePoint / paramScoreUpdatePointMinRatio);
		
		StartCoroutine(_StartFirstDay(lStartDay));
	}
	
	private void Update()
	{
		// The back key is ignored while the upgrade or share dialogs are open. Otherwise it first
		// closes the quit dialog, then unpauses. Failing both, it goes to the title after game
		// over or opens the quit dialog during play.
		if(!paramUpgradePanel.gameObject.activeInHierarchy &&
			!paramShareScreenshotDialogPanel.gameObject.activeInHierarchy)
		{
			if(Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape))
			{
				if(paramGameQuitDialogObject.activeInHierarchy)
				{
					paramGameQuitDialogObject.SetActive(false);
				}
				else if(mIsGamePaused)
				{
					paramPauseButton.OnClick();
				}
				else
				{
					if(mIsGameOver)
					{
						GoToTitle();
					}
					else
					{
						paramGameQuitDialogObject.gameObject.SetActive(true);
					}
				}
			}
		}
	
		// Respawns the player's unit once none is waiting and SlopeScript's ready timer has run
		// out.
		if(paramSlopeScript.aReadyToRollDungUnitScript == null &&
			paramSlopeScript.aReadyToRollTimer <= 0f &&
			paramPlayerDungUnitId >= 0 &&
			mIsPlaying)
		{
			paramSlopeScript.SpawnReadyToRollDungUnit(mPlayEventList, paramPlayerDungUnitId);
		}
		
		// By default the event list keeps running after game over; only
		// paramStopSpawnAfterGameOver stops it.
		if(!mIsGameOver || !paramStopSpawnAfterGameOver)
		{
			if(!mIsPausePlayEvent)
			{
				// A false result ends the game; SetGameOver ignores repeat calls, so this runs its
				// effects once.
				bool lContinuePlay = mPlayEventList.UpdatePlay();
				
				if(lContinuePlay)
				{
					if(!mIsGameOver && paramCheckLevelUpAlways)
					{
						mPlayEventList.CheckLevelUp(mTotalScore, true);
					}
				}
				else
				{
					SetGameOver(false);
				}
			}
		}
		
		if(mTotalScoreDisplayed != mTotalScore)
		{
			mTotalScoreUpdateTimer -= Time.deltaTime;
			
			if(mTotalScoreUpdateTimer <= 0f)
			{
				int lScoreDelta = mTotalScore - mTotalScoreDisplayed;
				
				// Example with the defaults: a gap of 1000 steps by 50, so the counter covers
				// large jumps quickly and finishes the last 20 points one at a time.
				if(lScoreDelta > mScoreUpdatePointCheck)
				{
					lScoreDelta = (int) (lScoreDelta * paramScoreUpdatePointMinRatio);
				}
				else if(lScoreDelta > paramScoreUpdatePoint)
				{
					lScoreDelta = paramScoreUpdatePoint;
				}
				
				mTotalScoreDisplayed += lScoreDelta;
				
				paramPlayGUIScript.aTotalScorePanelScript.aLetters = mTotalScoreDisplayed.ToString();
				mTotalScoreUpdateTimer = paramScoreUpdateDelay;
				
				// The high score label follows the displayed, animated score rather than
				// mTotalScore, so a new high appears as the counter passes it. Past both a world high
				// score and the saved best, the new high is the player's own, to be saved for the day.
				if(mHighScore < mTotalScoreDisplayed)
				{
					mHighScore = mTotalScoreDisplayed;
					mIsMyHighScore |= mHighScore > PlayData.sInstance.aUserData.highScores[mDayResult.day];
					paramPlayGUIScript.aHighScorePanelScript.aLetters = "NEW HIGH SCORE " + mHighScore.ToString();
				}
			}
		}

		// Full gauge blinks: the timer keeps only its fractional part and picks frame 0 for the
		// first half of each cycle.
		if(mLevelUpRatio >= 1f && mLevelGaugeSprite != null)
		{
			mLevelGaugeTimer += Time.deltaTime * cLevelGaugeAniSpeed;
			mLevelGaugeTimer -= (int) mLevelGaugeTimer;
			
			if(mLevelGaugeTimer < 0.5f)
			{
				mLevelGaugeSprite.aFrameIndex = 0;
			}
			else
			{
				mLevelGaugeSprite.aFrameIndex = 1;
			}
		}

		// After night begins the gauge shows frame 1 and drains; with 1 s left of 2 the fill is
		// 0.5, and frame 0 returns when the timer expires.
		if(mLevelResetTimer > 0f && mLevelGaugeSprite != null)
		{
			mLevelGaugeSprite.aFrameIndex = 1;
			mLevelResetTimer -= Time.deltaTime;
			
			if(mLevelResetTimer <= 0f)
			{
				mLevelGaugeSprite.aFrameIndex = 0;
			}
			
			mLevelUpRatio = mLevelResetTimer / cLevelResetDelay;
			_UpdateLevelGauge();
		}
		
		// A successful upload is acknowledged at once so this starts one coroutine; bombs are
		// granted only if the share button's interval check passes.
		if(PlayData.sInstance.aIFacebookObject.aIsUploadScreenshotSuccess)
		{
			PlayData.sInstance.aIFacebookObject.OnUploadScreenshotReset();
			
			if(paramShareScreenshotButton.CheckShareInterval())
			{
				StartCoroutine(LogShareScreenshotAndAddBomb());
			}
			else
			{
				StartCoroutine(LogShareScreenshotOnly());
			}
		}

		// A failure shows its notice once: the notice clears the flags when it ends, after the
		// share coroutines have seen them.
		if(PlayData.sInstance.aIFacebookObject.aIsLoginFailure && !paramShareScreenshotCanceled.activeSelf)
		{
			StartCoroutine(LogShareScreenshotCanceled());
		}

		if(PlayData.sInstance.aIFacebookObject.aIsUploadScreenshotFailure && !paramShareScreenshotFailed.activeSelf)
		{
			StartCoroutine(LogShareScreenshotFailed());
		}
		
		// Queued bomb score is applied only while time runs. Each entry waits
		// paramBombScoreAddDelay, and the loop applies several entries in one long frame. It stops
		// when the queue is empty, because _PopBombScore returns 0 then.
		if(Time.timeScale > 0f)
		{
			if(mBombScoreAddTimer > 0f)
			{
				mBombScoreAddTimer -= Time.deltaTime;
			}
			
			while(mBombScoreAddTimer <= 0f)
			{
				int iAddScore = _PopBombScore();
				
				if(iAddScore > 0)
				{
					_AddBombScore(iAddScore);
					mBombScoreAddTimer += paramBombScoreAddDelay;
				}
				else
				{
					break;
				}
			}
		}
		
		// Without bombs the switch is dimmed. At night it blinks while enemies remain, and the
		// frame check lets the blink continue until it lands on frame 0.
		if(mBombSwitchSprite != null)
		{
			if(mBombCount > 0)
			{
				mBombSwitchSprite.aColor = Color.white;
				
				if(mTimeZone == SlopeScript.TimeZone.Night)
				{
					if(paramSlopeScript.GetEnemyGuriUnitSearchList().Count > 0 ||
						mBombSwitchSprite.aFrameIndex != 0)
					{
						mBombSwitchTimer += Time.deltaTime * cBombSwitchAniSpeed;
						mBombSwitchTimer -= (int) mBombSwitchTimer;
						
						if(mBombSwitchTimer < 0.5f)
						{
							mBombSwitchSprite.aFrameIndex = 0;
						}
						else
						{
							mBombSwitchSprite.aFrameIndex = 1;
						}
					}
				}
			}
			else
			{
				mBombSwitchSprite.aColor = mBombSwitchDisableColor;
			}
		}
	}
	
	/// <summary>
	/// Unity calls this both when focus is gained and when it is lost; the argument is ignored and
	/// play is paused through the pause button if running.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if(mIsPlaying && !mIsGamePaused)
		{
			paramPauseButton.OnClick();
		}
	}
	
	public void ResetScore(int pStartDay)
	{
		mTotalScore = 0;
		mDummyScore = 0;
		mHighScore = 0;
		mPointScore = 0;
		// Resuming the day last played restores its saved bomb count; any other day starts with
		// paramBombStartCount.
		mBombCount = pStartDay == PlayData.sInstance.aUserData.aLastPlayDay ? PlayData.sInstance.aUserData.aLastBombCount : paramBombStartCount;
		mBombScoreValue = 0f;
		mBombPointSum = 0f;
		mBombScore = 0;
		mLastComboCount = 0;
		mAutoKillCount = 0;
		
		paramPlayGUIScript.aTotalScorePanelScript.aLetters = string.Empty;
		paramPlayGUIScript.aHighScorePanelScript.aLetters = string.Empty;
		paramPlayGUIScript.aPointScorePanelScript.aLetters = string.Empty;
		
		if(!paramPlayGUIScript.aWaveLevelPanelScript.aVisible)
		{
			paramPlayGUIScript.aWaveLevelPanelScript.aLetters = string.Empty;
		}
		
		paramPlayGUIScript.aComboCountPanelScript.aLetters = string.Empty;
		paramPlayGUIScript.aCushionCountPanelScript.aLetters = string.Empty;
		
		paramPlayGUIScript.aBombCountPanelScript.aLetters = mBombCount.ToString();
		paramPlayGUIScript.ResetBombScore(mBombScore);
		paramPlayGUIScript.ShowDescMessage(string.Empty, cScoreMessageDelay);
	}
	
	/// <summary>
	/// Scores one hit. The multiplier is combo count times the cushion bonus. For example, cushion
	/// 2 gives bonus min(1+2, 3) = 3, combo 4 gives 4 × 3 = 12, and 10 unit points then add 120.
	/// With combo 0 the multiplier is 1 whatever the cushion count.
	/// </summary>
	public void AddScore(PlayEventList pPlayEventList, int pUnitPoint, DungUnitScript pDungUnitScript,
						Vector3 pScoringPosition, float pBombCountUpCorrection, bool pIsRankScore, bool pIsHit)
	{
		// Zero-point calls and calls outside play leave score and stats unchanged.
		if(pUnitPoint == 0)
		{
			return;
		}
		
		if(!mIsPlaying)
		{
			return;
		}
		
		if(pDungUnitScript != null && pDungUnitScript.aComboDungUnitScript != null)
		{
			pDungUnitScript.aComboDungUnitScript.aIsHit = pIsHit;
		}
		
		int lComboCount;
		int lCushionCount;
		
		// Combo and cushion counts apply only when a positive correction is given; the
		// post-increment means the first scoring hit of a chain reads combo 0.
		if(pBombCountUpCorrection > 0f)
		{
			lComboCount = pDungUnitScript != null && pDungUnitScript.aComboDungUnitScript != null ? pDungUnitScript.aComboDungUnitScript.aComboCount++ : 0;
			lCushionCount = pDungUnitScript != null ? pDungUnitScript.aCushionCount : 0;
		}
		else
		{
			lComboCount = 0;
			lCushionCount = 0;
		}
		
		int lBonusCushionCount = Mathf.Min(1 + lCushionCount, 3);
		
		if(mDayResult.maxCombo < lComboCount)
		{
			mDayResult.maxCombo = lComboCount;
		}
		
		if(mDayResult.maxBounce < lCushionCount)
		{
			mDayResult.maxBounce = lCushionCount;
		}
		
		// A hit outside a combo starts a new point chain.
		if(lComboCount == 0)
		{
			mPointScore = 0;
		}

		int lBonusComboCount = lComboCount > 0 ? lComboCount * lBonusCushionCount : 1;
		int lPointDelta = pUnitPoint * lBonusComboCount;
		
		mPointScore += lPointDelta;
		mTotalScore += lPointDelta;
		
		if(!pIsRankScore)
		{
			mDummyScore += lPointDelta;
		}
		
		if(lComboCount >= 1)
		{
			if(!paramPlayGUIScript.aComboCountPanelScript.aVisible || mLastComboCount < lComboCount)
			{
				float lScaleRatio;
				
				// Combo 5 of a max of 10 gives ratio 0.5, halfway between the min and max letter
				// settings; 10 or more uses the max.
				if(lComboCount < paramComboLetterMaxScaleCount)
				{
					lScaleRatio = Util.Lerp(0f, 1f, (float) lComboCount / paramComboLetterMaxScaleCount);
				}
				else
				{
					lScaleRatio = 1f;
				}
				
				UIPanelScript lComboPanel  = paramPlayGUIScript.aComboCountPanelScript;
				
				lComboPanel.aLetterScale = Util.Lerp(paramComboLetterScaleMin, paramComboLetterScaleMax, lScaleRatio);
				lComboPanel.aLetterPosition = Util.Lerp(paramComboLetterPositionMin, paramComboLetterPositionMax, lScaleRatio);
				lComboPanel.aLetterSpacing = Util.Lerp(paramComboLetterSpacingMin, paramComboLetterSpacingMax, lScaleRatio);
				lComboPanel.UpdateLetterPosition();
				lComboPanel.Show(lComboCount.ToString(), cComboMessageDelay, UIPanelShowEffect.Shake);
				mLastComboCount = lComboCount;
				
				if(lComboCount >= 30)
				{
					PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.ComboExpert);
				}
				
				if(lComboCount >= 50)
				{
					PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.ComboMaster);
				}
				
				if(lComboCount >= 70)
				{
					PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.ComboGrandMaster);
				}
			}
		}
		
		if(lCushionCount >= 1)
		{
			paramPlayGUIScript.aCushionCountPanelScript.Show(string.Format("*{0}", lCushionCount), cCushionMessageDelay, UIPanelShowEffect.Shake);
		}
		
		if(lCushionCount >= 5)
		{
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.BounceExpert);
		}
		
		if(lCushionCount >= 7)
		{
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.BounceMaster);
		}
		
		if(lCushionCount >= 9)
		{
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.BounceGrandMaster);
		}
		
		if(pBombCountUpCorrection > 0f)
		{
			// Bomb item progress grows as the multiplier to the 1.4 power; for a multiplier of 12
			// that is about 32.4, scaled by the correction and collected until 400 spawns an item.
			float lBombScore = Mathf.Pow(lBonusComboCount, paramBombCountExponent);
			float lBombCountUpCorrection;
			
			if(pDungUnitScript != null)
			{
				lBombCountUpCorrection = pBombCountUpCorrection;
			}
			else
			{
				// Without a unit, the event list's own correction is used instead of the passed
				// value.
				lBombCountUpCorrection = pPlayEventList.aBombCountUpCorrection;
				Debug.Log("pPlayEventList.aBombCountUpCorrection=" + pPlayEventList.aBombCountUpCorrection);
			}
			
			mBombPointSum += lBombScore;
			lBombScore *= lBombCountUpCorrection;
			mBombScoreValue += lBombScore;
			
			// One high-scoring hit can spawn several bomb items at the scoring position; the
			// remainder stays for later hits.
			while(mBombScoreValue >= paramBombItemPoint)
			{
				mBombScoreValue -= paramBombItemPoint;
				paramSlopeScript.SpawnBonusItem(mPlayEventList, paramBombItemUnitId, pScoringPosition);
				mDayResult.maxBombItem++;
			}
		}
		
		string lDescMessage = "Add Point " + lPointDelta + " - " + pUnitPoint + "(Unit Point)";
		
		if(lComboCount >= 1)
		{
			lDescMessage += " x " + lComboCount + "(Combo Bonus)";
		}
		
		if(lCushionCount >= 1)
		{
			lDescMessage += " x " + lCushionCount + "(Cushion Bonus)";
		}
		
		paramPlayGUIScript.ShowDescMessage(lDescMessage, cScoreMessageDelay);
		
		// The gauge is not refreshed from score while the night drain animation runs, so the drain
		// is not overwritten.
		if(mLevelResetTimer <= 0f)
		{
			_ShowLevelUpMessage(mPlayEventList);
		}
	}
	
	/// <summary>
	/// Bomb score is queued and applied gradually by Update; zero and negative amounts are dropped.
	/// </summary>
	public void AddBombScore(int pAddScore)
	{
		if(pAddScore > 0)
		{
			_PushBombScore(pAddScore);
		}
	}
	
	/// <summary>
	/// Example: 10 bombs queue 10 × 4000 = 40000 bomb score as a single entry, which _AddBombScore
	/// turns into 10 bombs below the cap.
	/// </summary>
	public void AddBombCount(int pBombCount)
	{
		AddBombScore(pBombCount * paramBombCountUpScore);
	}
	
	public void AddMejooCount(int pMejooCount)
	{
		PlayData.sInstance.aUserData.SetMejooCount(PlayData.sInstance.aUserData.mejooCount + pMejooCount);
		PlayData.sInstance.aUserData.Save();
		paramUpgradeButton.UpdateMejooCount(true);
	}
	
	public void GoToTitle()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Title");
	}

	public void GoToStageSelect()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("StageSelect");
	}
	
	public void GoToEnding()
	{
		StartCoroutine(_GoToEnding());
	}
	
	public void ShowDayChange(int pDay)
	{
		StartCoroutine(_ShowDayChange(pDay, false));
	}
	
	/// <summary>
	/// Daytime shows wave frame 0, caches the bomb switch sprite on first use and resets it to
	/// frame 0. Night shows frame 1, starts the gauge drain and may show the bomb guide once. Both
	/// then show the current day number, at least 1.
	/// </summary>
	public void ShowTimeZoneChange(SlopeScript.TimeZone pTimeZone)
	{
		mTimeZone = pTimeZone;
		
		switch(pTimeZone)
		{
		case SlopeScript.TimeZone.Daytime:
			paramPlayGUIScript.aWaveLevelPanelScript.aSpriteScript.aFrameIndex = 0;
			
			if(mBombSwitchSprite == null)
			{
				mBombSwitchSprite = paramPlayGUIScript.aBombSwitchPanelScript.aSpriteScript;
			}
			
			if(mBombSwitchSprite != null)
			{
				mBombSwitchSprite.aFrameIndex = 0;
			}
			break;
			
		case SlopeScript.TimeZone.Night:
			paramPlayGUIScript.aWaveLevelPanelScript.aSpriteScript.aFrameIndex = 1;
			mLevelResetTimer = cLevelResetDelay;
			
			if(!mIsBombGuideShowed)
			{
				if(paramForceTutorial || (!paramSkipTutorial && PlayData.sInstance.aUserData.showBombGuide))
				{
					StartCoroutine(paramGuideScript.ShowBombGuide());
					PlayData.sInstance.aUserData.ShowBombGuide(false);
					PlayData.sInstance.aUserData.Save();
					mIsBombGuideShowed = true;
				}
			}
			
			break;
		}
		
		int lDay = mDayResult.day;
		
		if(lDay < 1)
		{
			lDay = 1;
		}
		
		paramPlayGUIScript.aWaveLevelPanelScript.Show(lDay.ToString(), 0f, UIPanelShowEffect.Shake);
	}
	
	/// <summary>
	/// A user quit saves a resume point (if play started) and leaves for the title. A normal end
	/// clears the resume point, unpauses so the game over widget animates, and switches music.
	/// </summary>
	public void SetGameOver(bool pUserQuit)
	{
		if(paramDisableGameOver)
		{
			return;
		}
		
		if(mIsGameOver)
		{
			return;
		}
		
		mIsGameOver = true;
		mIsPlaying = false;
		paramPauseButton.gameObject.SetActive(false);
		
		if(pUserQuit)
		{
			SaveLastPlay(true);
			BGMScript.FadeOut(0f, 0f);
			GoToTitle();
		}
		else
		{
			PlayData.sInstance.aUserData.ResetLastPlay();
			PlayData.sInstance.aUserData.Save();
			SetGamePaused(false);
			paramGameOverWidget.gameObject.SetActive(true);
			StartCoroutine(paramGameOverWidget.GameOver(false));
			paramSlopeScript.PlayBGM(SlopeScript.BGM.GameOver);
		}
	}
	
	/// <summary>
	/// With pIsCheckStarted true nothing is saved before the first day has started.
	/// </summary>
	public void SaveLastPlay(bool pIsCheckStarted)
	{
		if(pIsCheckStarted && !mIsStarted)
		{
			return;
		}
		
		PlayData.sInstance.aUserData.SetLastPlay(mDayResult.day, paramSlopeScript.aMejooCount, mBombCount);
		PlayData.sInstance.aUserData.Save();
	}
	
	public void SetGamePaused(bool pGamePaused)
	{
		// Repeat calls with the same state do nothing, so the restored time scale comes from the
		// table only on a real change.
		if(mIsGamePaused == pGamePaused)
		{
			return;
		}

		mIsGamePaused = pGamePaused;
		
		if(pGamePaused)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = paramTimeScaleTable[mTimeScaleIndex];
		}
		
		paramSlopeScript.SetGamePaused(pGamePaused);
	}
	
	/// <summary>
	/// The game is paused through the pause button before the panel opens, so its icon stays in
	/// step with the paused state.
	/// </summary>
	public void OpenUpgradePanel()
	{
		if(!mIsGamePaused)
		{
			paramPauseButton.OnClick();
		}
		
		paramUpgradePanel.gameObject.SetActive(true);
		AudioSource lAudioSource = paramUpgradePanel.GetComponent<AudioSource>();
		lAudioSource.PlayOneShot(lAudioSource.clip);
		paramUpgradeControlScript.UpdateMejooCountState();
		
		if(!mIsUpgradeMejooGuideShowed)
		{
			if(paramForceTutorial || (!paramSkipTutorial && PlayData.sInstance.aUserData.showUpgradeMejooGuide))
			{
				StartCoroutine(paramGuideScript.ShowUpgradeMejooGuide());
				PlayData.sInstance.aUserData.ShowUpgradeMejooGuide(false);
				PlayData.sInstance.aUserData.Save();
				mIsUpgradeMejooGuideShowed = true;
			}
		}
	}
	
	/// <summary>
	/// Shows the share notice, waits, grants 10 bombs, waits again, then hides the button and
	/// resumes play if paused. WaitForSeconds uses scaled time and never finishes at time scale 0,
	/// so when paused the waits count frames instead (120 frames is about 2 s at 60 fps).
	/// </summary>
	public IEnumerator LogShareScreenshotAndAddBomb()
	{
		paramShareScreenshotAndAddBombLogObject.gameObject.SetActive(true);
		
		if(Time.timeScale > 0f)
		{
			yield return new WaitForSeconds(2f);
		}
		else
		{
			int iWaitCount = 0;
			int lWaitCount = 120;	// 2 seconds
			
			while(iWaitCount < lWaitCount)
			{
				yield return null;
				++iWaitCount;
			}
		}
		
		AddBombCount(10);
		
		if(Time.timeScale > 0f)
		{
			yield return new WaitForSeconds(3f);
		}
		else
		{
			int iWaitCount = 0;
			int lWaitCount = 180;	// 3 seconds
			
			while(iWaitCount < lWaitCount)
			{
				yield return null;
				++iWaitCount;
			}
		}
		
		// Granting bombs resets the share timestamp and hides the share button, then resumes if
		// the game was paused for the share.
		paramShareScreenshotButton.gameObject.SetActive(false);
		paramShareScreenshotAndAddBombLogObject.gameObject.SetActive(false);
		
		PlayData.sInstance.aUserData.ResetShareScreenshotDateTime();
		PlayData.sInstance.aUserData.Save();
		
		if(mIsGamePaused)
		{
			paramPauseButton.OnClick();
		}
	}
	
	/// <summary>
	/// Same timing as the bomb-granting share, without the bombs or the share timestamp reset.
	/// </summary>
	public IEnumerator LogShareScreenshotOnly()
	{
		paramShareScreenshotOnlyLogObject.gameObject.SetActive(true);
		
		if(Time.timeScale > 0f)
		{
			yield return new WaitForSeconds(2f);
		}
		else
		{
			int iWaitCount = 0;
			int lWaitCount = 120;	// 2 seconds
			
			while(iWaitCount < lWaitCount)
			{
				yield return null;
				++iWaitCount;
			}
		}
		
		if(Time.timeScale > 0f)
		{
			yield return new WaitForSeconds(3f);
		}
		else
		{
			int iWaitCount = 0;
			int lWaitCount = 180;	// 3 seconds
			
			while(iWaitCount < lWaitCount)
			{
				yield return null;
				++iWaitCount;
			}
		}
		
		paramShareScreenshotOnlyLogObject.gameObject.SetActive(false);
		
		if(mIsGamePaused)
		{
			paramPauseButton.OnClick();
		}
	}

	/// <summary>
	/// Clears the facebook flags only after the notice has been up, which keeps Update from
	/// starting this coroutine again meanwhile.
	/// </summary>
	public IEnumerator LogShareScreenshotCanceled()
	{
		paramShareScreenshotCanceled.gameObject.SetActive(true);
		
		if(Time.timeScale > 0f)
		{
			yield return new WaitForSeconds(3f);
		}
		else
		{
			int iWaitCount = 0;
			int lWaitCount = 180;	// 3 seconds
			
			while(iWaitCount < lWaitCount)
			{
				yield return null;
				++iWaitCount;
			}
		}
		
		PlayData.sInstance.aIFacebookObject.OnUploadScreenshotReset();
		paramShareScreenshotCanceled.gameObject.SetActive(false);
		
		if(mIsGamePaused)
		{
			paramPauseButton.OnClick();
		}
	}
	
	public IEnumerator LogShareScreenshotFailed()
	{
		paramShareScreenshotFailed.gameObject.SetActive(true);
		
		if(Time.timeScale > 0f)
		{
			yield return new WaitForSeconds(3f);
		}
		else
		{
			int iWaitCount = 0;
			int lWaitCount = 180;	// 3 seconds
			
			while(iWaitCount < lWaitCount)
			{
				yield return null;
				++iWaitCount;
			}
		}
		

		PlayData.sInstance.aIFacebookObject.OnUploadScreenshotReset();
		paramShareScreenshotFailed.gameObject.SetActive(false);
		
		if(mIsGamePaused)
		{
			paramPauseButton.OnClick();
		}
	}
	
	/// <summary>
	/// Replaces the score panels with the boss HP bar bound to the given boss and switches to boss
	/// music.
	/// </summary>
	public void SetBossMode(BossUnitScript pBossUnit)
	{
		paramPlayGUIScript.aTotalScorePanelScript.gameObject.SetActive(false);
		paramPlayGUIScript.aHighScorePanelScript.gameObject.SetActive(false);
		paramBossHPBar.gameObject.SetActive(true);
		paramBossHPBar.SetBossUnit(pBossUnit);
		paramSlopeScript.PlayBGM(SlopeScript.BGM.Boss);
	}
	
	/// <summary>
	/// Only stops the event list from advancing in Update.
	/// </summary>
	public void SetBossModeClear()
	{
		mIsPausePlayEvent = true;
	}
	
	/// <summary>
	/// The top 10% of the screen clears the current mode and destroys all enemies. The band from
	/// 80% to 90% picks a time scale by which quarter of the width was touched.
	/// </summary>
	private void _ProcessDeveloperTouch()
	{
		Vector3 lTouchPosition;
		
		if(Input.GetMouseButtonDown(0))
		{
			lTouchPosition = Input.mousePosition;
		}
		else if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
		{
			lTouchPosition = Input.GetTouch(0).position;
		}
		else
		{
			return;
		}
		
		lTouchPosition = paramSlopeScript.GetScreenModeCoord(lTouchPosition);
		
		if(lTouchPosition.y > paramSlopeScript.aScreenHeight * 0.9f)
		{
			mPlayEventList.ClearMode(mTotalScore, true);
			paramSlopeScript.DestroyAllEnemyGuriUnit();
		}
		else if(lTouchPosition.y > paramSlopeScript.aScreenHeight * 0.8f)
		{
			if(lTouchPosition.x < paramSlopeScript.aScreenWidth * 0.25f)
			{
				mTimeScaleIndex = 0;
			}
			else if(lTouchPosition.x < paramSlopeScript.aScreenWidth * 0.5f)
			{
				mTimeScaleIndex = 1;
			}
			else if(lTouchPosition.x < paramSlopeScript.aScreenWidth * 0.75f)
			{
				mTimeScaleIndex = 2;
			}
			else
			{
				mTimeScaleIndex = 3;
			}

			Time.timeScale = paramTimeScaleTable[mTimeScaleIndex];
			paramPlayGUIScript.ShowEventMessage("x" + Time.timeScale + " speed");
		}
	}
	
	/// <summary>
	/// The gauge fill is progress through the current level. For example, level start 1000, level
	/// up 3000 and total 2000 give 1000 / 2000 = 0.5, capped at 1. A level with no score span shows
	/// full in daytime and empty at night.
	/// </summary>
	private void _ShowLevelUpMessage(PlayEventList pPlayEventList)
	{
		if(pPlayEventList.aPlayLevel < pPlayEventList.aPlayData.aPlayWaveTable.Length)
		{
			int lLevelStartScore = pPlayEventList.aLevelStartScore;
			int lLevelUpScore = pPlayEventList.aLevelUpScore;
			int lGainedScore = mTotalScore - lLevelStartScore;
			int lLevelScore = lLevelUpScore - lLevelStartScore;
			
			if(lLevelScore > 0)
			{
				mLevelUpRatio = (float) lGainedScore / lLevelScore;
				
				if(mLevelUpRatio > 1f)
				{
					mLevelUpRatio = 1f;
				}
			}
			else if(mTimeZone == SlopeScript.TimeZone.Daytime)
			{
				mLevelUpRatio = 1f;
			}
			else
			{
				mLevelUpRatio = 0f;
			}
			
			_UpdateLevelGauge();
		}
		else
		{
			paramPlayGUIScript.ShowEventMessage("Max Level!");
			// At max level the ratio stays just below 1, so the gauge looks full but does not
			// blink.
			mLevelUpRatio = 0.99f;
			_UpdateLevelGauge();
		}
	}
	
	/// <summary>
	/// Writes at the head and wraps at cBombScoreQueueSize; only AddBombScore calls this, with
	/// positive amounts.
	/// </summary>
	private void _PushBombScore(int pAddScore)
	{
		mBombScoreQueue[mBombScoreQueueHead] = pAddScore;
		mBombScoreQueueHead = (mBombScoreQueueHead + 1) % cBombScoreQueueSize;
	}
	
	/// <summary>
	/// Returns 0 when empty, which Update uses as the stop signal.
	/// </summary>
	private int _PopBombScore()
	{
		if(mBombScoreQueueHead != mBombScoreQueueTail)
		{
			int lAddScore = mBombScoreQueue[mBombScoreQueueTail];
			mBombScoreQueueTail = (mBombScoreQueueTail + 1) % cBombScoreQueueSize;
			return lAddScore;
		}

		return 0;
	}
	
	/// <summary>
	/// Example with 4000 per bomb: bomb score 9500 adds 2 bombs and leaves 1500. Reaching the
	/// 40-bomb cap clamps the count and pins the bomb score at 4000, so the bar reads 100%.
	/// </summary>
	private void _AddBombScore(int pAddScore)
	{
		mBombScore += pAddScore;
		int lLastBombCount = mBombCount;
		
		if(mBombScore >= paramBombCountUpScore)
		{
			int lBombScoreCount = mBombScore / paramBombCountUpScore;
			mBombCount += lBombScoreCount;
			
			if(mBombCount < paramBombMaxCount)
			{
				mBombScore -= lBombScoreCount * paramBombCountUpScore;
			}
			else
			{
				mBombCount = paramBombMaxCount;
				mBombScore = paramBombCountUpScore;
				PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.Bomberman);
			}
		}
		
		// Bomb bar percentage as an integer, e.g. 1500 × 100 / 4000 = 37.
		paramPlayGUIScript.SetBombScoreRatio(mBombScore * 100 / paramBombCountUpScore);
		
		if(mBombCount != lLastBombCount)
		{
			_SetBombCount(mBombCount);
		}
	}
	
	private void _SetBombCount(int pBombCount)
	{
		mBombCount = pBombCount;
		paramPlayGUIScript.aBombCountPanelScript.Show(mBombCount.ToString());
	}
	
	/// <summary>
	/// Looks up the gauge sprite on first use and returns quietly if the panel or sprite is
	/// missing; the texture offset is 1 minus the fill, so 0.5 fill gives offset 0.5.
	/// </summary>
	private void _UpdateLevelGauge()
	{
		if(mLevelGaugeSprite == null)
		{
			if(paramPlayGUIScript.aLevelGaugePanelScript == null)
			{
				return;
			}
			
			mLevelGaugeSprite = paramPlayGUIScript.aLevelGaugePanelScript.aSpriteScript;
			
			if(mLevelGaugeSprite == null)
			{
				return;
			}
		}
		
		float lOffsetX = 1f - mLevelUpRatio;
		mLevelGaugeSprite.SetTextureOffsetX(lOffsetX);
	}
	
	/// <summary>
	/// Holds play events paused while the fade, view approach and optional tutorials run. It then
	/// starts the event list at pStartDay and jumps to paramPlayEventStartId. Only after that does
	/// it set the playing and started flags and show the pause button.
	/// </summary>
	private IEnumerator _StartFirstDay(int pStartDay)
	{
		mIsPausePlayEvent = true;
		paramPauseButton.gameObject.SetActive(false);
		// Day 0 hides the score panels and skips the leaderboard request during the intro.
		_ResetDayResult(0);
		
		while(paramFadingPanel != null && paramFadingPanel.isFading)
		{
			yield return null;
		}
		
		paramSlopeScript.PlayBGM(SlopeScript.BGM.Environment);

		if(paramSlopeScript.aReadyToRollDungUnitScript == null && paramPlayerDungUnitId >= 0)
		{
			paramSlopeScript.SpawnReadyToRollDungUnit(mPlayEventList, paramPlayerDungUnitId);
		}
		
		while(paramViewControlScript.aIsApproachingView)
		{
			yield return null;
		}
		
		if(paramTestDayReport)
		{
			yield return StartCoroutine(_ShowDayChange(pStartDay, true));
		}
		
		// Resuming the last played day restores its mejoo count; otherwise one mejoo. Only the
		// difference from the current count is added.
		int lSpawnMejooCount = (pStartDay == PlayData.sInstance.aUserData.aLastPlayDay) ? PlayData.sInstance.aUserData.aLastMejooCount : 1;
		paramSlopeScript.SetMejooSlot(paramMaxMejooCount);
		int lAddMejooCount = lSpawnMejooCount - paramSlopeScript.aMejooCount;
		StartCoroutine(paramSlopeScript.AddMejoo(mPlayEventList, lAddMejooCount));
		
		if(paramForceTutorial || (!paramSkipTutorial && PlayData.sInstance.aUserData.showStartGuide))
		{
			paramSlopeScript.ChangeDaytime();
			yield return new WaitForSeconds(cChangeDaytimeDelay);
			yield return StartCoroutine(paramGuideScript.ShowMejooGuide());
			yield return StartCoroutine(paramGuideScript.ShowRollDungGuide());
			yield return StartCoroutine(paramGuideScript.ShowDragDungGuide());
			yield return StartCoroutine(paramGuideScript.ShowStickEnemyGuide());
			yield return StartCoroutine(paramGuideScript.ShowReadyGuide());
			PlayData.sInstance.aUserData.ShowStartGuide(false);
			PlayData.sInstance.aUserData.Save();
			// Points scored during the tutorial are discarded before real play starts.
			ResetScore(pStartDay);
		}

		// Reset again so stats gathered during the intro or tutorial don't count toward the first
		// day.
		_ResetDayResult(0);
		mPlayEventList.StartPlay(pStartDay);
		mPlayEventList.GoToPlayEvent(paramPlayEventStartId);
		mIsPausePlayEvent = false;
		mIsPlaying = true;
		mIsStarted = true;
		paramPauseButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// For a finished day (or a test), it submits the score and waits for enemies to clear. It then
	/// shows the report and result, saves them and adds a mejoo before resuming. In every case it
	/// then prepares day pDay. The upgrade panel is waited out at several steps so the sequence
	/// never continues underneath it.
	/// </summary>
	private IEnumerator _ShowDayChange(int pDay, bool pTest)
	{
		if(mDayResult.day > 0 || pTest)
		{
			// The score is submitted before play pauses, using the day number still held in
			// mDayResult.
			_SubmitScore();
			mIsPausePlayEvent = true;
			
			while(paramSlopeScript.GetEnemyGuriUnitSearchList().Count > 0)
			{
				yield return null;
			}
			
			// If the game ended while enemies were clearing, the day result is not shown.
			if(mIsGameOver)
			{
				yield break;
			}
			
			BGMScript.FadeOut(cDayResultMuteDelay, cDayResultMuteVolume);

			// Computed before the widgets are shown, since both the result widget and
			// _SaveDayResult use it.
			mDayResult.dayRank = _GetDayRank();
			paramUpgradeButton.gameObject.SetActive(true);
			paramShareScreenshotButton.gameObject.SetActive(true);
			paramDayReportWidget.gameObject.SetActive(true);
			yield return StartCoroutine(paramDayReportWidget.ShowDayReport(mDayResult.maxCombo,
																			mDayResult.maxBounce,
																			mDayResult.maxBombItem,
																			paramSlopeScript.aMejooCount));
			
			if(!mIsUpgradeButtonGuideShowed)
			{
				if(paramForceTutorial || (!paramSkipTutorial && PlayData.sInstance.aUserData.showUpgradeButtonGuide))
				{
					yield return StartCoroutine(paramGuideScript.ShowUpgradeButtonGuide());
					PlayData.sInstance.aUserData.ShowUpgradeButtonGuide(false);
					PlayData.sInstance.aUserData.Save();
					mIsUpgradeButtonGuideShowed = true;
				}
			}

			while(paramUpgradePanel.gameObject.activeInHierarchy)
			{
				yield return null;
			}

			paramDayResultWidget.gameObject.SetActive(true);
			yield return StartCoroutine(paramDayResultWidget.ShowDayResult(mDayResult.day, mDayResult.dayRank));
			paramDayReportWidget.gameObject.SetActive(false);
			paramDayResultWidget.gameObject.SetActive(false);
			
			while(paramUpgradePanel.gameObject.activeInHierarchy)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(1f);

			if(paramSlopeScript.aMejooCount < paramMaxMejooCount)
			{
				StartCoroutine(paramSlopeScript.AddMejoo(mPlayEventList, 1));
				paramSlopeScript.audio.PlayOneShot(paramMejooAddSound);
			}
			
			float lDayChangeTimer = 0f;
			bool lDayResultSaved = false;
			
			while(lDayChangeTimer < cDayChangeDelay)
			{
				lDayChangeTimer += Time.deltaTime;

				// The save happens once, on the first frame of the delay; test runs never save.
				if(!lDayResultSaved && !pTest)
				{
					_SaveDayResult();
					lDayResultSaved = true;
				}
				
				yield return null;
			}
			
			while(paramUpgradePanel.gameObject.activeInHierarchy)
			{
				yield return null;
			}
			
			paramUpgradeButton.gameObject.SetActive(false);
			paramShareScreenshotButton.gameObject.SetActive(false);
			
			// Reaching cPlayableDay shows the demo pop-up, then quits to the title, saving a
			// resume point first.
			if(pDay >= cPlayableDay)
			{
				yield return StartCoroutine(_ShowDemoPopUp());
				SetGameOver(true);
				yield break;
			}
			
			mIsPausePlayEvent = false;
		}
		
		if(pDay > 0)
		{
			paramPlayGUIScript.aWaveLevelPanelScript.aVisible = true;
			paramPlayGUIScript.aLevelGaugePanelScript.aVisible = true;
			_UpdateLevelGauge();
		}
		else
		{
			paramPlayGUIScript.aWaveLevelPanelScript.aVisible = false;
			paramPlayGUIScript.aLevelGaugePanelScript.aVisible = false;
		}

		// mDayResult.day becomes pDay here, so SaveLastPlay below records the new day as the
		// resume point.
		_ResetDayResult(pDay);
		
		if(pDay > 20)
		{
			PlayData.sInstance.aGooglePlayUgs.SubmitAchievement(PlayData.Achievement.VeteranDungBeetle);
		}
		
		SaveLastPlay(false);

		// A daytime wave switches the slope to daytime right away.
		if(mPlayEventList.aPlayWave != null)
		{
			switch(mPlayEventList.aPlayWave.aMode)
			{
			case PlayWave.Mode.Daytime:
				paramSlopeScript.ChangeDaytime();
				break;
			}
		}
	}
	
	/// <summary>
	/// Waits until the demo panel deactivates itself.
	/// </summary>
	private IEnumerator _ShowDemoPopUp()
	{
		paramDemoPopUpPanel.gameObject.SetActive(true);
		
		while(paramDemoPopUpPanel.gameObject.activeInHierarchy)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Ranks the day's rank score, which is the total minus non-rank points. For example, min 1000
	/// and max 5000 give rank 2 from 2600 (40% of the span) and rank 3 from 4200 (80%).
	/// </summary>
	private int _GetDayRank()
	{
		int lRankScore = mTotalScore - mDummyScore;
		int lDayRank;
		float lMinDayScore = mDayResult.mMinDayScore;
		float lMaxDayScore = mDayResult.mMaxDayScore;
		int lRank2MinScore = (int) Mathf.Lerp(lMinDayScore, lMaxDayScore, cDayResultMuteVolume);
		int lRank3MinScore = (int) Mathf.Lerp(lMinDayScore, lMaxDayScore, 0.8f);
		
		if(lRankScore < lRank2MinScore)
		{
			lDayRank = 1;
		}
		else if(lRankScore < lRank3MinScore)
		{
			lDayRank = 2;
		}
		else
		{
			lDayRank = 3;
		}
		
		return lDayRank;
	}
	
	/// <summary>
	/// Keeps the best rank reached for the day and unlocks the next day by raising a negative rank
	/// to 0. It also sets the resume point to the next day with the current mejoo and bomb counts.
	/// </summary>
	private void _SaveDayResult()
	{
		int lDayRank = PlayData.sInstance.aUserData.dayRanks[mDayResult.day];
		
		if(lDayRank < mDayResult.dayRank)
		{
			PlayData.sInstance.aUserData.SetDayRank(mDayResult.day, mDayResult.dayRank);
		}
		
		// False once the leaderboard high score has arrived, until the player passes it, so a world
		// score is not saved as the local best for this day.
		if(mIsMyHighScore)
		{
			PlayData.sInstance.aUserData.SetHighScore(mDayResult.day, mHighScore);
		}
		
		int lNextDay = mDayResult.day + 1;
				
		if(lNextDay < PlayData.sInstance.aUserData.dayRanks.Length)
		{
			int lNextDayRank = PlayData.sInstance.aUserData.dayRanks[lNextDay];
			
			if(lNextDayRank < 0)
			{
				PlayData.sInstance.aUserData.SetDayRank(lNextDay, 0);
			}
		}
		
		PlayData.sInstance.aUserData.SetMejooCount(PlayData.sInstance.aUserData.mejooCount);
		PlayData.sInstance.aUserData.SetLastPlay(lNextDay, paramSlopeScript.aMejooCount, mBombCount);
		PlayData.sInstance.aUserData.Save();
	}
	
	/// <summary>
	/// Submits the full total, including non-rank points, to the day's leaderboard and reloads its
	/// display.
	/// </summary>
	private void _SubmitScore()
	{
		string lLeaderBoardId = PlayData.sInstance.aLeaderBoardIds[mDayResult.day];
		PlayData.sInstance.aGooglePlayUgs.SubmitScore(lLeaderBoardId, mTotalScore);
		paramLeaderBoard.Load(mDayResult.day);
	}
	
	/// <summary>
	/// Clears the per-day stats and takes the score bounds from the current wave, or 0 and 1 when
	/// there is none. For a real day it also zeroes the score and starts from the saved best. It
	/// then requests the leaderboard high score, which _OnLoadHighScore may put in its place.
	/// </summary>
	private void _ResetDayResult(int pDay)
	{
		mDayResult.day = pDay;
		mDayResult.maxCombo = 0;
		mDayResult.maxBounce = 0;
		mDayResult.maxBombItem = 0;
		mDayResult.mMinDayScore = mPlayEventList.aPlayWave != null ? mPlayEventList.aPlayWave.aMinDayScore : 0f;
		mDayResult.mMaxDayScore = mPlayEventList.aPlayWave != null ? mPlayEventList.aPlayWave.aMaxDayScore : 1f;
		mDayResult.dayRank = 0;
		mAutoKillCount = 0;
		
		if(pDay > 0)
		{
			mTotalScoreDisplayed = 0;
			mTotalScore = 0;
			mDummyScore = 0;
			mHighScore = PlayData.sInstance.aUserData.highScores[pDay];
			mIsMyHighScore = true;
			paramPlayGUIScript.aTotalScorePanelScript.aVisible = true;
			paramPlayGUIScript.aHighScorePanelScript.aVisible = true;
			
			if(paramPlayGUIScript.aTotalScorePanelScript.gameObject.activeInHierarchy)
			{
				paramPlayGUIScript.aTotalScorePanelScript.Show(mTotalScoreDisplayed.ToString(), 0f, UIPanelShowEffect.Shake);
			}

			if(paramPlayGUIScript.aHighScorePanelScript.gameObject.activeInHierarchy)
			{
				paramPlayGUIScript.aHighScorePanelScript.Show("MY HIGH SCORE " + mHighScore.ToString(), 0f, UIPanelShowEffect.Shake);
			}
			
			string lLeaderBoardId = PlayData.sInstance.aLeaderBoardIds[pDay];
			PlayData.sInstance.aGooglePlayUgs.LoadHighScore(lLeaderBoardId, _OnLoadHighScore);
		}
		else
		{
			paramPlayGUIScript.aTotalScorePanelScript.aVisible = false;
			paramPlayGUIScript.aHighScorePanelScript.aVisible = false;
		}
	}
	
	/// <summary>
	/// A negative value means no leaderboard score is available, and the saved best stays in place.
	/// </summary>
	private void _OnLoadHighScore(int pHighScore)
	{
		if(pHighScore < 0)
		{
			return;
		}
		
		mHighScore = pHighScore;
		mIsMyHighScore = false;
		
		if(paramPlayGUIScript.aHighScorePanelScript.gameObject.activeInHierarchy)
		{
			paramPlayGUIScript.aHighScorePanelScript.Show("WORLD HIGH SCORE " + mHighScore.ToString(), 0f, UIPanelShowEffect.Shake);
		}
	}
	
	/// <summary>
	/// Fades the overlap panel in linearly over paramOverlapDelay, e.g. halfway through 3 s the
	/// alpha is 0.5. It then forces full alpha, waits paramEndingDelay and loads the ending scene.
	/// </summary>
	private IEnumerator _GoToEnding()
	{
		paramOverlapPanel.gameObject.SetActive(true);
		paramOverlapPanel.alpha = 0f;
		float lOverlapTimer = Time.deltaTime;
		
		while(lOverlapTimer < paramOverlapDelay)
		{
			float lLerpFactor = lOverlapTimer / paramOverlapDelay;
			paramOverlapPanel.alpha = lLerpFactor;
			lOverlapTimer += Time.deltaTime;
			
			yield return null;
		}
		
		paramOverlapPanel.alpha = 1;
		yield return new WaitForSeconds(paramEndingDelay);
		Application.LoadLevel("Ending");
	}
}
