/*
 * Keeps app launch data in a single shared object: install date, a history of version strings, one
 * stamp per boot day, consent flags and a first-hint flag, all stored in PlayerPrefs through
 * PlayerPrefsSerializer. Instance loads the saved object on first access and falls back to a new
 * one when loading fails or returns null. Callers change it through its methods and properties,
 * then call Save to write it back. installDateTime lives only in memory and travels through
 * installDateTimeString in the serialization callbacks. BootRecord reduces a launch time to a
 * month/day string so that launches can be compared per calendar day.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ゲームアプリケーションの起動情報を保持しておくインスタンス
/// OnApplicationPauseの発火回数、最終起動時間などを取得する
/// </summary>
public class ApplicationInfoObject : ISerializationCallbackReceiver
{
#pragma warning disable 0649

    /*
     * DateTime型をそのまま保存すると永続化できないので一度文字列に変換して保存する
     */
    [SerializeField] string installDateTimeString;
    [SerializeField] bool canCollectPersonalInfo;
    [SerializeField] int consentStatus;
    [SerializeField] bool consumeFirstHint;
    [SerializeField] bool initialRewardBonusPlayed;

    [SerializeField] List<string> updateInfoHistory = new List<string>();
    [SerializeField] List<BootRecord> bootRecordList = new List<BootRecord>();
#pragma warning restore 0649

    DateTime installDateTime;
    string installVersion;

    /// <summary>
    /// Cached shared object; it is null until Instance first runs, and again after ClearInstance.
    /// </summary>
    static ApplicationInfoObject instance;
    static readonly string SaveKey = "ApplicationInfoObject.Singleton";

    /// <summary>
    /// Applying NonSerialized to the backing field keeps subscribed handlers out of the saved data,
    /// so listeners last only for the current session.
    /// </summary>
    [field: NonSerialized] public event Action<bool> OnConsumeFirstHint;

    /// <summary>
    /// シリアライズ直前の処理を挟む
    /// DateTime型をstringに変換する
    /// </summary>
    public void OnBeforeSerialize()
    {
        // Written with the invariant culture, and read back with it below.
        installDateTimeString = installDateTime.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// デシリアライズ直後の処理を挟む
    /// stringからDateTime型に変形して保存する
    /// </summary>
    public void OnAfterDeserialize()
    {
        // Parsing happens only when the string is present. Otherwise installDateTime keeps its
        // default value, which ExistInstallDateTime reads as not recorded.
        if (installDateTimeString != null)
        {
            installDateTime = DateTime.Parse(installDateTimeString, CultureInfo.InvariantCulture);
        }
    }

    public List<string> UpdateInfoHistory
    {
        get
        {
            return updateInfoHistory;
        }
    }

    /// <summary>
    /// アップデート履歴を追加する
    /// </summary>
    /// <param name="version"></param>
    public void AddUpdateHistory(string version)
    {
        // Versions stay unique and in the order they were first added, so the first entry is the
        // earliest version seen; InstallVersion relies on that.
        if (HasUpdateHistory(version))
        {
            return;
        }

        updateInfoHistory.Add(version);
    }

    /// <summary>
    /// 指定したバージョンがアップデート履歴にあるかを返す
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    public bool HasUpdateHistory(string version)
    {
        return updateInfoHistory.Contains(version);
    }

    /// <summary>
    /// アップデート履歴が１件以上あればtrueを返す
    /// </summary>
    /// <returns></returns>
    public bool HasHistoryCount()
    {
        return updateInfoHistory.Count > 0;
    }

    /// <summary>
    /// ブート情報を保存する
    /// </summary>
    /// <param name="bootRecord"></param>
    public void AddBootRecord(BootRecord bootRecord)
    {
        // Duplicates are decided by BootRecord.Equals, which compares the month/day string, so at
        // most one record per calendar day is stored.
        if (ExistBootRecord(bootRecord))
        {
            return;
        }

        bootRecordList.Add(bootRecord);
    }

    /// <summary>
    /// ブート情報を１週間分だけ残して他は削除する
    /// </summary>
    public void GCBootRecord()
    {
        // Records are appended in order, so this keeps the seven most recent. Example: 10 records
        // → GetRange(3, 7) keeps indices 3–9. With fewer than 7 the list is left as is; with
        // exactly 7 it is replaced by a copy of itself.
        if (bootRecordList.Count < 7)
        {
            return;
        }

        bootRecordList = bootRecordList.GetRange(bootRecordList.Count - 7, 7);
    }

    /// <summary>
    /// 指定したブート情報が含まれているかを返す
    /// </summary>
    /// <param name="bootRecord"></param>
    /// <returns></returns>
    public bool ExistBootRecord(BootRecord bootRecord)
    {
        // The lambda parameter is typed BootRecord, so this calls the Equals(BootRecord) overload
        // that compares Value strings, not object references.
        return bootRecordList.Any(savedStamp => savedStamp.Equals(bootRecord));
    }

    /// <summary>
    /// 保存してあるブート情報数を返す
    /// </summary>
    /// <returns></returns>
    public int BootRecordCount()
    {
        return bootRecordList.Count;
    }

    /// <summary>
    /// インストール時刻が登録されているかを返す
    /// </summary>
    /// <returns></returns>
    public bool ExistInstallDateTime()
    {
        // An unrecorded install date is DateTime's default value, so any recorded date counts as
        // present.
        return default(DateTime) != installDateTime;
    }

    /// <summary>
    /// インストール時間をシリアライズしたオブジェクトに保存する
    /// </summary>
    /// <param name="now"></param>
    public void RecordInstallDateTime(DateTime now)
    {
        // The date is stored truncated to midnight so that DayCountFromInstall counts whole
        // calendar days.
        installDateTime = CreateEmptyTimeDate(now);
    }

    /// <summary>
    ///  〇日目の「〇日目」を取得する
    /// </summary>
    /// <param name="now"></param>
    /// <returns></returns>
    public int DayCountFromInstall(DateTime now)
    {
        // Both sides are midnight values, so the difference is a whole number of days. Example:
        // installed Jan 1 at 22:00, now Jan 3 at 01:00 → Jan 3 − Jan 1 = 2. Before
        // RecordInstallDateTime runs, the subtraction starts from DateTime's default and gives a
        // very large count; ExistInstallDateTime tells these cases apart.
        return (int)(CreateEmptyTimeDate(now) - installDateTime).TotalDays;
    }

    /// <summary>
    /// 時間以下の情報を切り捨てた新しいDateTimeインスタンスを作る
    /// </summary>
    /// <param name="now"></param>
    /// <returns></returns>
    static DateTime CreateEmptyTimeDate(DateTime now)
    {
        // The Kind of the input is not carried over, so the result is DateTimeKind.Unspecified.
        return new DateTime(now.Year, now.Month, now.Day);
    }

    /// <summary>
    /// 個人情報の取得を許可するか
    /// </summary>
    public bool CanCollectPersonalInfo
    {
        get
        {
            return canCollectPersonalInfo;
        }
        set
        {
            canCollectPersonalInfo = value;
        }
    }

    /// <summary>
    /// 個人情報の取得の許可の同意オプションのステータス　
    /// 一生に一回だけ取るようにするために使う（課金者や年配者にこのステータスは理解度足らないのでかわいそう
    /// </summary>
    public int ConsentStatus
    {
        get
        {
            return consentStatus;
        }
        set
        {
            consentStatus = value;
        }
    }

    /// <summary>
    /// 初めてヒントがある問題を開いたらtrueになる
    /// </summary>
    public bool ConsumeFirstHint
    {
        get
        {
            return consumeFirstHint;
        }
        set
        {
            consumeFirstHint = value;

            // The event is raised on every assignment, even when the value does not change, and
            // handlers receive the new value.
            OnConsumeFirstHint?.Invoke(consumeFirstHint);
        }
    }

    public bool InitialRewardBonusPlayed
    {
        get { return initialRewardBonusPlayed; }
        set { initialRewardBonusPlayed = true; }
    }

    /// <summary>
    /// インストールバージョン
    /// </summary>
    public string InstallVersion
    {
        get
        {
            // The install version is computed lazily from the oldest history entry and then
            // cached. An empty result is not cached, so a later call checks the history again.
            if (!string.IsNullOrEmpty(installVersion))
            {
                return installVersion;
            }

            if (updateInfoHistory.Count > 0)
            {
                installVersion = updateInfoHistory[0];
                return installVersion;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// シリアライズしたオブジェクトをPlayerPrefsに保存する
    /// </summary>
    public void Save()
    {
        try
        {
            // Any exception from serialization or PlayerPrefs is swallowed, so the caller gets no
            // sign that a save failed.
            PlayerPrefsSerializer.SetData(SaveKey, this);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// アプリケーションの起動情報を含んだインスタンス
    /// </summary>
    /// <value>The instance.</value>
    public static ApplicationInfoObject Instance
    {
        get
        {
            // Loading happens once per session. Later calls return the same object until
            // ClearInstance resets it.
            if (instance == null)
            {
                try
                {
                    instance = PlayerPrefsSerializer.GetData<ApplicationInfoObject>(SaveKey);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // This runs whether loading threw or returned null, so Instance never returns
                    // null.
                    if (instance == null)
                    {
                        instance = new ApplicationInfoObject();
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// デバッグ用に保存してあるApplicationInfoObjectを削除する
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void Delete()
    {
        // Because of the Conditional attribute, calls to Delete and ClearInstance are removed from
        // builds without UNITY_EDITOR. Deleting the key does not reset the cached instance;
        // ClearInstance does that.
        PlayerPrefs.DeleteKey(SaveKey);
    }

    /// <summary>
    /// デバッグ用にインスタンスを削除する
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void ClearInstance()
    {
        instance = null;
    }
}

/// <summary>
/// BootRecordのドメイン
/// ブートした情報を保存して何日に２回以上起動した判定に使うために月日で保存する
/// </summary>
[Serializable]
public class BootRecord
{
    [SerializeField] private string value;

    public BootRecord(DateTime dateTime)
    {
        // The year is dropped and numbers are not zero-padded. March 5 of any year becomes "3/5",
        // so the same calendar day in different years compares equal.
        value = string.Format("{0}/{1}", dateTime.Month, dateTime.Day);
    }

    public string Value
    {
        get
        {
            return value;
        }
    }
    /// <summary>
    /// 月日を保存した文字列を返す
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// 値(BootRecord.Value)が同じかを返す
    /// </summary>
    /// <param name="subject"></param>
    /// <returns></returns>
    public bool Equals(BootRecord subject)
    {
        // This overload does not override object.Equals or GetHashCode, so it applies only where
        // the static type is BootRecord. A null subject throws NullReferenceException.
        return subject.Value == Value;
    }
}
