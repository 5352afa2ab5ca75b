/// <summary>
/// Default storage for data used via `PlayerPrefs`
/// </summary>
/// <exception cref='System.Exception'>
/// Any exceptions that happen in the data manipulation process.
/// </exception>

using UnityEngine;
using P31RestKit;

/// <summary>
/// Thin pass-through to PlayerPrefs. Values set here persist only after Save, or whenever the
/// engine saves them itself.
/// </summary>
[System.Serializable]
public class PlayerPrefsStorage : IDataStorage {
    public int GetInt(string key, int defaultValue) {
		// Returns defaultValue when the key is absent.
		return PlayerPrefs.GetInt(key, defaultValue);
    }
	
	public string GetString(string key, string defaultValue) {
		return PlayerPrefs.GetString(key, defaultValue);
	}

    public void Save() {
        PlayerPrefs.Save();
    }

    public void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
    }

    public void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
    }
}
