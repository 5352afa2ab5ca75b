// Stand-in for the Unity player's run loop and a person's input: runs the scenes and the typed commands.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public class GamePlayer
	{
		private const int cDragMoveFrames = 5;
		private const float cTapTime = 0.1f;

		private List<string> mOutput = new List<string>();
		private bool mIsQuit = false;
		private string mSceneName;
		// units seen on the slope since the scene began, by spawn guid
		private HashSet<uint> mSpawned = new HashSet<uint>();
		private HashSet<uint> mRolled = new HashSet<uint>();
		private HashSet<uint> mHit = new HashSet<uint>();
		// the game's static fields as a new start of the program has them
		private static Dictionary<FieldInfo, object> sStartStatics;

		// also write every line to the console (the program does, tests don't)
		public bool vEcho = false;

		public List<string> aOutput
		{
			get { return mOutput; }
		}

		public GamePlayer(string pSaveDir)
		{
			ResetGame();
			System.IO.Directory.CreateDirectory(pSaveDir);
			// Unity's Application.persistentDataPath has only a getter. In this stub it can be
			// set, so saves go to the folder given here.
			Application.persistentDataPath = pSaveDir;
			Host.sLogHandler = _OnLog;
			Scenes.RegisterAll();
		}

		// a new start of the program: no objects, the services and the game's static fields as at its start
		public static void ResetGame()
		{
			Host.Reset();
			ServiceRunner.ResetServices();
			if (sStartStatics == null)
			{
				sStartStatics = new Dictionary<FieldInfo, object>();
				foreach (System.Type lType in typeof(PlayData).Assembly.GetTypes())
				{
					foreach (FieldInfo lField in lType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!lType.ContainsGenericParameters && !lField.IsLiteral && !lField.IsInitOnly)
						{
							sStartStatics[lField] = lField.GetValue(null);
						}
					}
				}
			}
			foreach (KeyValuePair<FieldInfo, object> lStatic in sStartStatics)
			{
				lStatic.Key.SetValue(null, lStatic.Value);
			}
		}

		public void Start(string pScene = "Logo")
		{
			Host.LoadScene(pScene);
			mSceneName = Host.aSceneName;
			_PrintScene();
		}

		// one typed command; false once the player or the game quit
		public bool Run(string pCommand)
		{
			if (mIsQuit || Host.aIsQuitRequested)
			{
				return false;
			}
			string[] lWords = pCommand.Trim().Split(new char[] { ' ', '\t' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
			if (lWords.Length == 0)
			{
				return true;
			}
			string lArgs = lWords.Length > 1 ? lWords[1].Trim() : "";
			string[] lNumbers = lArgs.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (lWords[0])
				{
				case "wait":
					_Wait(_Float(lNumbers[0]));
					break;
				case "click":
					if (_FindTarget(lArgs, out GameObject lClicked))
					{
						lClicked.SendMessage("OnClick");
						// a tap lasts a few frames
						_Wait(cTapTime);
					}
					break;
				case "press":
				case "release":
					if (_FindTarget(lArgs, out GameObject lPressed))
					{
						lPressed.SendMessage("OnPress", lWords[0] == "press");
					}
					break;
				case "touch":
					_Touch(new Vector2(_Float(lNumbers[0]), _Float(lNumbers[1])));
					break;
				case "drag":
					_Drag(new Vector2(_Float(lNumbers[0]), _Float(lNumbers[1])), new Vector2(_Float(lNumbers[2]), _Float(lNumbers[3])));
					break;
				case "key":
					if (lArgs != "Escape" && lArgs != "Backspace")
					{
						_Print("? keys: Escape, Backspace");
						break;
					}
					Host.PressKey(lArgs == "Escape" ? KeyCode.Escape : KeyCode.Backspace);
					_Frame();
					break;
				case "tilt":
					Host.SetAcceleration(new Vector3(_Float(lNumbers[0]), 0f, 0f));
					break;
				case "focus":
					Host.SetFocus(lArgs == "true");
					break;
				case "show":
					_Show();
					break;
				case "quit":
					mIsQuit = true;
					break;
				default:
					_Print("? unknown command: " + pCommand);
					break;
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				_Print("? missing argument: " + pCommand);
			}
			catch (System.FormatException)
			{
				_Print("? not a number: " + pCommand);
			}
			if (Host.aIsQuitRequested)
			{
				_Print("(application quit)");
			}
			return !(mIsQuit || Host.aIsQuitRequested);
		}

		// as Host.RunSeconds
		private void _Wait(float pSeconds)
		{
			int lFrames = (int)System.Math.Ceiling(pSeconds / Host.cFrameTime - 1e-4);
			for (int i = 0; i < lFrames && !Host.aIsQuitRequested; i++)
			{
				_Frame();
			}
		}

		// one frame, then note a scene change and what happened on the slope
		private void _Frame()
		{
			Host.RunFrame();
			if (Host.aSceneName != mSceneName)
			{
				mSceneName = Host.aSceneName;
				mSpawned.Clear();
				mRolled.Clear();
				mHit.Clear();
				_PrintScene();
			}
			foreach (GameObject lObject in Host.GetSceneObjects())
			{
				UnitScript lUnit = lObject.activeInHierarchy ? lObject.GetComponent<UnitScript>() : null;
				if (lUnit == null || lUnit.aGuid == 0)
				{
					continue;
				}
				if (lUnit is EnemyGuriUnitScript || lUnit is EnemyDungUnitScript || lUnit is BossUnitScript)
				{
					mSpawned.Add(lUnit.aGuid);
					if (lUnit.aState == UnitState.Blow || lUnit.aState == UnitState.Stick || lUnit.aState == UnitState.Physics)
					{
						mHit.Add(lUnit.aGuid);
					}
				}
				else if (lUnit is PlayerDungUnitScript && lUnit.aState == UnitState.Physics)
				{
					mRolled.Add(lUnit.aGuid);
				}
			}
		}

		private void _PrintScene()
		{
			_OnLog("(scene " + mSceneName + ")");
		}

		private void _OnLog(string pLine)
		{
			_Print("[" + Host.aRealTime.ToString("0.00", CultureInfo.InvariantCulture) + "] " + pLine);
		}

		private void _Print(string pLine)
		{
			mOutput.Add(pLine);
			if (vEcho)
			{
				System.Console.WriteLine(pLine);
			}
		}

		private static float _Float(string pText)
		{
			return float.Parse(pText, CultureInfo.InvariantCulture);
		}

		// the active scene object of that exact name, when it takes events
		private bool _FindTarget(string pName, out GameObject pTarget)
		{
			pTarget = null;
			foreach (GameObject lObject in Host.GetSceneObjects())
			{
				if (lObject.name == pName && lObject.activeInHierarchy)
				{
					pTarget = lObject;
					break;
				}
			}
			if (pTarget == null)
			{
				_Print("? no active object named '" + pName + "'");
				return false;
			}
			Collider lCollider = pTarget.GetComponent<Collider>();
			UIButton lButton = pTarget.GetComponent<UIButton>();
			if ((lCollider != null && !lCollider.enabled) || (lButton != null && !lButton.isEnabled))
			{
				_Print("? '" + pName + "' is disabled");
				pTarget = null;
				return false;
			}
			return true;
		}

		private void _Touch(Vector2 pPosition)
		{
			Host.SetTouch(pPosition, TouchPhase.Began);
			_Frame();
			Host.SetTouch(pPosition, TouchPhase.Ended);
			_Frame();
		}

		private void _Drag(Vector2 pFrom, Vector2 pTo)
		{
			Host.SetTouch(pFrom, TouchPhase.Began);
			_Frame();
			for (int i = 1; i <= cDragMoveFrames; i++)
			{
				Host.SetTouch(pFrom + (pTo - pFrom) * ((float)i / cDragMoveFrames), TouchPhase.Moved);
				_Frame();
			}
			Host.SetTouch(pTo, TouchPhase.Ended);
			_Frame();
		}

		// the scene name, then each active labelled or sprited object, and each unit on the slope
		private void _Show()
		{
			_Print("scene: " + Host.aSceneName);
			if (mSpawned.Count > 0 || mRolled.Count > 0)
			{
				_Print("  slope so far: " + mSpawned.Count + " enemies spawned, " + mRolled.Count + " balls rolled, " + mHit.Count + " enemies hit");
			}
			foreach (GameObject lObject in Host.GetSceneObjects())
			{
				if (!lObject.activeInHierarchy)
				{
					continue;
				}
				UILabel lLabel = lObject.GetComponent<UILabel>();
				UISprite lSprite = lObject.GetComponent<UISprite>();
				tk2dBaseSprite lTk2dSprite = lObject.GetComponent<tk2dBaseSprite>();
				UnitScript lUnit = lObject.GetComponent<UnitScript>();
				UIPanelScript lPanel = lObject.GetComponent<UIPanelScript>();
				if (lPanel != null && (lPanel.aLetters != "" || (lPanel.aSpriteScript != null && lPanel.aSpriteScript.aFrameIndex != 0)))
				{
					// a HUD panel: its letters, its sprite frame (1: lamp lit, night, gauge full), whether shown
					_Print("  " + lObject.name + ": " + lPanel.aLetters + (lPanel.aSpriteScript != null ? " [frame " + lPanel.aSpriteScript.aFrameIndex + "]" : "") + (lPanel.aVisible ? "" : " (hidden)"));
				}
				else if (lLabel != null)
				{
					_Print("  " + lObject.name + ": " + lLabel.text);
				}
				else if (lSprite != null)
				{
					_Print("  " + lObject.name + ": " + lSprite.spriteName);
				}
				else if (lTk2dSprite != null)
				{
					tk2dAnimatedSprite lAnimated = lTk2dSprite as tk2dAnimatedSprite;
					_Print("  " + lObject.name + ": " + (lAnimated != null && lAnimated.CurrentClip != null ? lAnimated.CurrentClip.name : "tk2d sprite"));
				}
				else if (lUnit != null)
				{
					Vector3 lPosition = lObject.transform.position;
					// where a touch or drag reaches it
					Vector3 lScreen = Camera.main.WorldToScreenPoint(lPosition);
					DungUnitScript lDung = lUnit as DungUnitScript;
					_Print(string.Format(CultureInfo.InvariantCulture, "  {0}: {1} at ({2:0.0}, {3:0.0}, {4:0.0}) screen ({5:0}, {6:0}){7}", lObject.name, lUnit.aState, lPosition.x, lPosition.y, lPosition.z,
						lScreen.x, lScreen.y, lDung != null && lDung.aComboDungUnitScript == lDung ? ", combo " + lDung.aComboCount : ""));
				}
			}
		}
	}
}
