/*
 * Builds the shared PlayData in the first scene that runs this script and hands the same object to
 * the script in later scenes. Awake calls Init, which looks for a GameObject named
 * paramLoadedName. If there is none, Init constructs PlayData and runs LoadPlayData. It then
 * creates the IFacebookObject, GooglePlayUgs, GoogleIABObject and GooglePlayObject instances as
 * children. LoadPlayData loads the config and the XML wave table, then renames this object and
 * marks it DontDestroyOnLoad, so later Init calls find it and reuse its PlayData. Every Init ends
 * by pointing the service objects at the current scene's log panel.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class PlayDataScript : MonoBehaviour {
	public string paramUnitSpawnNoteDirectory = "PlayData/";
	/// <summary>
	/// LoadPlayData gives the surviving object this name and Init searches by it, so the value must
	/// be the same in every scene's copy of this script.
	/// </summary>
	public string paramLoadedName = "PlayData(Loaded)";
	public IFacebookObject paramIFacebookObjectPrefab;
	public GooglePlayUgs paramGooglePlayUgsPrefab;
	public GoogleIABObject paramGoogleIABObjectPrefab;
	public GooglePlayObject paramGooglePlayObjectPrefab;
	public string paramPlayWavePathTable;
	public float paramComboDelay = 0.5f;
	public string[] paramSubWavePathTable;
	public int[] paramBonusItemComboCountTable;
	public bool paramEnableSpawnMejooEvent = true;
	public bool paramEnableRollDungEvent = false;
	public int paramPlayEventIdOffset = 4;
	public UserData paramUserData = null;
	/// <summary>
	/// Written by LoadPlayData: the number of waves that can level up.
	/// </summary>
	public int paramFinalDay;
	public bool paramTestAllDays = false;
	public int paramTestMejooCount = -1;
	public int paramTestStartingSizeLevel = -1;
	public int paramTestMaxSizeLevel = -1;
	public int paramTestStickingSizeLevel = -1;
	public int paramTestStickingSpeedLevel = -1;
	public int paramTestBombRangeLevel = -1;
	public bool paramIsResetUserData = false;
	public LogPanel vLogPanel;
	/// <summary>
	/// Makes Init run only once per script, whether it is first called from Awake or from
	/// elsewhere.
	/// </summary>
	private bool mInitialized = false;
	private PlayData mPlayData = null;

	// property
	public PlayData aPlayData {
		get {
			return mPlayData;
		} }

	// function
	void Awake() {
		// Missing prefabs are only logged here; Init still runs afterward.
		if (paramIFacebookObjectPrefab == null) {
			Debug.Log("paramIFacebookObjectPrefab is empty - " + gameObject);
		}
		if (paramGooglePlayUgsPrefab == null) {
			Debug.Log("paramGooglePlayUgsPrefab is empty - " + gameObject);
		}
		if (paramGoogleIABObjectPrefab == null) {
			Debug.Log("paramGoogleIABObjectPrefab is empty - " + gameObject);
		}
		Init();
	}

	public void Init() {
		if (mInitialized == true) {
			return;
		}
		
		// init play data
		GameObject loadedGameObject = GameObject.Find(paramLoadedName);
		// No surviving object exists, so this script becomes the owner. LoadPlayData must run
		// before the _Load calls, because they store their components into mPlayData.
		if (loadedGameObject == null) {
			LoadPlayData(new PlayData(paramTestAllDays, paramTestMejooCount,
		                          paramTestStartingSizeLevel, paramTestMaxSizeLevel, paramTestStickingSizeLevel,
		                          paramTestStickingSpeedLevel, paramTestBombRangeLevel));
			
			// init Facebook
			_LoadIFacebookObject();
			
			// init google play UGS
			_LoadGooglePlayUgs();
			
			// init google play IAB
			_LoadGoogleIABObject();
			
			// init google play games
			mPlayData.aGooglePlayObject = ((GameObject)Instantiate(paramGooglePlayObjectPrefab.gameObject)).GetComponent<GooglePlayObject>();
			mPlayData.aGooglePlayObject.transform.parent = transform;
		}else {
			// Takes the PlayData from the surviving object; this script's own service prefabs are
			// not instantiated.
			mPlayData = loadedGameObject.GetComponent<PlayDataScript>().aPlayData;
		}
		
		// Done on both branches because vLogPanel belongs to the current scene, while the service
		// objects survive scene loads.
		mPlayData.aIFacebookObject.aLogPanel = vLogPanel;
		mPlayData.aGooglePlayUgs.aLogPanel = vLogPanel;
		mPlayData.aGoogleIABObject.aLogPanel = vLogPanel;
		
		// init
		mInitialized = true;
	}
	
	public void LoadPlayData(PlayData pPlayData) {
		mPlayData = pPlayData;
		// user data
		paramUserData = pPlayData.aUserData;

		// config
		if (PlayData.sConfig == null) {
			// Config is static and loaded only once; UpdatePlayStats below depends on it and on
			// the user data loaded by the PlayData constructor.
			PlayData.sConfig = new Config();
			PlayData.sConfig.Load();
		}
		PlayData.UpdatePlayStats();
		
		// unit spawn note
		mPlayData.aUnitSpawnNoteDirectory = paramUnitSpawnNoteDirectory;
		
		// play wave path table
		XmlDocument xmlDocument = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load(paramPlayWavePathTable, typeof(TextAsset));
		if (textAsset == null) {
			Debug.LogError("can't load play wave path table '" + paramPlayWavePathTable + "'");
			// Returning here skips the rename and DontDestroyOnLoad at the end, so this object is
			// not kept and a later Init will not find it.
			return;
		}else {
			xmlDocument.LoadXml(textAsset.text);
		}
		// This first pass only sizes the wave table: each enabled node with a path adds its param2
		// count, or 1 when param2 is empty. The second pass applies the same skip rules so that
		// its writes fit the array.
		XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("//PlayWave");
		int count = 0;
		for (int i = 0; i < xmlNodeList.Count; i++) {
			XmlElement xmlElement = (XmlElement)xmlNodeList[i];
			string onAttribute = xmlElement.GetAttribute("bOn");
			// Any non-empty bOn enables the node; only a missing or empty attribute skips it.
			if (onAttribute.Length <= 0) {
				continue;
			}
			
			string path = xmlElement.GetAttribute("szPath");
			if (path.Length <= 0) {
				continue;
			}

			string param2Attribute = xmlElement.GetAttribute("param2");
			int wavesCount = param2Attribute.Length > 0?int.Parse(param2Attribute):1;
			count += wavesCount;
		}
		if (count == 0) {
			Debug.LogError("there is no play wave in '" + paramPlayWavePathTable + "'");
		}
		
		mPlayData.aPlayWaveTable = new PlayWave[count];
		int needToConnectWaveCount = 0;
		int day = 0;
		for (int i = 0; i < xmlNodeList.Count; i++) {
			XmlElement xmlElement = (XmlElement)xmlNodeList[i];
			string onAttribute = xmlElement.GetAttribute("bOn");
			if (onAttribute.Length <= 0) {
				continue;
			}
			
			string path = xmlElement.GetAttribute("szPath");
			if (path.Length <= 0) {
				continue;
			}

			string levelUpPointAttribute = xmlElement.GetAttribute("iLevelUpPoint");
			// Parsed as a float, then truncated, so "12.7" gives 12.
			int levelUpPoint = levelUpPointAttribute.Length > 0?(int)(float.Parse(levelUpPointAttribute, CultureInfo.InvariantCulture)):0;
			
			string canLevelUpAttribute = xmlElement.GetAttribute("bCanLevelUp");
			// Any non-empty value turns level up on.
			bool canLevelUp = canLevelUpAttribute.Length > 0;

			// Compared after lowercasing, so any case of night gives Night; every other value, or
			// none, gives Daytime.
			string timeAttribute = xmlElement.GetAttribute("eTime").ToLower();
			PlayWave.Mode mode;
			if (timeAttribute.CompareTo("night") == 0) {
				mode = PlayWave.Mode.Night;
			}else {
				mode = PlayWave.Mode.Daytime;
			}
			
			string dayPhaseBgmAttribute = xmlElement.GetAttribute("szBgm");
			float dayPhaseBgmScale = dayPhaseBgmAttribute.Length > 0?float.Parse(dayPhaseBgmAttribute, CultureInfo.InvariantCulture):1f;
			
			string roundBgmAttribute = xmlElement.GetAttribute("param1");
			float roundBgmScale = roundBgmAttribute.Length > 0?float.Parse(roundBgmAttribute, CultureInfo.InvariantCulture):1f;
			
			string param2Attribute = xmlElement.GetAttribute("param2");
			int wavesCount = param2Attribute.Length > 0?int.Parse(param2Attribute):1;
			
			string param3Attribute = xmlElement.GetAttribute("param3");
			// The default grows with the level-up waves counted so far. After 4 such waves, the
			// next node defaults to 7 + 4 * 0.5 = 9 seconds, and with the default param4 of 0.5
			// its second round delay is 4.5.
			float roundTime = param3Attribute.Length > 0?float.Parse(param3Attribute, CultureInfo.InvariantCulture):(7f + needToConnectWaveCount * 0.5f);
			
			string param4Attribute = xmlElement.GetAttribute("param4");
			float secondRoundDelayScale = param4Attribute.Length > 0?float.Parse(param4Attribute, CultureInfo.InvariantCulture):0.5f;
			
			float secondRoundDelay = roundTime * secondRoundDelayScale;
			// Each copy gets its own slot in the table. The counter rises only for level-up nodes,
			// so a node without bCanLevelUp reuses the previous number. A level-up node with
			// param2 of 3, after 2 earlier level-up waves, produces 3, 4 and 5.
			for (int cnt = 0; cnt < wavesCount; cnt++) {
				if (canLevelUp == true) {
					needToConnectWaveCount ++;
				}
			
				PlayWave wave = new PlayWave(mPlayData);
				wave.Load(needToConnectWaveCount, path, paramPlayEventIdOffset,
			          levelUpPoint, canLevelUp, mode, dayPhaseBgmScale, roundBgmScale, secondRoundDelay, roundTime,
			          paramEnableSpawnMejooEvent, paramEnableRollDungEvent);
				mPlayData.aPlayWaveTable[day] = wave;
				day ++;
			}
		}
		// Equals the total count of level-up waves, which is also the highest number passed to
		// PlayWave.Load.
		paramFinalDay = needToConnectWaveCount;

		// sub wave
		int subWaveCount = paramSubWavePathTable.Length;
		mPlayData.aSubWaveTable = new PlayWave[subWaveCount];
		for (int subWave = 0; subWave < subWaveCount; subWave ++) {
			PlayWave wave = new PlayWave(mPlayData);
			wave.Load(0, paramSubWavePathTable[subWave], paramPlayEventIdOffset,
		          0, false, PlayWave.Mode.None, 1f, 1f,
		          0f, 0f,
			      paramEnableSpawnMejooEvent, paramEnableRollDungEvent);
			mPlayData.aSubWaveTable[subWave] = wave;
		}
		
		// bonus item combo count table & other..
		mPlayData.aBonusItemComboCountTable = paramBonusItemComboCountTable;
		mPlayData.aComboDelay = paramComboDelay;
		// The new name and DontDestroyOnLoad let GameObject.Find in later scenes reach this
		// object, together with its child service objects.
		name = paramLoadedName;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Instantiates the prefab, stores its component in mPlayData and parents it under this object
	/// so that it survives scene loads along with it.
	/// </summary>
	private void _LoadIFacebookObject() {
		GameObject gameObject = (GameObject)Instantiate(paramIFacebookObjectPrefab.gameObject);
		mPlayData.aIFacebookObject = gameObject.GetComponent<IFacebookObject>();
		mPlayData.aIFacebookObject.aLogPanel = vLogPanel;
		gameObject.transform.parent = transform;
		gameObject.SetActive(true);
	}
	
	private void _LoadGooglePlayUgs() {
		GameObject gameObject = (GameObject)Instantiate(paramGooglePlayUgsPrefab.gameObject);
		mPlayData.aGooglePlayUgs = gameObject.GetComponent<GooglePlayUgs>();
		mPlayData.aGooglePlayUgs.aLogPanel = vLogPanel;
		gameObject.transform.parent = transform;
		gameObject.SetActive(true);
	}
	
	private void _LoadGoogleIABObject() {
		GameObject gameObject = (GameObject)Instantiate(paramGoogleIABObjectPrefab.gameObject);
		mPlayData.aGoogleIABObject = gameObject.GetComponent<GoogleIABObject>();
		mPlayData.aGoogleIABObject.aLogPanel = vLogPanel;
		// Unlike the other two loaders, this one does not activate the instance.
		gameObject.transform.parent = transform;
	}
}
