// Stand-in for the game service's server records (used by Ugs and Play Games): the local player's best score per board and the unlocked achievements, in persistentDataPath/ugs.txt, one line each: "score<TAB>board<TAB>value" or "achievement<TAB>id".
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal static class GameServiceStore
{
	const string cFileName = "ugs.txt";

	static string aPath { get { return Path.Combine(Application.persistentDataPath, cFileName); } }

	// best score per board, in the order first submitted
	public static Dictionary<string, long> LoadScores()
	{
		Dictionary<string, long> lScores = new Dictionary<string, long>();
		foreach (string[] lFields in ReadLines())
		{
			if (lFields[0] == "score") lScores[lFields[1]] = long.Parse(lFields[2]);
		}
		return lScores;
	}

	public static List<string> LoadAchievements()
	{
		List<string> lIds = new List<string>();
		foreach (string[] lFields in ReadLines())
		{
			if (lFields[0] == "achievement") lIds.Add(lFields[1]);
		}
		return lIds;
	}

	// keeps the better of the stored and the new score
	public static void SubmitScore(string pBoard, long pScore)
	{
		Dictionary<string, long> lScores = LoadScores();
		long lBest;
		if (lScores.TryGetValue(pBoard, out lBest) && lBest >= pScore) return;
		lScores[pBoard] = pScore;
		Write(lScores, LoadAchievements());
	}

	// false when it was unlocked already
	public static bool UnlockAchievement(string pId)
	{
		List<string> lIds = LoadAchievements();
		if (lIds.Contains(pId)) return false;
		lIds.Add(pId);
		Write(LoadScores(), lIds);
		return true;
	}

	static List<string[]> ReadLines()
	{
		List<string[]> lLines = new List<string[]>();
		if (!File.Exists(aPath)) return lLines;
		foreach (string lLine in File.ReadAllLines(aPath)) lLines.Add(lLine.Split('\t'));
		return lLines;
	}

	static void Write(Dictionary<string, long> pScores, List<string> pAchievements)
	{
		List<string> lLines = new List<string>();
		foreach (KeyValuePair<string, long> lScore in pScores) lLines.Add("score\t" + lScore.Key + "\t" + lScore.Value);
		foreach (string lId in pAchievements) lLines.Add("achievement\t" + lId);
		File.WriteAllLines(aPath, lLines);
	}
}
