/*
 * Keeps named cooldown flags that can be consumed at most once per interval, measured in seconds
 * against a UTC time the caller supplies. The flags are persisted through PlayerPrefsSerializer
 * under one key. Every public method reaches the list through FlagList, which on first use loads
 * the saved Memento or starts an empty list, so no setup call is needed. Register adds a flag once
 * per key, and Comsume stamps it with the given time once its interval has passed. Changes live
 * only in memory until Save writes them; DeletaAll erases both copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// TimerFlagを管理するクラス
/// </summary>
public static class TimerFlag
{
    [System.Serializable]
    public class Flag
    {
        [SerializeField]
        private string key;
        [SerializeField]
        private double intervalTimeSec;
        /// <summary>
        /// Negative infinity makes a new flag consumable at any time until its first consumption.
        /// </summary>
        [SerializeField]
        private double consumeTimeSec = double.NegativeInfinity;
        [SerializeField]
        private bool value = true;

        public Flag(string key, double intervalTimeSec)
        {
            this.key = key;
            this.intervalTimeSec = intervalTimeSec;
        }

        public string Key => this.key;
        public double IntervalTimeSec => this.intervalTimeSec;

        public double ConsumeTimeSec
        {
            get => this.consumeTimeSec;
            set => this.consumeTimeSec = value;
        }

        public bool Value
        {
            get => this.value;
            set => this.value = value;
        }

        public bool IsConsumable(double utcNowtimeSec)
        {
            // The comparison is strict: with a 60 second interval consumed at 1000, the flag is
            // consumable at 1060.5 but not at 1060.
            return utcNowtimeSec - this.consumeTimeSec > this.intervalTimeSec;
        }
    }

    public class Memento
    {
        public List<Flag> flagList;

        public Memento(List<Flag> flagList)
        {
            this.flagList = flagList;
        }
    }

    private static readonly string SaveKey = "TimerFlagSaveKey";

    private static List<Flag> flagList;

    /// <summary>
    /// フラグ登録
    /// </summary>
    /// <param name="key">フラグ名</param>
    /// <param name="intervalTimeSec">間隔(秒)</param>
    public static bool Register(string key, double intervalTimeSec)
    {
        // すでにKeyが登録済みならreturn
        if (IsRegistered(key))
        {
            // A duplicate key leaves the existing flag and its interval unchanged.
            return false;
        }

        // フラグリストに追加
        FlagList().Add(new Flag(key, intervalTimeSec));
        return true;
    }

    /// <summary>
    /// フラグ消費
    /// </summary>
    /// <param name="key">フラグ名</param>
    /// <param name="utcUnixTimeSec">現在のUTC時刻</param>
    public static void Comsume(string key, double utcUnixTimeSec)
    {
        // 未登録ならreturn
        if (!IsRegistered(key))
        {
            return;
        }

        // 消費不可能ならreturn
        if (!IsConsumable(key, utcUnixTimeSec))
        {
            // A call inside the interval leaves the previous consume time untouched, so repeated
            // early calls don't push the next window back.
            return;
        }

        // 情報を書き換える
        Flag flag = FindFlagByKey(key);
        flag.Value = false;
        flag.ConsumeTimeSec = utcUnixTimeSec;
    }

    public static bool IsConsumable(string key, double utcUnixTimeSec)
    {
        // フラグを取得
        Flag flag = FindFlagByKey(key);
        // nullなら消費不可
        if (flag == null)
        {
            return false;
        }

        return flag.IsConsumable(utcUnixTimeSec);
    }

    public static void DeletaAll()
    {
        // 登録したflagがないならreturn
        if (FlagList().Count == 0)
        {
            return;
        }
        FlagList().Clear();
        PlayerPrefs.DeleteKey(SaveKey);
    }

    public static bool IsRegistered(string key)
    {
        return FlagList().Any(flag => flag.Key == key);
    }

    public static void Save()
    {
        // 登録したflagがないならreturn
        if (FlagList().Count == 0)
        {
            // With no flags nothing is written, and any earlier saved data stays in place.
            return;
        }
        Memento memento = new Memento(FlagList());

        PlayerPrefsSerializer.SetData(SaveKey, memento);
    }

    /// <summary>
    /// フラグリストを取得
    /// </summary>
    private static List<Flag> FlagList()
    {
        // リストを保持してるならそれを返す
        if (flagList != null)
        {
            return flagList;
        }

        // 保存されているデータを取得
        Memento memento = PlayerPrefsSerializer.GetData<Memento>(SaveKey);
        // 保存されていたら取得したリストを使用する
        if (memento != null)
        {
            // If a saved memento's list deserialized as null, flagList stays null and falls
            // through to the new empty list below.
            flagList = memento.flagList;
        }

        // リストを保持してるならそれを返す
        if (flagList != null)
        {
            return flagList;
        }

        flagList = new List<Flag>();
        return flagList;
    }

    private static Flag FindFlagByKey(string key)
    {
        // Returns null when the key isn't registered, and IsConsumable treats that as not
        // consumable.
        return FlagList().FirstOrDefault(flag => flag.Key == key);
    }
}
