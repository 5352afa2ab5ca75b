/// <summary>
/// Key-value store contract for ints and strings; each read takes a fallback, and saving is a
/// separate call.
/// </summary>
internal interface IDataStorage
{
	int GetInt (string key, int defaultValue);
	string GetString (string key, string defaultValue);
	void Save ();
	void SetInt (string key, int value);
	void SetString (string key, string value);
}
