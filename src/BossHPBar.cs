/*
 * Shows the boss HP bar and applies explosion damage to the boss. Start launches a coroutine that
 * waits, grows the bar to its authored width and can play the boss appear scene with game time
 * frozen. Only after that does it set mIsShowEnd, which gates AddExplosionDamage. Damage depends
 * on the horizontal distance from the blast to the boss, the gauge is rescaled, and the boss unit
 * is told to play a hit or death reaction. Update keeps a real-time delta rounded to milliseconds,
 * which drives the appear scene while Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class BossHPBar : MonoBehaviour {

	public PlayControlScript vPlayControlScript;
	public UISprite vBackgrounSprite;
	public UISprite vForegrounSprite;
	public float vMaxHP = 5000f;
	public float vCurHP = 5000f;
	public float vSmallHitDamage = 1f;
	public float vNormalHitDamage = 33f;
	public float vCleanHitDamage = 100f;
	public float vNormalHitRange = 2f;
	public float vCleanHitRange = 1f;
	public float vShowDelay = 2f;
	public float vHPBarIncreaseDelay = 2f;
	public BossAppearScene paramBossAppearScene;
	public float paramAppearScrollDelay = 10f;
	public float paramAppearSpeechDelay = 4f;
	public bool paramIsSkipBossScene;
	
	/// <summary>
	/// Squared ranges let AddExplosionDamage compare sqrMagnitude without taking a square root.
	/// </summary>
	private float mNormalHitSqrRange;
	private float mCleanHitSqrRange;
	private Transform mBackgroundTransform;
	private Transform mForegroundTransform;
	private float mForegroundScaleMaxX;
	/// <summary>
	/// Must be set through SetBossUnit before damage can arrive, since AddExplosionDamage reads its
	/// position.
	/// </summary>
	private BossUnitScript mBossUnit;
	private bool mIsShowEnd;

	// リアルタイム関係
	private bool mTimeStarted	= false;
	private float mTimeStart	= 0f;
	private float mRealTimeDelta	= 0f;
	private float mActual		= 0f;
	
	// Use this for initialization
	void Start () {
		if (vPlayControlScript == null)			Debug.LogError("vPlayControlScript is empty - " + gameObject);
		if (vBackgrounSprite == null)			Debug.LogError("vBackgrounSprite is empty - " + gameObject);
		if (vForegrounSprite == null)			Debug.LogError("vForegrounSprite is empty - " + gameObject);
		if (paramBossAppearScene == null)		Debug.LogError("paramBossAppearScene is empty - " + gameObject);
		
		mNormalHitSqrRange = vNormalHitRange * vNormalHitRange;
		mCleanHitSqrRange = vCleanHitRange * vCleanHitRange;
		vCurHP = vMaxHP;
		mIsShowEnd = false;

		// リアルタイム関係
		mTimeStarted = true;
		mRealTimeDelta = 0f;
		mTimeStart = Time.realtimeSinceStartup;

		paramBossAppearScene.gameObject.SetActive(false);
		StartCoroutine(_ShowHPBar());
	}

	void Update() {
		_UpdateRealTimeDelta();
	}

	public void SetBossUnit(BossUnitScript pBossUnit) {
		mBossUnit = pBossUnit;
	}

	public void AddExplosionDamage(Vector3 pExplosionPosition, float pBlowRadius) {
		if (!mIsShowEnd)			return;
		if (vCurHP <= 0f)			return;

		// ダメージ計算
		Vector3 lBossExplosionDiff = mBossUnit.aPosition - pExplosionPosition;
		// Height is ignored, so only ground distance counts. With ranges 1 and 2 (squared 1 and
		// 4), a blast 1.5 away gives 2.25, which is a normal hit for vNormalHitDamage.
		lBossExplosionDiff.y = 0f;
		float lSqrDistance = lBossExplosionDiff.sqrMagnitude;
		BossUnitScript.DamageType lDamageType;
		if (lSqrDistance < mCleanHitSqrRange) {																						// クリーンヒット
			vCurHP -= vCleanHitDamage;
			lDamageType = BossUnitScript.DamageType.Clean;
		} else if (lSqrDistance < mNormalHitSqrRange) {																				// ノーマルヒット
			vCurHP -= vNormalHitDamage;
			lDamageType = BossUnitScript.DamageType.Normal;
		} else {																													// スモールヒット(予定)
			vCurHP -= vSmallHitDamage;
			lDamageType = BossUnitScript.DamageType.Small;
		}

		// HPバー更新
		if (vCurHP < 0f)		vCurHP = 0f;
		// HP is clamped at zero first, so the gauge never gets a negative width.
		UpdateHPGauge();

		// リアクション処理
		if (vCurHP <= 0f) {																											// ゲームオーバー
			mBossUnit.StartCoroutine(mBossUnit.ShowDie());
		} else {																													// 通常リアクション
			mBossUnit.StartCoroutine(mBossUnit.ShowDamageEffect(lDamageType));
		}
	}
	
	public void UpdateHPGauge() {
		// Width scales with the HP ratio: with a full width of 300, 2500 of 5000 HP gives 150. It
		// uses the transform and full width that _ShowHPBar stores, so it only works after the bar
		// has appeared.
		mForegroundTransform.localScale = new Vector3(mForegroundScaleMaxX * vCurHP / vMaxHP, mForegroundTransform.localScale.y, mForegroundTransform.localScale.z);
	}
	
	IEnumerator _ShowHPBar() {
		// まずは非表示を隠しながら待つ
		vBackgrounSprite.gameObject.SetActive(false);
		vForegrounSprite.gameObject.SetActive(false);
		yield return new WaitForSeconds(vShowDelay);
		
		// 表示
		vBackgrounSprite.gameObject.SetActive(true);
		vForegrounSprite.gameObject.SetActive(true);
		mBackgroundTransform = vBackgrounSprite.transform;
		Vector3 lBackgroundScale = mBackgroundTransform.localScale;
		mForegroundTransform = vForegrounSprite.transform;
		Vector3 lForegroundScale = mForegroundTransform.localScale;
		float lShowTimer = Time.deltaTime;													// 最初に一部に表示の可能性があるので少しずらす 
		// Grows both bars linearly from zero to their authored width over vHPBarIncreaseDelay
		// seconds of game time. The exact width is set afterwards because the loop stops short of
		// factor 1.
		while (lShowTimer < vHPBarIncreaseDelay) {
			float lLerpFactor = lShowTimer / vHPBarIncreaseDelay;
			mBackgroundTransform.localScale = new Vector3(lBackgroundScale.x * lLerpFactor, lBackgroundScale.y, lBackgroundScale.z);
			mForegroundTransform.localScale = new Vector3(lForegroundScale.x * lLerpFactor, lForegroundScale.y, lForegroundScale.z);
			lShowTimer += Time.deltaTime;
			yield return null;
		}
		mBackgroundTransform.localScale = lBackgroundScale;
		mForegroundTransform.localScale = lForegroundScale;
		// Recorded only here, after the final scale is restored, as the 100% width for
		// UpdateHPGauge.
		mForegroundScaleMaxX = lForegroundScale.x;
		
		yield return new WaitForSeconds(1f);

		// スキップ用
		if (!paramIsSkipBossScene) {
			yield return StartCoroutine(_ShowBossAppearScene());
		}
		// Damage is accepted from here on, after the growth, the one-second pause and any appear
		// scene.
		mIsShowEnd = true;
	}

	// ゲームオーバー時のみリアルタイムが必要なので、ここにいれる。
	private float _UpdateRealTimeDelta () {
		if (mTimeStarted) {
			float lTimeNow	= Time.realtimeSinceStartup;
			float lTimeDiff = lTimeNow - mTimeStart;
			
			// 時差を足すと同時に、小数点2桁(ms)以下はカットして、整数化
			mActual += Mathf.Max (0, lTimeDiff);
			// Adds the elapsed real time to a carry, rounds it to whole milliseconds and keeps the
			// leftover for the next frame. For example, 0.0167 s gives a delta of 0.017 and
			// carries -0.0003.
			mRealTimeDelta = 0.001f * (Mathf.Round(mActual * 1000.0f));
			mActual -= (mRealTimeDelta);
			
			// そして、極稀に0.01以上な点差が1つか2つある時がある。その時には例外。
			if (mRealTimeDelta > 1.0f) {
				mRealTimeDelta = 1.0f;
			}
			mTimeStart= lTimeNow;
			
		} else {
			// リアルタイムスタート
			mTimeStarted = true;
			mTimeStart = Time.realtimeSinceStartup;
			mRealTimeDelta = 0.0f;
		}
		
		return mRealTimeDelta;
	}

	IEnumerator _ShowBossAppearScene() {
		// テキストを見えないようにするため(このRealTimeObjectがActiveしたままのため)
		float lTimeScaleSave = Time.timeScale;
		// Game time is frozen during the scene. Update still runs, so the loops below advance by
		// mRealTimeDelta, and the saved scale is restored at the end.
		Time.timeScale = 0f;
		paramBossAppearScene.gameObject.SetActive(true);

		float lScrollTimer = mRealTimeDelta;
		// The factor stays below 1 because the loop exits once the timer reaches the delay.
		while (lScrollTimer < paramAppearScrollDelay) {
			float lLerpFactor = lScrollTimer / paramAppearScrollDelay;
			paramBossAppearScene.UpdateScroll(lLerpFactor);
			lScrollTimer += mRealTimeDelta;
			yield return null;
		}
		
		float lSpeechTimer = mRealTimeDelta;
		while (lSpeechTimer < paramAppearSpeechDelay) {
			float lLerpFactor = lSpeechTimer / paramAppearSpeechDelay;
			paramBossAppearScene.UpdateSpeech(lLerpFactor);
			lSpeechTimer += mRealTimeDelta;
			yield return null;
		}
		
		paramBossAppearScene.gameObject.SetActive(false);
		Time.timeScale = lTimeScaleSave;
	}
}
