using System.IO;
using System.Linq;
using Player;
using UnityEngine;

namespace Game.Tests
{
	// A player on a fresh save folder, driven by the typed commands a person would give.
	public class PlayerRun
	{
		public readonly string mSaveDir;
		public readonly GamePlayer mPlayer;

		public PlayerRun(string pScene = "Logo", string pSaveDir = null)
		{
			mSaveDir = pSaveDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
			mPlayer = new GamePlayer(mSaveDir);
			mPlayer.Start(pScene);
		}

		// runs the commands; false once the game has quit
		public bool Run(params string[] pCommands)
		{
			bool lIsRunning = true;
			foreach (string lCommand in pCommands)
			{
				lIsRunning = mPlayer.Run(lCommand);
			}
			return lIsRunning;
		}

		public string Show()
		{
			int lFrom = mPlayer.aOutput.Count;
			mPlayer.Run("show");
			return string.Join("\n", mPlayer.aOutput.Skip(lFrom));
		}

		// the text `show` gives for that object ("Total Score Panel: 40" -> "40")
		public string Shown(string pName)
		{
			foreach (string lLine in Show().Split('\n'))
			{
				if (lLine.StartsWith("  " + pName + ": "))
				{
					return lLine.Substring(pName.Length + 4);
				}
			}
			return null;
		}

		public bool Logged(string pText)
		{
			return mPlayer.aOutput.Any(pLine => pLine.Contains(pText));
		}

		// a save folder holding what pChange sets, as an earlier run of the game would have left it
		public static string PrepareSave(System.Action<UserData> pChange)
		{
			string lDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
			GamePlayer.ResetGame();
			Directory.CreateDirectory(lDir);
			Application.persistentDataPath = lDir;
			UserData lUserData = LoadSave(lDir);
			pChange(lUserData);
			lUserData.Save();
			return lDir;
		}

		// what a new start of the game would read from the save folder
		public static UserData LoadSave(string pDir)
		{
			Application.persistentDataPath = pDir;
			UserData lUserData = new UserData();
			lUserData.Load(false, -1, -1, -1, -1, -1, -1);
			return lUserData;
		}

		public UserData Saved()
		{
			return LoadSave(mSaveDir);
		}

		public static string Sprite(string pObject, string pChild)
		{
			return GameObject.Find(pObject).transform.Find(pChild).GetComponent<UISprite>().spriteName;
		}
	}
}
