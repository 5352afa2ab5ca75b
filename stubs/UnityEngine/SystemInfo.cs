// Stand-in for Unity's SystemInfo and SystemLanguage: a device id kept in the save folder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		const string cFileName = "DeviceId.txt";

		// made once per Application.persistentDataPath folder, then read back
		public static string deviceUniqueIdentifier
		{
			get
			{
				string lPath = Path.Combine(Application.persistentDataPath, cFileName);
				if (File.Exists(lPath)) return File.ReadAllText(lPath).Trim();
				string lId = Guid.NewGuid().ToString("N");
				File.WriteAllText(lPath, lId);
				return lId;
			}
		}
	}

	// Unity's numbering (values are saved as ints)
	public enum SystemLanguage
	{
		English = 10,
		Korean = 23
	}
}
