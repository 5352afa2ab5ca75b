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

		public bool Logged(string pText)
		{
			return mPlayer.aOutput.Any(pLine => pLine.Contains(pText));
		}

		public static GameObject Find(string pName)
		{
			return GameObject.Find(pName);
		}
	}
}
