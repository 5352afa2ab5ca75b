// Stand-in for Unity's PlayerPrefs: ints and strings kept in a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string cFileName = "PlayerPrefs.txt";
		static Dictionary<string, object> sValues;
		static string sLoadedFrom;   // the folder sValues came from

		public static int GetInt(string pKey, int pDefaultValue)
		{
			object lValue;
			return Values.TryGetValue(pKey, out lValue) && lValue is int ? (int)lValue : pDefaultValue;
		}

		public static string GetString(string pKey, string pDefaultValue)
		{
			object lValue;
			return Values.TryGetValue(pKey, out lValue) && lValue is string ? (string)lValue : pDefaultValue;
		}

		public static void SetInt(string pKey, int pValue) { Values[pKey] = pValue; }
		public static void SetString(string pKey, string pValue) { Values[pKey] = pValue; }

		// one line a key: "i|s <tab> key <tab> value", key and string escaped
		public static void Save()
		{
			StringBuilder lText = new StringBuilder();
			foreach (KeyValuePair<string, object> lPair in Values)
			{
				bool lIsInt = lPair.Value is int;
				string lValue = lIsInt ? ((int)lPair.Value).ToString() : Uri.EscapeDataString((string)lPair.Value);
				lText.Append(lIsInt ? 'i' : 's').Append('\t').Append(Uri.EscapeDataString(lPair.Key)).Append('\t').Append(lValue).Append('\n');
			}
			File.WriteAllText(Path.Combine(Application.persistentDataPath, cFileName), lText.ToString());
		}

		// the values of the current folder, read from its file the first time
		static Dictionary<string, object> Values
		{
			get
			{
				string lFolder = Application.persistentDataPath;
				if (sValues != null && sLoadedFrom == lFolder) return sValues;
				sValues = new Dictionary<string, object>();
				sLoadedFrom = lFolder;
				string lPath = Path.Combine(lFolder, cFileName);
				if (!File.Exists(lPath)) return sValues;
				foreach (string lLine in File.ReadAllLines(lPath))
				{
					string[] lParts = lLine.Split('\t');
					string lKey = Uri.UnescapeDataString(lParts[1]);
					if (lParts[0] == "i") sValues[lKey] = int.Parse(lParts[2]);
					else sValues[lKey] = Uri.UnescapeDataString(lParts[2]);
				}
				return sValues;
			}
		}

		// unsaved values are forgotten; the file is read again
		internal static void Reset()
		{
			sValues = null;
			sLoadedFrom = null;
		}
	}
}
