/*
 * Stores integer and string values under string keys in two dictionaries and saves them to
 * playLog.dat in Unity's persistent data path, encrypted through CryptoProvider with the device's
 * unique identifier as the key. The constructor decrypts the file, then reads the int dictionary
 * and after it the string dictionary. Save writes them in that same order, so the two must stay in
 * step. Set calls change only memory until Save runs. If the stored "version" int differs, or
 * loading fails, both dictionaries start empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

// File Storage
// - GetInt
// - GetString
// - SetInt
// - SetString
[Serializable]
public class FileStorage : IDataStorage {
	private const int cVersion = 1;
	private const string cLogFileName = "playLog.dat";
	private CryptoProvider mCryptoProvider;
	private Dictionary<string, int> mIntDictionary;
	private Dictionary<string, string> mStringDictionary;

	/// <summary>
	/// A missing file, or any exception while reading, decrypting or deserializing, ends with
	/// version 0, which the check below turns into a fresh store.
	/// </summary>
	public FileStorage() {
		mCryptoProvider = new CryptoProvider();
		
		// load
		int version;
		try {
			string path = Application.persistentDataPath + "/" + cLogFileName;
			if (File.Exists(path) == true) {
				FileStream file = File.Open(path, FileMode.Open);
				byte[] data = new byte[file.Length];
				file.Read(data, 0, (int)file.Length);
				file.Close();
				
				MemoryStream memoryStream = new MemoryStream(mCryptoProvider.DecryptData(data, SystemInfo.deviceUniqueIdentifier));
				BinaryFormatter formatter = new BinaryFormatter();
				mIntDictionary = (Dictionary<string, int>)formatter.Deserialize(memoryStream);
				mStringDictionary = (Dictionary<string, string>)formatter.Deserialize(memoryStream);
				version = GetInt("version", 0);
			}
			else {
				version = 0;
			}
		}
		catch {
			Debug.LogError("invalid file - " + this);
			version = 0;
		}
		
		// When no file was read, the dictionaries are still null, so this branch is what creates
		// them before SetInt can run. The new version exists only in memory until Save is called.
		if (version != cVersion) {
			mIntDictionary = new Dictionary<string, int>();
			mStringDictionary = new Dictionary<string, string>();
			SetInt("version", cVersion);
		}
	}

	public int GetInt(string key, int defaultValue) {
		if (mIntDictionary.ContainsKey(key) == true) {
			return mIntDictionary[key];
		}
		else {
			return defaultValue;
		}
	}

	public string GetString(string key, string defaultValue) {
		if (mStringDictionary.ContainsKey(key) == true) {
			return mStringDictionary[key];
		}
		else {
			return defaultValue;
		}
	}

	/// <summary>
	/// File.Create replaces any existing file, so each save overwrites the whole store.
	/// </summary>
	public void Save() {
		MemoryStream memoryStream = new MemoryStream();
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize(memoryStream, mIntDictionary);
		formatter.Serialize(memoryStream, mStringDictionary);
		byte[] data = mCryptoProvider.EncryptData(memoryStream.GetBuffer(), SystemInfo.deviceUniqueIdentifier);
		
		string path = Application.persistentDataPath + "/" + cLogFileName;
		FileStream file = File.Create(path);
		file.Write(data, 0, data.Length);
		file.Close();
	}

	public void SetInt(string key, int value) {
		if (mIntDictionary.ContainsKey(key) == true) {
			mIntDictionary[key] = value;
		}
		else {
			mIntDictionary.Add(key, value);
		}
	}
	
	public void SetString(string key, string value) {
		if (mStringDictionary.ContainsKey(key) == true) {
			mStringDictionary[key] = value;
		}
		else {
			mStringDictionary.Add(key, value);
		}
	}
}
