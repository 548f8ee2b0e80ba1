using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's saved settings and progress, kept through PlayerPrefs under the same keys with each
/// value encrypted (AES), so that credits and unlocks are not edited by hand. A bool is stored as 1 or 0.
/// </summary>
public static class EncryptedPrefs {

	static readonly byte[] secret = SHA256.HashData (Encoding.UTF8.GetBytes ("EncryptedPrefs"));

	static string Encrypt (string value) {
		using (Aes aes = Aes.Create ()) {
			aes.Key = secret;
			byte[] data = aes.EncryptCbc (Encoding.UTF8.GetBytes (value), aes.IV);
			byte[] stored = new byte[aes.IV.Length + data.Length];
			aes.IV.CopyTo (stored, 0);
			data.CopyTo (stored, aes.IV.Length);
			return Convert.ToBase64String (stored);
		}
	}

	/// <summary>
	/// The stored value, or null where the key is absent or the value is not ours.
	/// </summary>
	static string Decrypt (string key) {
		if (!PlayerPrefs.HasKey (key))
			return null;
		try {
			byte[] stored = Convert.FromBase64String (PlayerPrefs.GetString (key, string.Empty));
			using (Aes aes = Aes.Create ()) {
				aes.Key = secret;
				return Encoding.UTF8.GetString (aes.DecryptCbc (stored.AsSpan (16), stored.AsSpan (0, 16)));
			}
		} catch (Exception) {
			return null;
		}
	}

	static void Set (string key, IFormattable value) { PlayerPrefs.SetString (key, Encrypt (value.ToString (null, CultureInfo.InvariantCulture))); }

	public static int GetInt (string key, int defaultValue) { int v; return int.TryParse (Decrypt (key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
	public static void SetInt (string key, int value) { Set (key, value); }

	public static float GetFloat (string key, float defaultValue) { float v; return float.TryParse (Decrypt (key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
	public static void SetFloat (string key, float value) { Set (key, value); }

	public static string GetString (string key, string defaultValue) { return Decrypt (key) ?? defaultValue; }
	public static void SetString (string key, string value) { PlayerPrefs.SetString (key, Encrypt (value)); }

	public static bool GetBool (string key, bool defaultValue) { return GetInt (key, defaultValue ? 1 : 0) != 0; }
	public static void SetBool (string key, bool value) { SetInt (key, value ? 1 : 0); }

	/// <summary>
	/// Stores the value only where the key is absent.
	/// </summary>
	public static void SetDefaultInt (string key, int value) {
		if (!PlayerPrefs.HasKey (key)) {
			SetInt (key, value);
		}
	}
}
