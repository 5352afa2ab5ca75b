/*
 * Runs the title scene as a self-playing demo. Start builds a PlayEventList from the slope, starts
 * it on a random day, jumps to a fixed play event and starts the theme BGM. Each frame, Update
 * does four things: it toggles the exit dialog on Backspace or Escape, and spawns the player's
 * unit once the slope's ready timer has run out. It then advances the event list, and rolls the
 * waiting unit at a random angle and power once a tempo-scaled delay passes. The GoTo methods
 * pause the music and load other scenes.
 */
using UnityEngine;

public class TitleControlScript : MonoBehaviour
{
	public GameObject dialogObject;
	public SlopeScript paramSlopeScript;
	public int paramPlayerDungUnitId;
	
	PlayEventList mPlayEventList;
	public float paramAutoRollSpeedMin = 20.0f;
	public float paramAutoRollSpeedMax = 80.0f;
	public float paramAutoRollDelay = 1.0f;
	/// <summary>
	/// Starts at 0, so the first stopped unit is rolled on the first frame it is seen stopped.
	/// Later rolls wait paramAutoRollDelay. The timer only counts down while a stopped unit exists.
	/// </summary>
	float mAutoRollTimer;
	
	public int paramPlayEventStartId = 4;
	public int paramPlayDayMin = 1;
	public int paramPlayDayMax = 20;
	public float paramPlayTempo = 1.0f;
	
	// Use this for initialization
	void Start ()
	{
		if (dialogObject == null) Debug.LogError("dialogObject is empty - "+gameObject);
		
		dialogObject.SetActive(false);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		if (paramSlopeScript == null)
		{
			Debug.LogError("paramSlopeScript is null");
		}
		
		// 任意のチュートリアルを適当に見せる
		mPlayEventList = paramSlopeScript.CreatePlayEventList(paramPlayTempo);
		// The int overload of Random.Range excludes its maximum, so with the defaults of 1 and 20
		// the demo picks a day from 1 to 19.
		int lPlayDay = Random.Range(paramPlayDayMin, paramPlayDayMax);
		mPlayEventList.StartPlay(lPlayDay);
		mPlayEventList.GoToPlayEvent(paramPlayEventStartId);
		Time.timeScale = 1.0f;
		
		paramSlopeScript.PlayBGM(SlopeScript.BGM.Thema, false); 
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape))
		{
			if (dialogObject.activeInHierarchy == true)
			{
				dialogObject.SetActive(false);
			}
			else
			{
				dialogObject.SetActive(true);
				AudioSource lAudioSource = dialogObject.GetComponent<AudioSource>();
				lAudioSource.PlayOneShot(lAudioSource.clip);
			}
		}
		
		// ドングリがいない (ゲーム開始時)
		if (paramSlopeScript.aReadyToRollDungUnitScript == null)
		{
			// ドングリ生成待ち時間を消化しきった
			if (paramSlopeScript.aReadyToRollTimer <= 0)
			{
				// 指定ドングリを買った
				if (paramPlayerDungUnitId >= 0)
				{
					paramSlopeScript.SpawnReadyToRollDungUnit(mPlayEventList, paramPlayerDungUnitId);
				}
			}
		}
		
		// 予定実行
		mPlayEventList.UpdatePlay();
		
		// ドングリの自動転がし (止まっていたら発射)
		if (paramSlopeScript.aReadyToRollDungUnitScript != null)
		{
			if (paramSlopeScript.aReadyToRollDungUnitScript.aState == UnitState.Stop)
			{
				// Countdown scaled by tempo: with delay 1.0 and tempo 2, a roll fires after 0.5
				// seconds of real time spent stopped.
				mAutoRollTimer -= Time.deltaTime * paramPlayTempo;
				if (mAutoRollTimer <= 0)
				{
					// A vector of length lPower along -z is turned about the up axis. For example,
					// 30 degrees and power 50 give roughly (-25, 0, -43.3).
					float lAngle = Random.Range(-45f, 45f);
					
					Quaternion lRot = Quaternion.AngleAxis(lAngle, new Vector3(0, 1, 0));
					float lPower = Random.Range(paramAutoRollSpeedMin, paramAutoRollSpeedMax);
					Vector3 lRollVector = lRot * new Vector3(0, 0, -lPower);
					paramSlopeScript.RollDungUnit(paramSlopeScript.aReadyToRollDungUnitScript, Vector3.zero, lRollVector, true, true);
					
					mAutoRollTimer = paramAutoRollDelay;
				}
			}
		}
	}
	
	public void GoToStageSelect()
	{
		BGMScript.PauseMusic(true);
		// A negative entry at index 1 of dayRanks sends the player to the Opening scene instead of
		// stage select.
		if (PlayData.sInstance.aUserData.dayRanks[1] < 0)
		{
			Application.LoadLevel("Opening");
		}
		else
		{
			Application.LoadLevel("StageSelect");
		}
	}
	
	public void GoToOption()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Option");
	}
	
	public void GoToUpgrade()
	{
		BGMScript.PauseMusic(true);
		Application.LoadLevel("Upgrade");
	}
}
