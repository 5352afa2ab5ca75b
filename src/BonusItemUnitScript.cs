/*
 * A bonus item that hops in a few shrinking arcs from its spawn point and drifts sideways in a
 * random horizontal direction during the first arc. It checks for dung collisions only after the
 * hops end. A collision, a touch or, when automatic item pickup is on, its own destruction routes
 * through _GetBonus. _GetBonus adds score and bomb score, spawns particles, plays the pickup sound
 * and sets mIsGotBonus, and OnUnitDestroy reads that flag to decide whether to show the score
 * panel.
 */
using UnityEngine;
using System;


public class BonusItemUnitScript : ItemUnitScript
{
	public float paramPopUpDelay = 1.0f;
	public float paramPopUpHeight = 2.0f;
	public int paramPopUpCount = 5;
	public int paramBonusPoint = 10;
	public int paramBonusPointUIPanelTypeId = -1;
	public Vector3 paramBonusPointUIPanelOffset = new Vector3(0.0f, 1.0f, 0.0f);
	public float paramPopUpRadius = 0.1f;
	public GameObject paramSpawnParticle;	// 2013/04/09 追加
	public GameObject paramScoreParticle;	// 2013/04/09 追加
	public int paramBombScore;
	public GameObject paramGetParticle; // ボーナス取得時にパーティクル出したいの(´；ω；｀)

	float mPopUpDelay;
	float mPopUpHeight;
	float mPopUpTimer;
	int mPopUpCounter;
	Vector3 mSpawnPosition;
	Vector3 mPopUpRadiusVector;
	Vector3 mPopUpRadiusOffset;
	bool mAddPopUpRadiusVector;
	bool mIsGotBonus;


	protected override void OnUnitInit()
	{
		mPopUpDelay = paramPopUpDelay;
		mPopUpHeight = paramPopUpHeight;

		base.OnUnitInit();

		mPopUpTimer = mPopUpDelay;
		mPopUpCounter = 0;
		mSpawnPosition = aPosition;


		// A random yaw gives a horizontal offset of length paramPopUpRadius in any direction; this
		// offset is applied progressively only while the first arc runs.
		Quaternion rotation = Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
		mPopUpRadiusVector = rotation * new Vector3(paramPopUpRadius, 0.0f, 0.0f);
		mPopUpRadiusOffset = Vector3.zero;
		mAddPopUpRadiusVector = true;


		mIsGotBonus = false;

		// ミャァチャンスランプが点灯して自動でボーナスゲットするの( ﾟдﾟ)
		if (mSlopeScript.aIsAutoItemGet) {
			// 5秒間点滅してから消えるじりよ(／＿＼)
			mLifeTimer = 5.0f;
		}

		if (paramSpawnParticle != null) {
			mSlopeScript.InstantiateParticle( paramSpawnParticle, aPosition);
		}
	}


	protected override bool OnUnitUpdate()
	{
		if (!base.OnUnitUpdate())	{return false;}
		if (mPopUpTimer > 0.0f)
		{
			mPopUpTimer -= Time.deltaTime;
			if (mPopUpTimer <= 0.0f)
			{
				mPopUpCounter++;
				if (mPopUpCounter < paramPopUpCount)
				{
					// With the defaults the arcs last 1.0, 0.7, 0.49, 0.343 and 0.2401 seconds and
					// peak at 2, 1, 0.5, 0.25 and 0.125 units; after the fifth the timer stays at
					// 0, which also switches on the collision check below.
					mPopUpDelay *= 0.7f;
					mPopUpHeight *= 0.5f;
					mPopUpTimer = mPopUpDelay;

					mAddPopUpRadiusVector = false;
				}
				else
				{
					mPopUpTimer = 0.0f;
				}
			}

			// c runs from 0 to 1 over an arc and v = 1 - (2c - 1)^2 is a parabola, 0 at both ends
			// and mPopUpHeight at c = 0.5; on the frame that starts a new arc c is 0, so the item
			// sits at ground level.
			float c = 1.0f - mPopUpTimer / mPopUpDelay;
			float v = c * 2.0f;
			v = (v - 1.0f);
			v = 1.0f - v * v;
			v *= mPopUpHeight;

			Vector3 position = mSpawnPosition;
			position.y += v;

			// After the first arc ends the offset keeps the value from that arc's last frame, just
			// under the full radius.
			if (mAddPopUpRadiusVector)
			{
				mPopUpRadiusOffset = mPopUpRadiusVector * c;
			}
			position += mPopUpRadiusOffset;

			aPosition = position;
		}
		else if (CheckDungCollision(false))
		{
			return false;
		}

		return true;
	}

	protected override void OnUnitDestroy()
	{
		// execute Auto-GetBonus to call GetBonus() for SE.
		if (!mIsGotBonus && mSlopeScript.aIsAutoItemGet) {
			_GetBonus(null);
		}

		// Touch grants the bonus before calling Destroy, so the flag is already set here and the
		// panel shows paramBonusPoint.
		if (mIsGotBonus && paramBonusPointUIPanelTypeId >= 0)
		{
			Vector3 panelPosition = Camera.main.WorldToScreenPoint(aPosition + paramBonusPointUIPanelOffset);
			UIPanelScript.CreateFactoryUIPanel(paramBonusPointUIPanelTypeId, panelPosition, paramBonusPoint.ToString());
		}

		base.OnUnitDestroy();
	}

	public override void Collide(Vector3 pCollisionPoint, Vector3 pCollisionVector, DungUnitScript pDungUnitScript)
	{
		_GetBonus(null);
		base.Collide(pCollisionPoint, pCollisionVector, pDungUnitScript);
	}

	public override void Touch(Vector3 pTouchPoint)
	{
		_GetBonus(null);
		Destroy();
	}

	// ボーナス報酬を獲得する処理
	public void _GetBonus(DungUnitScript pDungUnitScript) {

		if ((0 < paramBonusPoint) && (mSlopeScript.aPlayControlScript != null))
		{
			mSlopeScript.aPlayControlScript.AddScore(mPlayEventList, paramBonusPoint, pDungUnitScript, aPosition, 0.0f, true, false);
		}

		if (paramBombScore > 0 && mSlopeScript.aPlayControlScript != null) {
			mSlopeScript.aPlayControlScript.AddBombScore(paramBombScore);
		}

		if (paramScoreParticle != null)
		{
			Instantiate(paramScoreParticle, GetViewCenter(), Quaternion.identity);
		}
	
		if (paramGetParticle != null) {
			mSlopeScript.InstantiateParticle(paramGetParticle, aPosition);
		}

		mSlopeScript.PlayGetItemSound();

		mIsGotBonus = true;
	}
}
