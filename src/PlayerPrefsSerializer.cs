/*
 * Saves and loads objects as JsonUtility JSON in PlayerPrefs, either plainly or through
 * CryptPlayerPrefs. Setters catch any exception and report success as a bool. Getters copy the
 * stored string aside when a read fails, then rethrow.
 */
using System;
using BelravioLegacy;
using UnityEngine;

public static class PlayerPrefsSerializer
{
    public static T GetData<T>(string key)
    {
        try
        {
            var json = PlayerPrefs.GetString(key);

            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception e)
        {
            KeepUnreadable(key, e);
            // A bare throw keeps the original stack trace, and the caller still gets the failure
            // after the copy has been made.
            throw;
        }
    }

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

        // Reports only whether an exception happened; the exception itself is dropped without
        // being logged.
        return e == null;
    }

    public static T GetEncryptData<T>(string key)
    {
        try
        {
            var json = CryptPlayerPrefs.GetString(key, string.Empty);

            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception e)
        {
            KeepUnreadable(key, e);
            throw;
        }
    }

    /// <summary>
    /// An unreadable save is logged and kept under another key, so the fresh instance that a
    /// caller makes in its place does not destroy it with its first save.
    /// </summary>
    static void KeepUnreadable(string key, Exception e)
    {
        Debug.LogException(e);
        // A later failed read of the same key overwrites the earlier copy.
        PlayerPrefs.SetString(key + ".Unreadable", PlayerPrefs.GetString(key));
    }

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
