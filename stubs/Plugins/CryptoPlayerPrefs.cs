// Stand-in for the CryptoPlayerPrefs plug-in: the same calls over PlayerPrefs, without the
// plug-in's encryption of keys and values.
using UnityEngine;

public static class CryptoPlayerPrefs
{
	public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static void Save() { PlayerPrefs.Save(); }
}
