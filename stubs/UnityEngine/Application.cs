// Stand-in for Unity's Application: scene loading, quitting, the save folder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string sPersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static bool isEditor { get { return false; } }

		// the player sets it; the folder exists once asked for
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(sPersistentDataPath);
				return sPersistentDataPath;
			}
			set { sPersistentDataPath = value; }
		}

		// the scene changes at the end of the frame
		public static void LoadLevel(string pName)
		{
			Host.sPendingLoad = pName;
		}

		// ends the player after this frame (OnApplicationQuit is sent at its end)
		public static void Quit()
		{
			Host.sQuitRequested = true;
		}
	}
}
