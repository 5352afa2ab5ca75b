/*
 * A Mejoo item that enemy guri capture and carry away. SetCaptured, SetReleased and SetSpawnState
 * keep the slope's released-Mejoo list in step: a released item goes to the front, and a captured
 * or respawned one leaves it. While captured it shows a pulsing mark and a particle, and its own
 * light follows it. When destroyed with an id of 0 or more, it shows a lost panel and deletes
 * itself from the slope, and it calls SetGameOver(false) when that delete returns 0.
 */
using UnityEngine;


public class MejooItemUnitScript : ItemUnitScript
{
	public Texture paramCapturedTexture;
	public Texture paramCombackTexture;
	public float paramCapturedMarkAnimationSpeed = 4.0f;
	public float paramCombackMarkAnimationSpeed = 2.0f;
	public float paramMarkAnimationScale = 0.15f;
	public int paramMejooLostUIPanelTypeId = 5;
	public Vector3 paramMejooLostUIPanelOffset = new Vector3(0.0f, 1.0f, 0.0f);
	public GameObject paramGetParticle;
	public int paramGetParticleCount = 5;
	public Vector3 paramGetParticleCenterOffset = new Vector3(0.0f, 0.5f, 0.0f);
	public Vector3 paramGetParticleEmitOffset = new Vector3(0.0f, 0.0f, 0.5f);
	public GameObject paramLightObjectPrefab;
	public Vector3 paramLightOffset = new Vector3(0.0f, 1.5f, 1.0f);
	public string paramCaptureParticleName = "Ef_Twinkle";

	int mMejooId = -1;
	public int aMejooId
	{
		get
		{
			return mMejooId;
		}
		set
		{
			mMejooId = value;
		}
	}

	PlayControlScript mPlayControlScript;
	public PlayControlScript aPlayControlScript
	{
		get
		{
			return mPlayControlScript;
		}
		set
		{
			mPlayControlScript = value;
		}
	}

	Vector3 mSpawnPosition;
	public Vector3 aSpawnPosition
	{
		get
		{
			return mSpawnPosition;
		}
	}

	Transform mMarkTransform;
	Vector3 mMarkBaseScale;
	bool mMarkIsVisible = true;
	float mMarkScaleTimer;

	Transform mLightTransform;
	Light mLight;

	GameObject mCaptureParticle;
	
	protected override void OnUnitInit()
	{
		// The id is reset before base init, so a unit whose id is never assigned is skipped by the
		// loss handling in OnUnitDestroy.
		mMejooId = -1;

		base.OnUnitInit();
		var captureParticle = mTransform.FindChild( paramCaptureParticleName );
		if (captureParticle == null) {
			Debug.LogError("can't find paramCaptureParticleName - " + paramCaptureParticleName);
		}
		mCaptureParticle = captureParticle.gameObject;

		// The mark is looked up once and its base scale cached, so the pulse always scales from
		// the original size.
		if (mMarkTransform == null)
		{
			mMarkTransform = mTransform.Find("Mejoo Item Mark");
			mMarkBaseScale = mMarkTransform.localScale;
		}
		_SetMarkVisible(false, null);

		mSpawnPosition = aPosition;

		if (mLight == null)
		{
			_AttachLight();
		}
		mLight.color = mSlopeScript.aDungLightColor;
		mLightTransform.position = aPosition + paramLightOffset;
		EnableLight(mSlopeScript.aIsEnableDungLight);

		if (paramGetParticle != null)
		{
			// The particles are spread evenly around the item: with a count of 5, the emit offset
			// is rotated by 0, 72, 144, 216 and 288 degrees about Y.
			float angleStep = 360.0f / paramGetParticleCount;
			for (int i = 0; i < paramGetParticleCount; i++)
			{
				float angle = angleStep * i;
				Vector3 emitOffset = Quaternion.Euler(0.0f, angle, 0.0f) * paramGetParticleEmitOffset;
				mSlopeScript.InstantiateParticle(paramGetParticle, aPosition + paramGetParticleCenterOffset + emitOffset);
			}
		}
	}


	protected override bool OnUnitUpdate()
	{
		if (!base.OnUnitUpdate())	{return false;}


		if (mMarkIsVisible)
		{
			if (!mCaptured)
			{
				_SetMarkVisible(false, null);
			}
			else
			{
				float markAnimationSpeed = ((mState != UnitState.Comeback) ? paramCapturedMarkAnimationSpeed : paramCombackMarkAnimationSpeed);
				// Only x and z scale, by 1 plus or minus paramMarkAnimationScale; the timer wraps
				// every second, so speed 4 gives two pulses per second while captured and speed 2
				// gives one while coming back.
				float markScale = 1.0f + Mathf.Sin(mMarkScaleTimer * markAnimationSpeed * Mathf.PI) * paramMarkAnimationScale;
				mMarkTransform.localScale = new Vector3(mMarkBaseScale.x * markScale, mMarkBaseScale.y, mMarkBaseScale.z * markScale);

				mMarkScaleTimer += Time.deltaTime;
				if (mMarkScaleTimer >= 1.0f)
				{
					mMarkScaleTimer -= 1.0f;
				}
			}
		}

		if (mLightTransform != null)
		{
			mLightTransform.position = aPosition + paramLightOffset;
		}


		return true;
	}


	protected override void OnUnitDestroy()
	{
		_SetMarkVisible(false, null);
		// The light sits under the slope's light parent, not under this item, so it has to be
		// switched off explicitly.
		EnableLight(false);

		if (mMejooId >= 0)
		{
			if (paramMejooLostUIPanelTypeId >= 0)
			{
				Vector3 panelPosition = Camera.main.WorldToScreenPoint(aPosition + paramMejooLostUIPanelOffset);
				UIPanelScript.CreateFactoryUIPanel(paramMejooLostUIPanelTypeId, panelPosition, string.Empty);
			}

			if (mSlopeScript.DeleteMejoo(mMejooId) == 0)
			{
				if (mPlayControlScript != null)
				{
					mPlayControlScript.SetGameOver(false);
				}
			}
		}

		base.OnUnitDestroy();
	}

	public override void SetSpawnState(UnitAction pSpawnAction)
	{
		base.SetSpawnState(pSpawnAction);
		// LinkedList.Remove returns false when the item is absent, so these removals do nothing
		// for an item that is not in the list.
		mSlopeScript.aReleasedMejooItemUnitScriptList.Remove(this);
	}


	public override void SetCaptured(UnitScript pCapturingUnitScript)
	{
		base.SetCaptured(pCapturingUnitScript);
		_SetMarkVisible(true, paramCapturedTexture);
		mSlopeScript.aReleasedMejooItemUnitScriptList.Remove(this);
	}


	public override void SetReleased()
	{
		base.SetReleased();
		_SetMarkVisible(true, paramCombackTexture);
		// Adding to the front means enemies scanning the released list test the most recently
		// released Mejoo first.
		mSlopeScript.aReleasedMejooItemUnitScriptList.AddFirst(this);
	}


	public void EnableLight(bool pEnable)
	{
		mLightTransform.gameObject.SetActive(pEnable);
	}

	public void SetLightColor(Color pLightColor)
	{
		mLight.color = pLightColor;
	}

	void _SetMarkVisible(bool pVisible, Texture pMarkTexture)
	{
		// The texture argument is used only when showing the mark, so callers pass null when
		// hiding it.
		mCaptureParticle.SetActive(pVisible);

		mMarkIsVisible = pVisible;
		mMarkTransform.gameObject.renderer.enabled = mMarkIsVisible;
		if (mMarkIsVisible)
		{
			mMarkTransform.gameObject.renderer.material.mainTexture = pMarkTexture;
		}
	}


	void _AttachLight()
	{
		if (paramLightObjectPrefab == null)
		{
			Debug.LogError("paramLightObjectPrefab == null");
		}
		GameObject lightObject = (GameObject)Instantiate(paramLightObjectPrefab);
		mLightTransform = lightObject.transform;
		// The light is created once per instance and kept outside this item's hierarchy.
		mLightTransform.parent = mSlopeScript.aInstantiatedLightParentTransform;
		mLight = lightObject.GetComponent<Light>();	
	}
}
