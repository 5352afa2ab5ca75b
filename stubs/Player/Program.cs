// Stand-in for the Unity player's start: reads the options, starts the first scene, then runs typed commands from stdin.
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			string lScene = "Logo";
			string lSaveDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dungroll-save");
			for (int i = 0; i + 1 < pArgs.Length; i += 2)
			{
				if (pArgs[i] == "--scene")
				{
					lScene = pArgs[i + 1];
				}
				else if (pArgs[i] == "--save")
				{
					lSaveDir = pArgs[i + 1];
				}
				else
				{
					Console.Error.WriteLine("usage: Player [--scene NAME] [--save DIR]");
					return 2;
				}
			}

			GamePlayer lPlayer = new GamePlayer(lSaveDir);
			lPlayer.vEcho = true;
			lPlayer.Start(lScene);
			string lLine;
			while ((lLine = Console.ReadLine()) != null)
			{
				if (!lPlayer.Run(lLine))
				{
					break;
				}
			}
			return 0;
		}
	}
}
