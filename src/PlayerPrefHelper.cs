/*
 * Stores bools and doubles in PlayerPrefs, bools as 1 or 0 ints and doubles as round-trip strings.
 */
using UnityEngine;

public static class PlayerPrefHelper
{
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        // Any stored int other than 1 reads as false, and a missing key reads as 0, so also false.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static void SetDouble(string key, double value)
    {
        PlayerPrefs.SetString(key, DoubleToString(value));
    }

    public static double GetDouble(string key, double defaultValue)
    {
        var strDefVal = DoubleToString(defaultValue);
        return StringToDouble(PlayerPrefs.GetString(key, strDefVal));
    }

    public static double GetDouble(string key)
    {
        return GetDouble(key, 0f);
    }

    static string DoubleToString(double target)
    {
        // The "R" format keeps enough digits that parsing the string gives back the same double.
        return target.ToString("R");
    }

    static double StringToDouble(string target)
    {
        if (string.IsNullOrEmpty(target))
        {
            return 0f;
        }

        return double.Parse(target);
    }
}
