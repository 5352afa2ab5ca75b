// Stand-in for the slope part of the editor's Title and Play scenes: the SlopeScript, what it holds, the unit prefabs.
using UnityEngine;

namespace Player
{
	public static class SlopeWorld
	{
		// the slope plane through the origin, as SlopeScript.paramSlopeRotationAngles turns it
		public static readonly Vector3 sSlopeAngles = new Vector3(350f, 0f, 0f);
		public const float cBottomZ = -19.1f;
		public const float cTopZ = 5f;
		public const float cSideX = 3f;

		// prefabs are assets: made once, shared by every scene that holds a slope
		private static UnitScript[] sUnitTable;
		private static GameObject sGuriObjectPrefab;
		private static GameObject sUnitLightPrefab;
		private static GameObject sFlashLightPrefab;
		private static GameObject sFlashMarkPrefab;

		// the slope world; pGUIScript is the scene's GUIScript, wired both ways
		public static SlopeScript Build(GUIScript pGUIScript)
		{
			// made first so its Start runs before the scripts that use its play data
			GameObject lSlopeObject = SceneKit.Make("Slope");
			lSlopeObject.AddComponent<AudioSource>();
			SlopeScript lSlope = lSlopeObject.AddComponent<SlopeScript>();
			lSlope.paramPlayDataScript = SceneKit.MakePlayDataScript();
			lSlope.paramObjectResourceScript = MakeObjectResourceScript();
			lSlope.paramGUIScript = pGUIScript;
			if (pGUIScript != null)
			{
				pGUIScript.paramSlopeScript = lSlope;
			}
			lSlope.paramUIPanelScriptTypeTable = new UIPanelScript[0];
			lSlope.paramUIImageScriptTypeTable = new UIImageScript[0];

			// geometry: the top and bottom centres give the slope ratio and the search rows
			lSlope.paramSlopeRotationAngles = sSlopeAngles;
			lSlope.paramTopCenterSphere = SceneKit.Make("Top Center Sphere", lSlopeObject, OnSlope(0f, cTopZ));
			lSlope.paramBottomCenterSphere = SceneKit.Make("Bottom Center Sphere", lSlopeObject, OnSlope(0f, cBottomZ));
			lSlope.paramEnemySpawnLineStart = OnSlope(-2.5f, cBottomZ);
			lSlope.paramEnemySpawnLineEnd = OnSlope(2.5f, cBottomZ);
			lSlope.paramSideMinX = -cSideX;
			lSlope.paramSideMaxX = cSideX;
			// the ready ball stops at -1.5 and creeps back 0.25: the roll band must hold it
			lSlope.paramReadyLineZ = -1.5f;
			lSlope.paramRollLimitNearZ = -1.0f;
			lSlope.paramRollLimitFarZ = -2.0f;
			lSlope.paramStartTimeZone = SlopeScript.TimeZone.Daytime;

			_MakeGround(lSlopeObject);

			GameObject lCamera = SceneKit.Make("Main Camera");
			lCamera.tag = "MainCamera";
			lCamera.AddComponent<Camera>();

			ViewControlScript lView = SceneKit.Make("View Control").AddComponent<ViewControlScript>();
			lView.paramSlopeScript = lSlope;
			lSlope.paramViewControlScript = lView;

			foreach (string lName in new string[] { "Units", "Objects", "Shadows", "Lights", "Marks", "Particles" })
			{
				SceneKit.Make("_Instantiated " + lName);
			}

			Light lLight = SceneKit.Make("Time Zone Light").AddComponent<Light>();
			lSlope.paramTimeZoneLight = lLight;
			lSlope.paramTimeZoneAmbientColor = new Color[] { new Color(0.6f, 0.6f, 0.6f), new Color(0.2f, 0.2f, 0.35f) };
			lSlope.paramTimeZoneDiffuseColor = new Color[] { Color.white, new Color(0.3f, 0.3f, 0.5f) };

			// one clip per SlopeScript.BGM, in enum order
			string[] lBGMNames = System.Enum.GetNames(typeof(SlopeScript.BGM));
			lSlope.paramBGMs = new AudioClip[lBGMNames.Length];
			for (int i = 0; i < lBGMNames.Length; i++)
			{
				lSlope.paramBGMs[i] = SceneKit.Clip(lBGMNames[i]);
			}
			lSlope.paramGetItemSound = SceneKit.Clip("Get Item");

			_MakePrefabs();
			lSlope.paramUnitScriptTable = sUnitTable;
			lSlope.paramFlashLightPrefab = sFlashLightPrefab;
			lSlope.paramFlashMarkPrefab = sFlashMarkPrefab;
			return lSlope;
		}

		// a point on the slope plane
		public static Vector3 OnSlope(float pX, float pZ)
		{
			return new Vector3(pX, pZ * Mathf.Tan((360f - sSlopeAngles.x) * Mathf.Deg2Rad), pZ);
		}

		// the resource table: the guri's billboard; the first one made loads it and is kept as "Loaded Resource"
		public static ObjectResourceScript MakeObjectResourceScript()
		{
			_MakePrefabs();
			ObjectResourceScript lScript = SceneKit.Make("Object Resource").AddComponent<ObjectResourceScript>();
			ObjectResourceDesc lGuri = new ObjectResourceDesc();
			lGuri.mName = "Guri";
			lGuri.mXmlPath = "Spec/Guri";
			lGuri.mCategory = ResourceCategory.BillboardEx;
			lGuri.mMoving = ResourceMoving.Ground;
			lGuri.mScale = 1f;
			lGuri.mPrefab = sGuriObjectPrefab;
			lScript.paramObjectResourceDescs = new ObjectResourceDesc[] { lGuri };
			lScript.paramBillboardLibPrefabs = new tk2dBillboardLib[0];
			return lScript;
		}

		// ground tagged Ground (top face on the slope plane), side walls tagged "Side Wall"
		private static void _MakeGround(GameObject pParent)
		{
			Quaternion lRotation = Quaternion.Euler(sSlopeAngles);
			Vector3 lNormal = lRotation * Vector3.up;
			float lCenterZ = (cTopZ + cBottomZ) * 0.5f;
			Vector3 lSize = new Vector3(2f * cSideX + 2f, 1f, cTopZ - cBottomZ + 10f);

			GameObject lGround = SceneKit.Make("Ground", pParent);
			lGround.tag = "Ground";
			lGround.transform.position = OnSlope(0f, lCenterZ) - lNormal * 0.5f;
			lGround.transform.rotation = lRotation;
			lGround.AddComponent<BoxCollider>().size = lSize;

			for (int lSide = -1; lSide <= 1; lSide += 2)
			{
				GameObject lWall = SceneKit.Make(lSide < 0 ? "Side Wall Left" : "Side Wall Right", pParent);
				lWall.tag = "Side Wall";
				lWall.transform.position = OnSlope(lSide * (cSideX + 0.5f), lCenterZ);
				lWall.transform.rotation = lRotation;
				lWall.AddComponent<BoxCollider>().size = new Vector3(1f, 6f, lSize.z);
			}
		}

		private static GameObject _LightPrefab(string pName)
		{
			GameObject lPrefab = SceneKit.Prefab(pName);
			lPrefab.AddComponent<Light>();
			return lPrefab;
		}

		// a dung: tagged Dung, Rigidbody and SphereCollider for the physics it rolls with
		private static T _DungPrefab<T>(string pName) where T : DungUnitScript
		{
			GameObject lPrefab = SceneKit.Prefab(pName);
			lPrefab.tag = "Dung";
			lPrefab.AddComponent<Rigidbody>().mass = 1f;
			lPrefab.AddComponent<SphereCollider>().radius = 0.5f;
			lPrefab.AddComponent<AudioSource>();
			T lDung = lPrefab.AddComponent<T>();
			lDung.paramObjectName = string.Empty;
			lDung.paramSpawnAction = UnitAction.Move;
			lDung.paramBounceMaterialTable = new Material[0];
			return lDung;
		}

		private static T _ItemPrefab<T>(string pName, string pObjectName) where T : UnitScript
		{
			GameObject lPrefab = SceneKit.Prefab(pName);
			lPrefab.AddComponent<AudioSource>();
			T lUnit = lPrefab.AddComponent<T>();
			lUnit.paramObjectName = pObjectName;
			lUnit.paramSpawnAction = UnitAction.Move;
			return lUnit;
		}

		private static void _MakePrefabs()
		{
			if (sUnitTable != null && sUnitTable[0] != null)
			{
				return;
			}

			// the guri's look: a billboard with its quad
			sGuriObjectPrefab = SceneKit.Prefab("Guri Object");
			BillboardExScript lBillboard = sGuriObjectPrefab.AddComponent<BillboardExScript>();
			GameObject lQuad = SceneKit.Make("Billboard", sGuriObjectPrefab);
			SceneKit.AddRenderer(lQuad);
			lBillboard.paramBillboardExObject = lQuad;

			sUnitLightPrefab = _LightPrefab("Unit Light");
			sFlashLightPrefab = _LightPrefab("Flash Light");
			sFlashLightPrefab.AddComponent<SlopeLightScript>();
			sFlashMarkPrefab = SceneKit.Prefab("Flash Mark");
			SceneKit.AddRenderer(sFlashMarkPrefab);
			sFlashMarkPrefab.AddComponent<SlopeMarkScript>();

			sUnitTable = new UnitScript[21];

			// 0: the player's ball, pushed by its rolling guri (1)
			PlayerDungUnitScript lPlayerDung = _DungPrefab<PlayerDungUnitScript>("Player Dung");
			SceneKit.AddRenderer(lPlayerDung.gameObject);
			lPlayerDung.paramIsRollable = true;
			lPlayerDung.paramRollingGuriUnitId = 1;
			lPlayerDung.paramRollingUnitPositionOffset = new Vector3(0f, 0f, 0.7f);
			lPlayerDung.paramTouchable = true;
			lPlayerDung.paramLightObjectPrefab = sUnitLightPrefab;
			sUnitTable[0] = lPlayerDung;

			PlayerGuriUnitScript lPlayerGuri = _ItemPrefab<PlayerGuriUnitScript>("Player Guri", "Guri");
			lPlayerGuri.paramSpawnAction = UnitAction.Push;
			lPlayerGuri.paramComebackAction = UnitAction.Move;
			sUnitTable[1] = lPlayerGuri;

			// 2: an enemy ball climbing the slope
			EnemyDungUnitScript lEnemyDung = _DungPrefab<EnemyDungUnitScript>("Enemy Dung");
			lEnemyDung.paramIsRollable = false;
			sUnitTable[2] = lEnemyDung;

			// 4: the climbing enemy guri (code collisions, no collider)
			EnemyGuriUnitScript lEnemyGuri = _ItemPrefab<EnemyGuriUnitScript>("Enemy Guri", "Guri");
			lEnemyGuri.paramComebackAction = UnitAction.Move;
			sUnitTable[4] = lEnemyGuri;

			// 5: the golden dung the player defends
			MejooItemUnitScript lMejoo = _ItemPrefab<MejooItemUnitScript>("Mejoo Item", string.Empty);
			SceneKit.Make(lMejoo.paramCaptureParticleName, lMejoo.gameObject);
			SceneKit.AddRenderer(SceneKit.Make("Mejoo Item Mark", lMejoo.gameObject));
			lMejoo.paramLightObjectPrefab = sUnitLightPrefab;
			lMejoo.paramMejooLostUIPanelTypeId = -1;
			// (Play) it stays until carried away: it never expires
			lMejoo.paramLifeTime = 0f;
			lMejoo.paramCapturingAction = UnitAction.Move;
			lMejoo.paramReleaseAction = UnitAction.Move;
			sUnitTable[5] = lMejoo;

			// 6: the boss, with its live/dead bodies and hit sprites
			BossUnitScript lBoss = _DungPrefab<BossUnitScript>("Boss");
			lBoss.paramIsRollable = false;
			lBoss.paramLifeTime = 0f;
			GameObject lBossObject = SceneKit.Make("Boss Object", lBoss.gameObject);
			lBoss.paramBossObjectTransform = lBossObject.transform;
			lBoss.paramLiveBossTransform = SceneKit.Make("Live Boss", lBossObject).transform;
			lBoss.paramDeadBossTransform = SceneKit.Make("Dead Boss", lBossObject).transform;
			lBoss.paramNormalHitSprite = SceneKit.Make("Normal Hit Sprite", lBossObject).AddComponent<tk2dSprite>();
			lBoss.paramCleanHitSprite = SceneKit.Make("Clean Hit Sprite", lBossObject).AddComponent<tk2dSprite>();
			sUnitTable[6] = lBoss;

			// 10: the bonus item dropped by a hit; 20: the bomb item earned by score
			BonusItemUnitScript lBonus = _ItemPrefab<BonusItemUnitScript>("Bonus Item", string.Empty);
			lBonus.paramTouchable = true;
			lBonus.paramCapturingAction = UnitAction.Move;
			lBonus.paramReleaseAction = UnitAction.Move;
			sUnitTable[10] = lBonus;

			BonusItemUnitScript lBomb = _ItemPrefab<BonusItemUnitScript>("Bomb Item", string.Empty);
			lBomb.paramTouchable = true;
			lBomb.paramBonusPoint = 0;
			lBomb.paramBombScore = 4000;
			lBomb.paramCapturingAction = UnitAction.Move;
			lBomb.paramReleaseAction = UnitAction.Move;
			sUnitTable[20] = lBomb;
		}
	}
}
