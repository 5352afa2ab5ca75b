/*
 * Drives the play-screen HUD on top of GUIScript. In Start it checks its panel references,
 * computes the frame and applies the UI mode. Each frame it refits the frame, sends a completed
 * button press to the title through paramPlayControlScript, and animates the game-over banner. A
 * row of cTotalBombLampCount lamps shows the bomb score in steps of ten; mTurnedOnBombLampCount is
 * shared by SetBombScoreRatio, ResetBombLamps and TurnOnNewBombLamp. ShowGameOver starts a banner
 * sequence that scrolls in, bounces, waits, then stops game time.
 */
using UnityEngine;

public class PlayGUIScript : GUIScript
{
	//------------------------------------
	// public types

	public enum UIMode
	{
		Mobile,
		Arcade,
		None,
	}

	//------------------------------------
	// const members

	public		const float		cGameOverPauseDelay		= 1.0f;
	
	public		const int		cTotalBombLampCount	    = 9;

	//------------------------------------
	// members

	public	PlayControlScript		paramPlayControlScript;
	public	UIPanelScript			paramTotalScorePanelScript;
	public	UIPanelScript			paramHighScorePanelScript;
	public	UIPanelScript			paramPointScorePanelScript;
	
	public	UIPanelScript			paramWaveLevelPanelScript;
	public	UIPanelScript			paramLevelGaugePanelScript;

	public	UIPanelScript			paramComboCountPanelScript;
	public	UIPanelScript			paramCushionCountPanelScript;
	public	UIPanelScript			paramBombCountPanelScript;
	public	UIPanelScript[]			paramBombLampPanelScripts	= new UIPanelScript[cTotalBombLampCount];
	public	UIPanelScript[]			paramBombLampFlashPanelScripts = new UIPanelScript[cTotalBombLampCount];
	public	UIPanelScript			paramBombSwitchPanelScript;
	public	UIPanelScript			paramBombScorePanelScript;

	public	float					paramLeftPanelOffset;
	public	float					paramRightPanelOffset;

	public	GameObject				paramGameOverObject;
	public	Vector3					paramGameOverObjectOffset	= new Vector3(0.0f, 10.0f, 0.0f);
	public	float					paramGameOverScrollDelay	= 1.0f;
	public	float					paramGameOverScrollCushionSize = 0.5f;
	public	float					paramGameOverScrollCushionDelay = 0.5f;
	public	AudioClip				paramGameOverSound;
	public	bool					paramEnableGameOver			= true;

	public	float					paramBombButtonScale		= 2.5f;

	/// <summary>
	/// Mobile shows every panel, Arcade deactivates the combo, cushion and bomb panels, and None
	/// collapses the whole HUD to zero scale.
	/// </summary>
	public	UIMode					paramUIMode;

	/// <summary>
	/// Starts true, so ShowGameOver(true) starts the banner only after a ShowGameOver(false) has
	/// run; until then Update calls _UpdateGameOverState with step None, which only advances the
	/// timer.
	/// </summary>
	private bool					mGameOver					= true;

	private enum GameOverStep
	{
		None,
		Scroll,
		ScrollCushion,
		Pause,
		Stop,
	}

	private Vector3					mGameOverObjectPosition;
	private Vector3					mGameOverObjectScrollPosition;
	private Vector3					mGameOverObjectScrollVector;
	private GameOverStep			mGameOverStep;
	private float					mGameOverTimer;
	
	private GameObject[][]			mDigitSlots;
	/// <summary>
	/// Lamps below this index show frame 1 and the rest show frame 0.
	/// </summary>
	private int						mTurnedOnBombLampCount;

	//------------------------------------------
	// accessors

	public UIPanelScript aTotalScorePanelScript { get { return paramTotalScorePanelScript; } }
	public UIPanelScript aHighScorePanelScript  { get { return paramHighScorePanelScript; } }
	public UIPanelScript aPointScorePanelScript { get { return paramPointScorePanelScript; } }
	
	public UIPanelScript aWaveLevelPanelScript  { get { return paramWaveLevelPanelScript; } }
	public UIPanelScript aLevelGaugePanelScript { get { return paramLevelGaugePanelScript; } }

	public UIPanelScript aComboCountPanelScript { get { return paramComboCountPanelScript; } }
	public UIPanelScript aCushionCountPanelScript { get { return paramCushionCountPanelScript; } }
	public UIPanelScript aBombCountPanelScript  { get { return paramBombCountPanelScript; } }
	public UIPanelScript[] aBombLampPanelScripts { get { return paramBombLampPanelScripts; } }
	public UIPanelScript[] aBombLampFlashPanelScripts { get { return paramBombLampFlashPanelScripts; } }
	public UIPanelScript aBombSwitchPanelScript { get { return paramBombSwitchPanelScript; } }
	
	//------------------------------------
	// methods

	private void Start()
	{
		if(paramPlayControlScript == null) { Debug.LogError("paramPlayControlScript is null"); }
		
		if(paramTotalScorePanelScript == null) { Debug.LogError("paramTotalScorePanelScript is null"); }
		if(paramHighScorePanelScript == null) { Debug.LogError("paramHighScorePanelScript is null"); }
		if(paramPointScorePanelScript == null) { Debug.LogError("paramPointScorePanelScript is null"); }
		
		if(paramWaveLevelPanelScript == null) { Debug.LogError("paramWaveLevelPanelScript is null"); }
		if(paramLevelGaugePanelScript == null) { Debug.LogError("paramLevelGaugePanelScript is null"); }

		if(paramComboCountPanelScript == null) { Debug.LogError("paramComboCountPanelScript is null"); }
		if(paramCushionCountPanelScript == null) { Debug.LogError("paramCushionCountPanelScript is null"); }
		if(paramBombCountPanelScript == null) { Debug.LogError("paramBombCountPanelScript is null"); }
		// Each flash panel starts hidden and appears only when its lamp lights.
		for(int i = 0; i < cTotalBombLampCount; i ++)
		{
			if(paramBombLampPanelScripts[i] == null) { Debug.LogError("paramBombLampPanelScripts[" + i + "] is null"); }
			if(paramBombLampFlashPanelScripts[i] == null) { Debug.LogError("paramBombLampFlashPanelScripts[" + i + "] is null"); }
			paramBombLampFlashPanelScripts[i].aVisible = false;
		}
		if(paramBombSwitchPanelScript == null) { Debug.LogError("paramBombSwitchPanelScript is null"); }
		if(paramBombScorePanelScript == null) { Debug.LogError("paramBombScorePanelScript is null"); }

		//-----------------------------------------
		// 初期化
		//-----------------------------------------

		paramComboCountPanelScript.aVisible		= false;
		paramCushionCountPanelScript.aVisible	= false;

		AdjustFrameSize();
		_SetUpDigitSlots();

		SetScore(1234567);

		switch(paramUIMode)
		{
		case UIMode.Mobile:
			break;

		case UIMode.Arcade:
			paramComboCountPanelScript.gameObject.SetActive(false);
			paramCushionCountPanelScript.gameObject.SetActive(false);
			paramBombCountPanelScript.gameObject.SetActive(false);
			for(int i = 0; i < cTotalBombLampCount; i ++)
			{
				paramBombLampPanelScripts[i].gameObject.SetActive(false);
				paramBombLampFlashPanelScripts[i].gameObject.SetActive(false);
			}
			paramBombSwitchPanelScript.gameObject.SetActive(false);
			paramBombScorePanelScript.gameObject.SetActive(false);
			break;

		case UIMode.None:
			// Zero scale hides the HUD while its scripts keep running.
			transform.localScale = Vector3.zero;
			break;
		}

		OnStart();
	}

	private void Update()
	{
		//-----------------------------------------

		AdjustFrameSize();

		//-----------------------------------------

		GameObject lSelectedGUIObject = CheckGUIObjectSelection();

		// Both branches call GoToTitle, so releasing on any GUI object returns to the title.
		if(lSelectedGUIObject != null)
		{
			if(lSelectedGUIObject == paramGameOverObject)
			{
				paramPlayControlScript.GoToTitle();
			}
			else
			{
				paramPlayControlScript.GoToTitle();
			}
		}

		//-----------------------------------------

		ProcessUIKey();

		//-----------------------------------------
		// ゲームオーバーをスクロール表示
		//-----------------------------------------

		if(mGameOver)
		{
			// ShowGameOver(false) hides the banner and stops these updates.
			_UpdateGameOverState();
		}
	}

	public void ProcessUIKey()
	{
	}

	public override bool ProcessUITouch(Vector3 pTouchPoint)
	{
		return false;
	}
	
	public void SetScore(int pScore)
	{
	}

	public void ResetBombScore(int pBombScore)
	{
		paramBombScorePanelScript.aLetters = pBombScore.ToString();
	}

	public void SetBombScoreRatio(int pBombScore)
	{
		// Arcade mode deactivates the lamps, so they are left alone.
		if(paramUIMode == UIMode.Arcade)
		{
			return;
		}

		// Each ten points lights one lamp, capped at nine: a score of 47 lights 4, and 120 lights
		// all 9.
		int lTotalBombLampCount = pBombScore / 10;
		if(lTotalBombLampCount > cTotalBombLampCount)
		{
			lTotalBombLampCount = cTotalBombLampCount;
		}

		// Only the difference is applied: going from 2 lit to 4 lights and flashes lamps 2 and 3,
		// while going from 6 to 4 turns lamps 4 and 5 off.
		if(mTurnedOnBombLampCount < lTotalBombLampCount)
		{
			for(int i = mTurnedOnBombLampCount; i < lTotalBombLampCount; i ++)
			{
				paramBombLampPanelScripts[i].aSpriteScript.aFrameIndex = 1;
				paramBombLampFlashPanelScripts[i].Show(string.Empty);
			}
		}
		else
		{
			for(int i = lTotalBombLampCount; i < mTurnedOnBombLampCount; i ++)
			{
				paramBombLampPanelScripts[i].aSpriteScript.aFrameIndex = 0;
			}
		}

		mTurnedOnBombLampCount = lTotalBombLampCount;

		// The score text is shown with a shake on every call, even when the lamp count is
		// unchanged.
		paramBombScorePanelScript.Show(pBombScore.ToString(), 0.0f, UIPanelShowEffect.Shake);
	}

	public void ResetBombLamps()
	{
		for(int i = 0; i < cTotalBombLampCount; i ++)
		{
			paramBombLampPanelScripts[i].aSpriteScript.aFrameIndex = 0;
		}
		
		mTurnedOnBombLampCount = 0;
	}

	public void TurnOnNewBombLamp()
	{
		// Once all nine lamps are lit, further calls do nothing.
		if(mTurnedOnBombLampCount < cTotalBombLampCount)
		{
			paramBombLampPanelScripts[mTurnedOnBombLampCount].aSpriteScript.aFrameIndex = 1;
			paramBombLampFlashPanelScripts[mTurnedOnBombLampCount].Show(string.Empty);
			
			mTurnedOnBombLampCount ++;
		}
	}

	public void ShowGameOver(bool pGameOver)
	{
		// Repeating the current state returns early, so a running banner sequence is not
		// restarted.
		if(mGameOver == pGameOver)
		{
			return;
		}

		mGameOver = pGameOver;

		//--------------------------------
		// ゲームオーバー表示
		//--------------------------------

		if(pGameOver && paramEnableGameOver)
		{
			_SetUpGameOverObject();
			_ShowGuiObject(paramGameOverObject, true);

			mGameOverTimer = 0.0f;
			mGameOverStep  = GameOverStep.Scroll;
		}
		else
		{
			// Also reached when paramEnableGameOver is off; mGameOver is still set, but the banner
			// stays hidden.
			_ShowGuiObject(paramGameOverObject, false);
		}
	}

	//------------------------------------
	// private members

	private static void _ShowGuiObject(GameObject pGuiObject, bool pShow)
	{
		Debug.Log("_ShowGuiObject(" + pGuiObject + ", " + pShow + ")");

		// Compares against activeInHierarchy, so an object whose parent is inactive counts as
		// hidden.
		if(pGuiObject.activeInHierarchy == pShow)
		{
			return;
		}
		
		if(pShow)
		{
			pGuiObject.SetActive(true);
			pGuiObject.renderer.enabled = true;
		}
		else
		{
			pGuiObject.renderer.enabled = false;
			pGuiObject.SetActive(false);
		}
	}
	
	private void _SetUpDigitSlots()
	{
	}
	
	private void _SetUpGameOverObject()
	{
		// Positions are kept relative to this HUD object so the banner follows it. The banner's
		// current spot becomes its rest position; it then starts displaced by
		// paramGameOverObjectOffset (ten units up by default) and later bounces along that
		// offset's direction.
		mGameOverObjectPosition = paramGameOverObject.transform.position - gameObject.transform.position;
		mGameOverObjectScrollPosition = mGameOverObjectPosition + paramGameOverObjectOffset;
		mGameOverObjectScrollVector = Vector3.Normalize(paramGameOverObjectOffset);
		paramGameOverObject.transform.position = gameObject.transform.position + mGameOverObjectScrollPosition;
	}

	private void _UpdateGameOverState()
	{
		switch(mGameOverStep)
		{
		case GameOverStep.Scroll:
			// Moves from the displaced start toward the rest position over
			// paramGameOverScrollDelay seconds, playing the game-over sound on the frame it
			// arrives.
			float lProgress1 = mGameOverTimer / paramGameOverScrollDelay;
			if(lProgress1 >= 1.0f)
			{
				lProgress1 = 1.0f;
				mGameOverStep = GameOverStep.ScrollCushion;
				mGameOverTimer = 0.0f;
				if(paramGameOverSound != null)
				{
					audio.PlayOneShot(paramGameOverSound);
				}
			}
			paramGameOverObject.transform.position = gameObject.transform.position
												   + Util.Lerp(mGameOverObjectScrollPosition,
			                                               mGameOverObjectPosition,
			                                               lProgress1);
			break;
			
		case GameOverStep.ScrollCushion:
			float lProgress2 = mGameOverTimer / paramGameOverScrollCushionDelay;
			if(lProgress2 >= 1.0f)
			{
				lProgress2 = 1.0f;
				mGameOverStep = GameOverStep.Pause;
				mGameOverTimer = 0.0f;
			}
			// The sine pushes the banner out along the scroll direction and back: at progress 0.5
			// it sits paramGameOverScrollCushionSize (0.5 by default) from rest, and at 1 it is
			// back at rest.
			float lOffsetDistance = Mathf.Sin(Mathf.PI * lProgress2) * paramGameOverScrollCushionSize;
			paramGameOverObject.transform.position = gameObject.transform.position
													+ mGameOverObjectPosition
													+ mGameOverObjectScrollVector * lOffsetDistance;
			break;
			
		case GameOverStep.Pause:
			float lProgress3 = mGameOverTimer / cGameOverPauseDelay;
			if(lProgress3 >= 1.0f)
			{
				lProgress3 = 1.0f;
				mGameOverStep = GameOverStep.Stop;
				mGameOverTimer = 0.0f;
				// A zero time scale also makes Time.deltaTime zero, so the timer stops advancing
				// and the Stop step leaves the banner in place.
				Time.timeScale = 0.0f;
			}
			break;
			
		case GameOverStep.Stop:
			break;
		}

		// The timer advances after the step runs, so each step's first frame uses progress 0.
		mGameOverTimer += Time.deltaTime;
	}
}
