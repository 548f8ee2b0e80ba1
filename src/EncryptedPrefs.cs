using UnityEngine;

/// <summary>
/// The game's saved settings and progress. Keys are PlayerPrefs keys; values are kept
/// through PlayerPrefs as they are (a bool as the int 0 or 1).
/// </summary>
public static class EncryptedPrefs {

	public static int GetInt (string key, int defaultValue) { return PlayerPrefs.GetInt (key, defaultValue); }
	public static void SetInt (string key, int value) { PlayerPrefs.SetInt (key, value); }

	public static float GetFloat (string key, float defaultValue) { return PlayerPrefs.GetFloat (key, defaultValue); }
	public static void SetFloat (string key, float value) { PlayerPrefs.SetFloat (key, value); }

	public static string GetString (string key, string defaultValue) { return PlayerPrefs.GetString (key, defaultValue); }
	public static void SetString (string key, string value) { PlayerPrefs.SetString (key, value); }

	public static bool GetBool (string key, bool defaultValue) { return PlayerPrefs.GetInt (key, defaultValue ? 1 : 0) != 0; }
	public static void SetBool (string key, bool value) { PlayerPrefs.SetInt (key, value ? 1 : 0); }

	/// <summary>
	/// Stores the value only where the key is absent.
	/// </summary>
	public static void SetDefaultInt (string key, int value) {
		if (!PlayerPrefs.HasKey (key)) {
			PlayerPrefs.SetInt (key, value);
		}
	}
}
