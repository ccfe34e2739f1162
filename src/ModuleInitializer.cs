using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

using AnalyticsContainer = Belravio.MultiModuleManagerBase<Belravio.AnalyticsManager, Belravio.AnalyticsModule>;
using TrackingContainer = Belravio.MultiModuleManagerBase<Belravio.TrackingManager, Belravio.TrackingModule>;

public class ModuleInitializer : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        if (Initialized)
        {
            yield break;
        }

        StartCoroutine(InitializeAd());
        yield return null;

        InitializeRemoteConfig();
        yield return null;

        InitializeAudio();
        yield return null;

        Belravio.IAPManager.Initialize<Belravio.UnityIAPModule>();
        yield return null;

        MigrateStageClearData();

        AddUpdateHistory();
        yield return null;
        
        #if UNITY_IOS || UNITY_ANDROID
        fill.LeaderboardAchievementManager.Authenticate((bool _) => {});
        #endif

        Initialized = true;
    }

    IEnumerator InitializeAd()
    {
        var itemInfoObject = ItemInfoObject.Instance;
        var appInfo = ApplicationInfoObject.Instance;

        var consentStatus = (MoPubBase.Consent.Status)Enum.ToObject(typeof(MoPubBase.Consent.Status), appInfo.ConsentStatus);

        // 地域設定が不要な条件の場合
        if (consentStatus == MoPubBase.Consent.Status.Consented)
        {
            AdWrapper.Initialize(itemInfoObject.HasRemoveAdsItem, true, OnSdkInitializedNoGDPR);
            yield break;
        }

        var webRequest = UnityWebRequest.Get(fill.GameConst.LocationAPIUrl);
        webRequest.SetRequestHeader(fill.GameConst.LocationAPIHeaderName, fill.GameConst.LocationAPIHeaderValue);

        yield return webRequest.SendWebRequest();

        var isOutSideEEA = false;

        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
        }
        else
        {
            var locationValue = webRequest.downloadHandler.text;
            int code;
            var convSuccess = int.TryParse(locationValue, out code);

            if (convSuccess)
            {
                isOutSideEEA = code == 2;
            }
        }
        webRequest.Dispose();

        if (isOutSideEEA)
        {
            AdWrapper.Initialize(itemInfoObject.HasRemoveAdsItem, true, OnSdkInitializedNoGDPR);
            yield break;
        }

        AdWrapper.Initialize(itemInfoObject.HasRemoveAdsItem, false, OnSdkIntializedGDPR);
    }

    static void OnSdkInitializedNoGDPR(string obj)
    {
        InitializeNoGdpr();
    }

    static void OnSdkIntializedGDPR(string message)
    {
        var appInfo = ApplicationInfoObject.Instance;
        appInfo.ConsentStatus = (int)MoPubAndroid.CurrentConsentStatus;
        appInfo.Save();

        if (MoPubAndroid.CanCollectPersonalInfo)
        {
            InitializeNoGdpr();
        }
        else
        {
            InitializeGdpr();
            MoPubManager.OnConsentStatusChangedEvent += MoPubManagerOnConsentStatusChangedEvent;

            if (MoPubAndroid.ShouldShowConsentDialog)
            {
                ObservableMoPub
                    .OnConsentDialogLoadedAsObservable()
                    .Subscribe(_ =>
                    {
                        MoPubAndroid.ShowConsentDialog();
                    });

                MoPubAndroid.LoadConsentDialog();
            }
        }
    }

    static void MoPubManagerOnConsentStatusChangedEvent(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPii)
    {
        var appInfo = ApplicationInfoObject.Instance;
        appInfo.ConsentStatus = (int)newStatus;
        appInfo.Save();

        if (canCollectPii)
        {
            InitializeNoGdpr();
        }
    }

    static void InitializeGdpr()
    {
        AnalyticsContainer.Initialize<Belravio.DummyAnalyticsModule>();
        TrackingContainer.Initialize<Belravio.DummyTrackingModule>();
        Belravio.NotificationManager.Initialize<Belravio.DummyNotificationModule>();
    }

    static void InitializeNoGdpr()
    {
        InitializeAnalytics();
        TrackingContainer.Initialize<Belravio.AppsFlyerModule>();
    }

    static void InitializeRemoteConfig()
    {
        RemoteConfigWrapper.Initialize();

        RemoteConfigWrapper
            .OnFetchCompletedAsObservable()
            .Subscribe(status =>
            {
                ApplyRemoteConfig();
            });

        ApplyRemoteConfig();
    }

    void InitializeAudio()
    {
        Belravio.AudioManager.Initialize();
    }

    static void ApplyRemoteConfig()
    {
        var itemInfoObject = ItemInfoObject.Instance;
        var hasRemoveAd = itemInfoObject.HasRemoveAdsItem;

        if (hasRemoveAd)
        {
            return;
        }

        ApplyAdConfig();
    }

    static void InitializeAnalytics()
    {
        AnalyticsContainer.Initialize<Belravio.FirebaseAnalyticsModule>();

        var applicationInfo = ApplicationInfoObject.Instance;

        if (!applicationInfo.ExistInstallDateTime())
        {
            applicationInfo.RecordInstallDateTime(DateTime.Now);
            applicationInfo.Save();
        }

        fill.AnalyticsWrapper.LogLaunchEvent();
    }

    static void ApplyAdConfig()
    {
        AdWrapper.SetInterval(RemoteConfigWrapper.GetLong(RemoteConfigConstant.InterstitialIntervalTimeSec));
    }

    static void MigrateStageClearData()
    {
        if (DataMigrateCommand.RequireExecution())
        {
            DataMigrateCommand.Execute();
        }
    }

    static void AddUpdateHistory()
    {
        var appInfo = ApplicationInfoObject.Instance;
        appInfo.AddUpdateHistory(fill.Version.BundleVersion);
        appInfo.Save();
    }

    static IDisposable resumeDisposable;
    static bool Initialized;
}
