using System;
using BelravioLegacy;
using UnityEngine;

public static class PlayerPrefsSerializer
{
    public static T GetData<T>(string key)
    {
        var json = PlayerPrefs.GetString(key);

        return JsonUtility.FromJson<T>(json);
    }

    /// <summary>
    /// Returns false instead of throwing when serialization or the write fails; the exception
    /// itself is dropped.
    /// </summary>
    public static bool SetData<T>(string key, T data)
    {
        Exception e = null;

        try
        {
            var json = JsonUtility.ToJson(data);

            PlayerPrefs.SetString(key, json);
        }
        catch (Exception exception)
        {
            e = exception;
        }

        return e == null;
    }

    public static T GetEncryptData<T>(string key)
    {
        var json = CryptPlayerPrefs.GetString(key, string.Empty);

        return JsonUtility.FromJson<T>(json);
    }

    /// <summary>
    /// Same contract as SetData: false on any exception, with the JSON stored through
    /// CryptPlayerPrefs.
    /// </summary>
    public static bool SetEncryptData<T>(string key, T data)
    {
        Exception e = null;

        try
        {
            var json = JsonUtility.ToJson(data);

            CryptPlayerPrefs.SetString(key, json);
        }
        catch (Exception exception)
        {
            e = exception;
        }

        return e == null;
    }
}
