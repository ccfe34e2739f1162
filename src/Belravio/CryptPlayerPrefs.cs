/*
 * Typed access built on encrypted strings. Every getter and setter goes through GetString and
 * SetString, which encrypt with a fixed key and IV. Ints and bools are therefore stored as their
 * decimal text.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BelravioLegacy
{
	/// <summary>
	/// PlayerPrefs whose values are stored AES-encrypted, as Base64 text, under the plain key.
	/// </summary>
	public static class CryptPlayerPrefs
	{
		private const string CryptKey = "BelravioPrefsKey";
		private const string CryptIV = "BelravioPrefs_IV";

		public static string GetString (string key, string defaultValue)
		{
			if (!PlayerPrefs.HasKey (key)) {
				return defaultValue;
			}
			// Decryption returns the zero padding as trailing NUL characters, and TrimEnd removes
			// them.
			var data = Convert.FromBase64String (PlayerPrefs.GetString (key));
			return Encoding.UTF8.GetString (AesCryptography.Decrypt (data, CryptKey, CryptIV)).TrimEnd ('\0');
		}

		public static void SetString (string key, string value)
		{
			var data = AesCryptography.Encrypt (Encoding.UTF8.GetBytes (value), CryptKey, CryptIV);
			PlayerPrefs.SetString (key, Convert.ToBase64String (data));
		}

		public static int GetInt (string key, int defaultValue)
		{
			// The default takes the same text path, e.g. default 5 becomes "5" and parses back to
			// 5; stored text that is not an integer throws FormatException.
			return int.Parse (GetString (key, defaultValue.ToString ()));
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}

		public static bool GetBool (string key, bool defaultValue)
		{
			// Any stored number other than 1 reads as false, e.g. 2 gives false.
			return GetInt (key, defaultValue ? 1 : 0) == 1;
		}

		public static void SetBool (string key, bool value)
		{
			SetInt (key, value ? 1 : 0);
		}

		/// <summary>
		/// Stored as one '1' or '0' per entry; entries beyond what was stored read as defaultValue.
		/// </summary>
		public static bool[] GetBoolArray (string key, int length, bool defaultValue)
		{
			var text = GetString (key, string.Empty);
			return Enumerable.Range (0, length).Select (i => i < text.Length ? text [i] == '1' : defaultValue).ToArray ();
		}

		public static void SetBoolArray (string key, bool[] value)
		{
			// For example, {true, false, true} is stored as "101".
			SetString (key, string.Concat (value.Select (v => v ? '1' : '0')));
		}
	}
}
