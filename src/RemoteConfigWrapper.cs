/*
 * Static wrapper that starts remote config with default settings, republishes each fetch result
 * through an Rx subject, and reads typed values from the shared config instance.
 */
using System;
using Belravio;
using UniRx;

public static class RemoteConfigWrapper
{
    /// <summary>
    /// Shared by all callers; a plain Subject keeps no history, so subscribers added after a fetch
    /// completes miss that status.
    /// </summary>
    static readonly ISubject<FirebaseRemoteConfig.FetchStatus> fetchStatusSubject =
        new Subject<FirebaseRemoteConfig.FetchStatus>();

    public static void Initialize()
    {
        // ディフォルト値登録あとFirebaseから値を取得する
        // 初回起動時は「2.携帯端末から最後のフェッチ済みパラメータ値を、Remote Configオブジェクトに読み込む」手続きは必要ないので実行しない
        FirebaseRemoteConfig.Initialize(RemoteConfigConstant.DefaultSettings, FetchCompleted);
    }

    static void FetchCompleted(FirebaseRemoteConfig.FetchStatus fetchStatus)
    {
        // Pushes the fetch status to every subscriber that is subscribed at this moment.
        fetchStatusSubject.OnNext(fetchStatus);
    }

    public static IObservable<FirebaseRemoteConfig.FetchStatus> OnFetchCompletedAsObservable()
    {
        return fetchStatusSubject;
    }

    public static bool GetBool(string key)
    {
        return FirebaseRemoteConfig.Instance.GetBool(key);
    }

    public static long GetLong(string key)
    {
        return FirebaseRemoteConfig.Instance.GetLong(key);
    }

    public static string GetString(string key)
    {
        return FirebaseRemoteConfig.Instance.GetString(key);
    }
}
